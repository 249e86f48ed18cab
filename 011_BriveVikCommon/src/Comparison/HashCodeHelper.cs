/*
 * Since + binds tighter than ^, the result is ((x << 5) + 3 + x) ^ y; for example x = 1, y = 2
 * gives 36 ^ 2 = 38.
 */
namespace BriveVik.Common.Comparison
{
    public static class HashCodeHelper
    {
        public static int Combine(int x, int y)
        {
            int ret = (x << 5) + 3 + x ^ y;
            return ret;
        }
    }
}
