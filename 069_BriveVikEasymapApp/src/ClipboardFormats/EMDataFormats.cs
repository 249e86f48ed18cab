/*
 * Clipboard format names for passing a windowless component name, a list of such names, and
 * content legend and document names.
 */
namespace BriveVik.Easymap.App.ClipboardFormats {

    public static class EMDataFormats {
        public const string WCName = "WindowlessComponentObjectName";
        public const string WCNameList = "WindowlessComponentObjectNameList";
        public const string ContentLegendName = "ContentLegendName";
        public const string ContentLegendDocName = "ContentLegendDocName";
    }
}
