/*
 * Reads the embedded DefaultToolbarConfig.xml resource once as UTF-8 text and caches it in a
 * static field. Later calls return the same string without opening the resource again.
 */
using System.Text;
using System.Reflection;
using System.IO;

namespace BriveVik.Easymap.App.Dialogs.ToolbarAnpassen
{
    public static class DefaultToolbarState
    {
        static string s_defaultToolbarState = null;

        public static string GetDefaultToolbarState()
        {
            if (s_defaultToolbarState != null)
                return s_defaultToolbarState;
            Assembly _as = Assembly.GetExecutingAssembly();
            string strResource = @"DefaultToolbarConfig.xml";

            // This overload looks up the resource name within the namespace of
            // DefaultToolbarState.
            var stream = _as.GetManifestResourceStream(typeof(DefaultToolbarState), strResource);
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                s_defaultToolbarState = sr.ReadToEnd();
            return s_defaultToolbarState;
        }
    }
}
