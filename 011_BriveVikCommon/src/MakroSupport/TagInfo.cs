/*
 * A named tag, its position, and its list of parameter strings.
 */
using System.Collections.Generic;

namespace BriveVik.Common.MakroSupport
{
    public struct TagInfo
    {
        public string Name;
        public int Position;
        public List<string> Parameters;
    }
}
