/*
 * Pairs two lists of different element types; both fields stay null until assigned.
 */
namespace eltaVex.Common.Entities
{
    using System.Collections.Generic;

    public class CollectiveObject<X,Y>
    {
        public CollectiveObject()
        {
            
        }
        public List<X> FirstObj;
        public List<Y> SecondObj;    
    }
}
