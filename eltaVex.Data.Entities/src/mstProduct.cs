namespace eltaVex.Data.Entities
{
    /// <summary>
    /// Master row of the analytics database's mstProduct table.
    /// </summary>
    public class mstProduct
    {
        public int ProductID { get; set; }
    }
}
