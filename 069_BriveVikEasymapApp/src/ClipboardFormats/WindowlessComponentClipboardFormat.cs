/*
 * Recognises the single-object and multi-object name formats of windowless components and
 * describes them with localised resource strings.
 */
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    class WindowlessComponentClipboardFormat : IClipboardFormat
    {
        public string GetFormatDescription(string Format, IDataObject obj)
        {
            if (Format == "WindowlessComponentObjectName")
                return Resources.EasyMapObjekt;
            if (Format == "WindowlessComponentObjectNameList")
                return Resources.EasyMapObjekte;
            return null;
        }

        public bool FormatSupported(string Format, IDataObject obj)
        {
            if (Format == "WindowlessComponentObjectName")
                return true;
            if (Format == "WindowlessComponentObjectNameList")
                return true;
            return false;
        }

        public ElementFactory GetFactory(IDataObject dataobj, string Format)
        {
            // The requested format is not passed on. The helper rebuilds factories from the whole
            // data object as a copy operation, and this method returns null unless exactly one
            // factory results, so a multi-object list yields nothing here.
            var factories = EasymapDragDropHelper.GetFactoryFromDataObject(null, dataobj, DragDropEffects.Copy);
            if (factories.Length != 1)
                return null;
            return factories[0];
        }
    }
}
