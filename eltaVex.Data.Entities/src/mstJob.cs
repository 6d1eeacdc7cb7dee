namespace eltaVex.Data.Entities
{
    /// <summary>
    /// Master row of the analytics database's mstJob table.
    /// </summary>
    public class mstJob
    {
        public int JobID { get; set; }
    }
}
