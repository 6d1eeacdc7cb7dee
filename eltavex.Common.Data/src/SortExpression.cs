using System;
using System.ComponentModel;
using System.Linq.Expressions;


namespace eltavex.Common.Data
{
    /// <summary>
    /// Sort Expression used in Paging Repository. 
    /// Indicates what field and in what direction the Repo should use to sort the data set.
    /// </summary>
    /// <typeparam name="T">Type of object the repo is paging over.</typeparam>
    public class SortExpression<T> where T : class
    {
        /// <summary>
        /// Field and sort direction.
        /// </summary>
        /// <param name="sortBy"></param>
        /// <param name="sortDirection"></param>
        public SortExpression(Expression<Func<T, object>> sortBy, ListSortDirection sortDirection)
        {
            // SortBy is stored as given; a null expression is not rejected here.
            SortBy = sortBy;
            SortDirection = sortDirection;
        }

        /// <summary>
        /// The selector returns object, so a value-type key such as an int or a date reaches the
        /// sort boxed, usually wrapped in a Convert node.
        /// </summary>
        public Expression<Func<T, object>> SortBy { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}
