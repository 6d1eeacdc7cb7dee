using System;
using System.Collections.Generic;
using System.Linq;
using eltaVex.Common.Entities;

namespace eltaVex.Common.Utilities
{
    /// <summary>
    /// Builds the where- and update-fragments that the eJobs procedures take as @WhereClause and
    /// @UpdateClause. The values of one WhereClause are joined with OR, the clauses with AND (or
    /// with the given operator); string values are quoted with inner quotes doubled, other values
    /// are written as they are.
    /// </summary>
    public static class HelperClass
    {
        public static string GetWhereClauseQueryString(List<WhereClause> whereClauses, string joinOperator = "")
        {
            if (whereClauses == null)
                return string.Empty;
            string join = string.IsNullOrWhiteSpace(joinOperator) ? " AND " : " " + joinOperator.Trim() + " ";
            return string.Join(join, whereClauses.Select(clause => "(" + string.Join(" OR ",
                clause.FieldValue.Select(exp => clause.FieldName + " " + exp.Operand.Trim() + " " + GetValue(exp.Value, exp.DataType))) + ")"));
        }

        public static string GetUpdateQueryString(List<UpdateClause> updateClauses)
        {
            if (updateClauses == null)
                return string.Empty;
            return string.Join(", ", updateClauses.Select(clause => clause.FieldName + " = " + GetValue(clause.FieldValue, clause.DataType)));
        }

        public static DateTime CheckForDBNullDatetime(object dbValue)
        {
            return dbValue == null || dbValue == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dbValue);
        }

        private static string GetValue(string value, string dataType)
        {
            if (value == null)
                return "null";
            if (string.Equals(dataType, "string", StringComparison.OrdinalIgnoreCase))
                return "'" + value.Replace("'", "''") + "'";
            return value.Trim();
        }
    }
}
