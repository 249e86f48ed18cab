/*
 * Combines a local data store with a wrapped IDataObject, so lookups check data held by this
 * object first and fall back to the wrapped content.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle
{
    public class ComAwareDataObject : DataObject
    {
        private IDataObject m_content;

        public ComAwareDataObject(IDataObject content)
            : base(new DataObject())
        {
            m_content = content;
        }

        public override object GetData(string format, bool autoConvert)
        {
            if (base.GetDataPresent(format, autoConvert))
                return base.GetData(format, autoConvert);
            if (m_content.GetDataPresent(format, autoConvert))
                return m_content.GetData(format, autoConvert);
            // Reached when neither store has the format.
            return null;
        }

        public override bool GetDataPresent(string format, bool autoConvert)
        {
            return base.GetDataPresent(format, autoConvert) || m_content.GetDataPresent(format, autoConvert);
        }

        public override string[] GetFormats(bool autoConvert)
        {
            var list = new List<string>(base.GetFormats(autoConvert));
            list.AddRange(m_content.GetFormats());
            // Distinct removes formats offered by both stores, so local "A" plus content "A","B"
            // gives "A","B".
            return list.Distinct().ToArray();
        }
    }
}
