using System.IO;
using System.Text;

namespace BriveVik.Common.Web
{
    /// <summary>
    /// <see cref="StringWriter"/>, der UTF-8 als Kodierung meldet.
    /// </summary>
    public class Utf8StringWriter : StringWriter
    {
        /// <summary>
        /// StringWriter reports UTF-16 by default. This one reports UTF-8, which is what the
        /// XmlSerializer writes into the declaration.
        /// </summary>
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
