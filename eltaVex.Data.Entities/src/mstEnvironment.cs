namespace eltaVex.Data.Entities
{
    /// <summary>
    /// Master row of the analytics database's mstEnvironment table.
    /// </summary>
    public class mstEnvironment
    {
        public int EnvironmentID { get; set; }
    }
}
