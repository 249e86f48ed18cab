using System.Windows.Forms;

namespace System.Windows.Forms
{
    /// <summary>
    /// Erweiterungsmehtoden für die Auflistung von <see cref="ToolStripItem"/>.
    /// </summary>
    public static class ToolStripItemCollectionExtensionMethods
    {
        /// <summary>
        /// Fügt ein <see cref="ToolStripItem"/> an das Ende einer Auflistung ein, <em>das das Einrichten
        /// von Separatoren verhindert!</em>
        /// </summary>
        /// <param name="toolStripItemCollection"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static ToolStripItem AddPreventSeparator(this ToolStripItemCollection toolStripItemCollection, string text)
        {
            // The item is created with empty text and the text is set afterwards. In Windows
            // Forms, adding the text "-" directly would create a separator instead of a normal
            // item.
            var x = toolStripItemCollection.Add(string.Empty);
            x.Text = text;
            return x;
        }
    }
}
