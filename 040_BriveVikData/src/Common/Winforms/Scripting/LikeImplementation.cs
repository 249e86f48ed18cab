/*
 * Adapts the VB Like operator to ILikeImplementation, matching value against a wildcard pattern
 * using text comparison, which ignores case.
 */
using BriveVik.Data.Common.Interfaces;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace BriveVik.Data.Common.Winforms.Scripting
{
    public class LikeImplementation : ILikeImplementation
    {
        public bool Like(string value, string pattern)
        {
            return LikeOperator.LikeString(value, pattern, CompareMethod.Text);
        }
    }
}
