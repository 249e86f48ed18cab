// Stand-in for Microsoft.WindowsAPICodePack.Shell.IconReference from the Windows API Code Pack
// (Microsoft.WindowsAPICodePack.Shell.dll), which no registry serves. Only the members called by
// 069 Win7Helper are here: the "path,index" reference is split into its module and resource id.
using System;
using System.Globalization;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public struct IconReference
    {
        public IconReference(string refPath)
        {
            if (string.IsNullOrEmpty(refPath))
                throw new ArgumentNullException(nameof(refPath));
            int comma = refPath.LastIndexOf(',');
            int id;
            if (comma < 0 || !int.TryParse(refPath.Substring(comma + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                throw new ArgumentException("Reference path is invalid.", nameof(refPath));
            ModuleName = refPath.Substring(0, comma);
            ResourceId = id;
        }

        public string ModuleName { get; set; }
        public int ResourceId { get; set; }

        public string ReferencePath
        {
            get { return ModuleName + "," + ResourceId.ToString(CultureInfo.InvariantCulture); }
        }
    }
}
