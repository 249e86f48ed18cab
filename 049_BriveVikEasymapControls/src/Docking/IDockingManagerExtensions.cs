/*
 * Returns the first content whose UniqueName equals name exactly, compared case-sensitively, or
 * null when none matches.
 */
using System.Linq;

namespace BriveVik.Easymap.Controls.Docking {
    public static class IDockingManagerExtensions {
        public static IDockingContent FindUniqueName(this IDockingContentCollection coll, string name) {
            var res = coll.Where(_c => { return _c.UniqueName == name; }).FirstOrDefault();
            return res;
        }
    }
}
