/*
 * Joins two predicate expressions into one AND predicate, using a visitor that swaps the first
 * predicate's parameter node for the second's.
 */
using System.Linq.Expressions;

namespace eltaVex.Helper.BusinessLogic
{
    public class SwapVisitor : ExpressionVisitor
    {
        private readonly Expression from, to;
        public SwapVisitor(Expression from, Expression to)
        {
            this.from = from;
            this.to = to;
        }
        public override Expression Visit(Expression node)
        {
            return node == from ? to : base.Visit(node);
        }
    }
    public class ExpressionModifier<T>
    {
        public static Expression<System.Func<T, bool>> Combine(Expression<System.Func<T, bool>> filter1, Expression<System.Func<T, bool>> filter2)
        {
            // For example, x => x.Id > 5 and y => y.Active become y => y.Id > 5 && y.Active;
            // without the swap, the body would still refer to x, which the new lambda does not
            // bind.
            Expression filter1Body = new ReplaceVisitor(filter1.Parameters[0], filter2.Parameters[0]).Visit(filter1.Body);

            return Expression.Lambda<System.Func<T, bool>>(Expression.AndAlso(filter1Body, filter2.Body), filter2.Parameters);
        }

    }
    public class ReplaceVisitor : ExpressionVisitor
    {
        private readonly Expression from, to;
        public ReplaceVisitor(Expression from, Expression to)
        {
            this.from = from;
            this.to = to;
        }
        public override Expression Visit(Expression node)
        {
            // Matching is by node reference, and a matched node is returned as the replacement
            // without visiting inside it.
            return node == from ? to : base.Visit(node);
        }
    }
}
