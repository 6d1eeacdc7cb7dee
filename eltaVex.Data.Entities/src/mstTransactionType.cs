/*
 * Lookup row naming a transaction type by TransactionID, with a non-nullable creation date.
 */
using System;

namespace eltaVex.Data.Entities
{
    public class mstTransactionType
    {
        public int TransactionID { get; set; }
        public string Name { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
