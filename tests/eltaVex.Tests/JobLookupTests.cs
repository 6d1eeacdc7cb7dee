/*
 * Checks that Variables.Job maps every id from 1 to 24 to a name and back to the same id and type,
 * and that id 25 or an unknown name throws exactly System.Exception.
 */
using eltaVex.Common.Entities;
using Xunit;

namespace eltaVex.Tests
{
    public class JobLookupTests
    {
        [Fact]
        public void JobIdsAndNamesGiveEachOtherBack()
        {
            for (int id = 1; id <= 24; id++)
            {
                Variables.Job byId = new Variables.Job(id);
                Variables.Job byName = new Variables.Job(byId.Name);
                Assert.Equal(id, byName.JobID);
                Assert.Equal(byName.Type, byId.Type);
            }
            Assert.Throws<System.Exception>(() => new Variables.Job(25));
            Assert.Throws<System.Exception>(() => new Variables.Job("nosuchjob"));
        }
    }
}
