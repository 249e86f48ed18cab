/*
 * Base of the key-set tree: each node answers Contains for a key. GetWithLength fits a key to n
 * characters by cutting it or padding it with '0', so ("12", 4) gives "1200" and ("12345", 3)
 * gives "123".
 */
namespace BriveVik.Common.Strings.KeyCollectionParserNodes
{
    abstract class Node : IKeyCollectionParserTester
    {
        public object ZuordnenZu { get; set; }

        public abstract bool Contains(string key);

        public static string GetWithLength(string key, int n)
        {
            if (key.Length < n)
            {
                return key + new string('0', n - key.Length);
            }
            else if (key.Length == n)
            {
                return key;
            }
            else
            {
                return key.Substring(0, n);
            }
        }
    }
}
