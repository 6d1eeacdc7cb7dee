/*
 * Declares an Entity Framework Core context that has only a parameterless constructor, so it
 * carries no entity sets or configuration of its own.
 */
using System.Data.SqlClient;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.Practices.EnterpriseLibrary.Data;
using eltaVex.Common.Entities;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Options;

namespace eltavex.Common.Data
{
    public   class eltaVexDBContext : DbContext
    {
        public eltaVexDBContext()

        {

        }
    }

}
