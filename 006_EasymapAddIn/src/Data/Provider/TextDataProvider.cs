/*
 * A COM-visible wrapper over the host text-file provider held in Object. Most properties pass
 * straight through under renamed members: SkipRows maps to SkipRowCount, Separator to
 * SeperatorChar and DelimiterChar to TextDelimiterChar. Encoding is translated between the
 * TextEncoding enumeration and System.Text.Encoding instances.
 */
using System;
using System.Text;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Easymap.AddIn.Serialization;

namespace Easymap.AddIn.Data.Provider
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITextDataProvider))]
    [ClassInterface(ClassInterfaceType.None)]
    public class TextDataProvider
        : DataProvider, ITextDataProvider
    {
        internal TextDataProvider() { }

        internal BriveVik.Data.Providers.TextDataProvider.TextDataProvider EMDataProvider
        {
            // This is a hard cast, so each property throws unless Object is the host text
            // provider.
            get { return (BriveVik.Data.Providers.TextDataProvider.TextDataProvider)Object; }
        }

        public string Filename
        {
            get { return EMDataProvider.Filename; }
            set { EMDataProvider.Filename = value; }
        }

        public bool AutoDetectColumnHeaders
        {
            get { return EMDataProvider.AutoDetectColumnHeaders; }
            set { EMDataProvider.AutoDetectColumnHeaders = value; }
        }

        public int SkipRows
        {
            get { return EMDataProvider.SkipRowCount; }
            set { EMDataProvider.SkipRowCount = value; }
        }

        public char Separator
        {
            get { return EMDataProvider.SeperatorChar; }
            set { EMDataProvider.SeperatorChar = value; }
        }

        public char DelimiterChar
        {
            get { return EMDataProvider.TextDelimiterChar; }
            set { EMDataProvider.TextDelimiterChar = value; }
        }

        public TextEncoding Encoding
        {
            get
            {
                // Encoding has no == overload, so these are reference comparisons against the
                // shared static instances. Any other instance, such as a separately constructed
                // UTF8Encoding, falls through and reads as Default.
                if (EMDataProvider.Encoding == System.Text.Encoding.ASCII) return TextEncoding.ASCII;
                if (EMDataProvider.Encoding == System.Text.Encoding.Unicode) return TextEncoding.Unicode;
                if (EMDataProvider.Encoding == System.Text.Encoding.UTF8) return TextEncoding.UTF8;
                return TextEncoding.Default;
            }
            set
            {
                switch (value)
                {
                    case TextEncoding.ASCII:
                        EMDataProvider.Encoding = System.Text.Encoding.ASCII;
                        break;
                    case TextEncoding.Unicode:
                        EMDataProvider.Encoding = System.Text.Encoding.Unicode;
                        break;
                    case TextEncoding.UTF8:
                        EMDataProvider.Encoding = System.Text.Encoding.UTF8;
                        break;
                    // Stacking default with TextEncoding.Default sends unlisted numbers, such as
                    // an out-of-range value passed over COM, to Encoding.Default.
                    default:
                    case TextEncoding.Default:
                        EMDataProvider.Encoding = System.Text.Encoding.Default;
                        break;
                }
            }
        }
    }
}
