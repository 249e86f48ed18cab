/*
 * A text box that shows tags by column caption while Value reads and writes them by column name.
 * The Value getter parses the text and maps each tag's caption back to a column name using the
 * original tag list; the setter maps names to captions. Until Tags supplies that list, an assigned
 * Value is held in m_TmpValue and applied once Tags is set, so the two properties may be set in
 * either order. Clicking inside a tag selects all of it, and InsertTag moves the caret past a tag
 * it sits in instead of pasting.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System;
using System.ComponentModel;

using BriveVik.Common.Controls.Textfields;

namespace BriveVik.Data.Matching.Tags
{
    public class TagTextBox : TextboxWithShortcuts
    {
        /// <summary>
        /// Holds a Value assigned before any original tags exist; the Tags setter applies it and
        /// clears it.
        /// </summary>
        private string m_TmpValue = null;
        protected List<Tag> m_OrigTags = null;
        protected bool m_InsertColumnCaptions = false;

        public TagTextBox()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Value
        {
            get
            {
                // Without original tags there is no caption-to-name mapping, so the raw text is
                // returned.
                if (m_OrigTags == null || m_OrigTags.Count <= 0)
                {
                    return Text;
                }

                string ret = Text;
                List<Tag> tags = BriveVik.Data.Matching.Tags.Tag.ParseTags(ret, "");

                foreach (Tag tag in tags)
                {
                    Tag origTag = BriveVik.Data.Matching.Tags.Tag.FindTagByDisplayName(m_OrigTags, tag.ColumnCaption, tag.AggregationModeRequired);

                    if (origTag != null)
                        tag.ColumnName = origTag.ColumnName;

                    // Replace swaps every occurrence of this tag text, so a tag that appears
                    // several times is converted in one step.
                    ret = ret.Replace(tag.TagText, tag.ToStringColumnName());
                }

                return ret;
            }
            set
            {
                // Text is not changed here, so the box keeps its old text until Tags supplies a
                // non-empty list.
                if (m_OrigTags == null || m_OrigTags.Count <= 0)
                {
                    m_TmpValue = value;
                    return;
                }

                string ret = value;
                List<Tag> tags = BriveVik.Data.Matching.Tags.Tag.ParseTags(ret, "");

                foreach (Tag tag in tags)
                {
                    Tag origTag = BriveVik.Data.Matching.Tags.Tag.FindTagByColumnName(m_OrigTags, tag.ColumnName, tag.AggregationModeRequired);

                    if (origTag != null)
                        tag.ColumnCaption = origTag.ColumnCaption;

                    ret = ret.Replace(tag.TagText, tag.ToStringColumnCaption());
                }

                Text = ret;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Tag> Tags
        {
            get
            {
                // Parsed from Value, so these tags carry column names and are not the list that
                // was set.
                return BriveVik.Data.Matching.Tags.Tag.ParseTags(Value, "");
            }
            set
            {
                m_OrigTags = value;

                // A null or empty list leaves any pending value waiting.
                if (m_OrigTags != null && m_OrigTags.Count > 0 && m_TmpValue != null)
                {
                    Value = m_TmpValue;
                    m_TmpValue = null;
                }
            }
        }

        public bool InsertColumnCaptions
        {
            get
            {
                return m_InsertColumnCaptions;
            }
            set
            {
                m_InsertColumnCaptions = value;
            }
        }

        public bool UseColumnName
        {
            get;
            set;
        }

        /// <summary>
        /// Text between a column's caption and its tag when InsertColumnCaptions is on.
        /// </summary>
        [DefaultValue(": ")]
        public string ColumnCaptionSeparator { get; set; } = ": ";

        public void InsertTag(Tag t)
        {
            // check whether the cursor is within a tag
            int selectionStart = SelectionStart;
            string val = Text;

            List<Tag> tags = BriveVik.Data.Matching.Tags.Tag.ParseTags(Text, "");

            foreach (Tag tag in tags)
            {
                int pos = 0;

                // The caret counts as inside only strictly after a tag's start and before its end:
                // for a tag of length 5 at position 10, positions 11 to 14 are inside and move the
                // caret to 15.
                while (pos >= 0 && pos < val.Length)
                {
                    pos = val.IndexOf(tag.TagText, pos);

                    if (pos > -1 && selectionStart > pos &&
                        selectionStart < (pos + tag.TagText.Length))
                    {
                        SelectionStart = (pos + tag.TagText.Length);
                        return;
                    }

                    if (pos > -1)
                        pos += tag.TagText.Length;
                }
            }

            string paste = null;

            if (UseColumnName)
                paste = t.ToStringColumnName();
            else
                paste = t.ToStringColumnCaption();

            if (InsertColumnCaptions)
                paste = String.Format("{0}{1}{2}\r\n", t.ColumnCaption, ColumnCaptionSeparator, paste);

            Paste(paste);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // this
            //
            this.HideSelection = false;
            this.Click += new System.EventHandler(this.TagTextBox_Click);
            this.ResumeLayout(false);
        }

        private void TagTextBox_Click(object sender, EventArgs e)
        {
            OnSelectTag();
        }

        protected virtual void OnSelectTag()
        {
            // An existing selection is left as it is.
            if (SelectionLength > 0)
                return;

            // check whether the cursor is within a tag
            int selectionStart = SelectionStart;
            string val = Text;

            List<Tag> tags = BriveVik.Data.Matching.Tags.Tag.ParseTags(Text, "");

            foreach (Tag tag in tags)
            {
                int pos = 0;

                while (pos >= 0 && pos < val.Length)
                {
                    pos = val.IndexOf(tag.TagText, pos);

                    if (pos > -1 && selectionStart > pos &&
                        selectionStart < (pos + tag.TagText.Length))
                    {
                        // Selects the whole tag so that typing replaces it as a unit.
                        SelectionStart = pos;
                        SelectionLength = tag.TagText.Length;
                        return;
                    }

                    if (pos > -1)
                        pos += tag.TagText.Length;
                }
            }
        }
    }
}
