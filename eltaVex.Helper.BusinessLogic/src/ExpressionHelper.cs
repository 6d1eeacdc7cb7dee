using System;
using System.Linq.Expressions;

namespace eltaVex.Helper.BusinessLogic
{
    /// <summary>
    /// Joins two predicates into one lambda over the first one's parameter. A null left side gives
    /// the right side alone, so a filter can be built up from nothing.
    /// </summary>
    public static class ExpressionHelper
    {
        public static Expression<Func<T, bool>> Or<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            return Join(left, right, Expression.OrElse);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            return Join(left, right, Expression.AndAlso);
        }

        private static Expression<Func<T, bool>> Join<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right, Func<Expression, Expression, BinaryExpression> join)
        {
            if (left == null)
                return right;
            Expression rightBody = new ReplaceVisitor(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(join(left.Body, rightBody), left.Parameters);
        }
    }
}
