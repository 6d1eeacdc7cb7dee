/*
 * Names nine comparison operators, from Equals and NotEquals through Like, Contains and Any.
 */
namespace eltaVex.Helper.BusinessLogic
{

    public enum OperationExpression
    {
        Equals,
        NotEquals,
        Minor,
        MinorEquals,
        Mayor,
        MayorEquals,
        Like,
        Contains,
        Any,
    }
}
