/*
 * Exposes the clipboard text provider to COM. It adds only a typed accessor for the wrapped
 * BriveVik clipboard provider, and everything else comes from the text-provider base.
 */
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using BriveVik.Data.Providers.ClipboardDataProvider;

namespace Easymap.AddIn.Data.Provider
{
    /// <summary>
    /// A text data provider which reads its data from the clipboard
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITextDataProvider))]
    public class ClipboardDataProvider : TextDataProvider, ITextDataProvider
    {
		internal ClipboardDataProvider()
        {
            
        }

        internal BriveVik.Data.Providers.ClipboardDataProvider.ClipboardDataProvider EMDataProvider
        {
            // Casts the wrapped object directly, so a mismatched object raises
            // InvalidCastException rather than yielding null.
            get { return (BriveVik.Data.Providers.ClipboardDataProvider.ClipboardDataProvider)Object; }
        }
    }
}
