/*
 * Names storage folders as path prefixes ending in '/', made by static factories that each return
 * a new instance. Infrastructure and Content both give "content/", and Unknown gives a null
 * Folder. No equality is defined, so compare Folder strings rather than instances.
 */
using System.Diagnostics;

namespace BriveVik.Common.Xml
{
    [DebuggerDisplay("{Folder}, {GetType()}")]
    public sealed class FolderType
    {
        private FolderType(string folderType)
        {
            Folder = folderType;
        }

        public string Folder { get; }

        public static FolderType Unknown()
        {
            return new FolderType(null);
        }

        public static FolderType Infrastructure()
        {
            return new FolderType("content/");
        }

        public static FolderType Content()
        {
            return new FolderType("content/");
        }

        public static FolderType Media()
        {
            return new FolderType("resources/media/");
        }

        public static FolderType Maps()
        {
            return new FolderType("resources/maps/");
        }

        public static FolderType Templates()
        {
            return new FolderType("resources/templates/");
        }

        public static FolderType Tables()
        {
            return new FolderType("resources/tables/");
        }

        public static FolderType Databases()
        {
            return new FolderType("resources/databases/");
        }

        public static FolderType Geometries()
        {
            return new FolderType("resources/geometries/");
        }

        public static FolderType Styles()
        {
            return new FolderType("resources/styles/");
        }

        public static FolderType Other()
        {
            return new FolderType("resources/other/");
        }

        /// <summary>
        /// folderName is inserted verbatim: "maps" gives "resources/maps/", the same as Maps(), and
        /// null gives "resources//".
        /// </summary>
        public static FolderType GetResourcesSubfolder(string folderName)
        {
            return new FolderType("resources/" + folderName + "/");
        }
    }
}
