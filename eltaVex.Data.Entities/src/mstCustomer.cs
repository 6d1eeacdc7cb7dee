namespace eltaVex.Data.Entities
{
    /// <summary>
    /// Master row of the analytics database's mstCustomer table.
    /// </summary>
    public class mstCustomer
    {
        public int CustomerID { get; set; }
    }
}
