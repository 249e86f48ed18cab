/*
 * Accepts the three plain-text clipboard formats and builds a TextFactory whose Text property is
 * set from the clipboard data.
 */
using System.Windows.Forms;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    public class TextClipboardFormat : IClipboardFormat
    {
        public string GetFormatDescription(string Format, IDataObject obj)
        {
            if (FormatSupported(Format, obj))
                return "Text";
            return null;
        }

        public bool FormatSupported(string Format, IDataObject obj)
        {
            // The data object argument is not consulted; support depends only on the format name.
            return Format == DataFormats.Text
                   || Format == DataFormats.UnicodeText
                   || Format == DataFormats.StringFormat;
        }

        public ElementFactory GetFactory(IDataObject obj, string Format)
        {
            if (!FormatSupported(Format, obj))
                return null;
            var factory = new TextFactory();
            // Where both are offered the Unicode text is taken: Mono's clipboard hands Text (and
            // System.String) as ASCII.
            if (Format != DataFormats.UnicodeText && obj.GetDataPresent(DataFormats.UnicodeText))
                Format = DataFormats.UnicodeText;
            object text = obj.GetData(Format);
            // If the data object yields nothing, the factory is still returned, but without a Text
            // setter.
            if (text != null)
                factory.AddPropertySetter("Text", text);
            return factory;
        }
    }
}
