namespace System
{
    internal static class IfNotNullExtensions
    {
        /// <summary>
        /// Null-safe member access: the selector runs only for a non-null object; for null the
        /// result is the default of TResult.
        /// </summary>
        public static TResult IfNotNull<T, TResult>(this T obj, Func<T, TResult> selector)
        {
            if (obj == null)
            {
                return default(TResult);
            }
            return selector(obj);
        }
    }
}
