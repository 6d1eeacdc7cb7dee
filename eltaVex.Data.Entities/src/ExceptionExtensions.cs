/*
 * Follows an exception's InnerException chain recursively and returns the innermost exception. For
 * example, A wrapping B wrapping C yields C, and an exception with no inner one yields itself.
 */
using System;

namespace eltaVex.Data.Entities
{
    public static class ExceptionExtensions
    {
        public static Exception GetOriginalException(this Exception ex)
        {
            if (ex.InnerException == null) return ex;
            return ex.InnerException.GetOriginalException();
        }
    }
}
