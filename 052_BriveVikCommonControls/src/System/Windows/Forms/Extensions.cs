namespace System.Windows.Forms
{
    /// <summary>
    /// String helpers for texts shown in controls.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Doubles every ampersand so that it is shown as such and not taken as a mnemonic prefix.
        /// </summary>
        public static string NoPrefix(this string s)
        {
            if (s == null)
                return null;
            // A null string is returned as null instead of throwing.
            return s.Replace("&", "&&");
        }
    }
}
