/*
 * Provides a text element whose caption can follow its text through a TextAutoCaption helper,
 * which also stores two visibility group names and keeps its anchor in step with its text
 * alignment. Setting Text notifies the helper so it can refresh the caption, while setting Caption
 * by hand turns auto-captioning off except while ReadXml is running. XML persistence writes the
 * auto-caption flag and both group names as attributes before the base class content, and reads
 * them back in the same order.
 */
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents.AutoCaptions;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.GDI;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    [WindowlessComponentEditor(typeof(TextElementEditor))]
    [LTHelp("Textelement")]
    [Editor(typeof(EMTextElementEditor), typeof(WinformsPropertyPageEditor))]
    public class EMTextElement : ScriptableTextElement, ITextAutoCaptionTarget, IVisibilityGroup
    {
        public EMTextElement()
        {
            // Until this assignment runs m_tac is null, so the Caption and Text setters check it
            // before use.
            m_tac = new TextAutoCaption(this);
        }

        TextAutoCaption m_tac;

        #region Caption
        public override string Caption
        {
            get { return base.Caption; }
            set
            {
                // Assigning the current caption again returns here, so it does not switch
                // auto-captioning off.
                if (base.Caption == value)
                    return;
                base.Caption = value;
                // A caption set from outside counts as a manual edit and disables auto-captioning;
                // while ReadXml runs the flag just restored from XML is left untouched.
                if(!m_InReadXml && m_tac != null)
                    m_tac.AutoSetCaption = false;
            }
        }
        #endregion

        public override string Text
        {
            set
            {
                base.Text = value;
                // Notified after base.Text stores the value, so the helper reads the new text
                // through AutoCaptionSrcText.
                if (m_tac != null)
                    m_tac.OnAutoCaptionSrcChanged(this, EventArgs.Empty);
            }
        }

        #region GroupExclusive
        public const string DefaultVisibilityGroup = null;
        private string _GroupExclusive;
        public string GroupExclusive
        {
            get
            {
                return _GroupExclusive;
            }
            set
            {
                // The old value is captured first so the change event can report both values, and
                // the event is raised only when the value actually differs.
                string oldValue = _GroupExclusive;
                _GroupExclusive = value;
                if (_GroupExclusive != oldValue)
                    RaisePropertyChanged(ChangeCategory.Value, "GroupExclusive", oldValue, _GroupExclusive);
            }
        }
        #endregion

        #region GroupUniform
        private string _GroupUniform;
        public string GroupUniform
        {
            get
            {
                return _GroupUniform;
            }
            set
            {
                // Same pattern as GroupExclusive: store the value, then raise the change event
                // only if it differs.
                string oldValue = _GroupUniform;
                _GroupUniform = value;
                if (_GroupUniform != oldValue)
                    RaisePropertyChanged(ChangeCategory.Value, "GroupUniform", oldValue, _GroupUniform);
            }
        }
        #endregion

        #region Read/Write XML
        bool m_InReadXml;
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // Raised so that captions restored by base.ReadXml are not treated as manual edits.
            m_InReadXml = true;
            try
            {
                LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
                 // AutoSetCaption defaults to true when the attribute is absent. The group names
                 // are assigned to the fields directly, so loading raises no change events.
                 m_tac.AutoSetCaption = h.GetAttribute("AutoSetCaption", true);
                _GroupExclusive = h.GetAttribute("GroupExclusive", (string)null);
                _GroupUniform = h.GetAttribute("GroupUniform", (string)null);
                // Base class content is read after these attributes, which matches the order
                // WriteXml uses.
                h.ReadElements(new XmlReaderDelegate(base.ReadXml));
            }
            finally
            {
                // Cleared in finally so a failed read does not leave later Caption edits ignored.
                m_InReadXml = false;
            }
        }
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString("AutoSetCaption", m_tac.AutoSetCaption);
            // Null is passed as the default value for both groups, matching the default ReadXml
            // uses.
            h.WriteAttributeString("GroupExclusive", _GroupExclusive, (string)null);
            h.WriteAttributeString("GroupUniform", _GroupUniform, (string)null);
            h.WriteBaseClass(base.WriteXml);
        }
        #endregion

        public void AutoAdaptAnchor()
        {
            BriveVik.WindowlessComponents.Anchor horAnchor; 
            switch (this.HorizontalAlignment)
            {
                case BriveVik.Drawing.StringAlignment.Near:
                    horAnchor = BriveVik.WindowlessComponents.Anchor.Left;
                    break;
                case BriveVik.Drawing.StringAlignment.Far:
                    horAnchor = BriveVik.WindowlessComponents.Anchor.Right;
                    break;
                default:
                    horAnchor = BriveVik.WindowlessComponents.Anchor.None;
                    break;
            }
            // Only the Left and Right bits are replaced and the vertical bits are kept. For
            // example, Top|Left with Far alignment becomes Top|Right; with any alignment other
            // than Near or Far, Anchor.None is OR'ed in.
            this.Anchor = (this.Anchor & ~(BriveVik.WindowlessComponents.Anchor.Left | BriveVik.WindowlessComponents.Anchor.Right)) | horAnchor;
        }


        protected override void OnHorizontalAlignmentChanged()
        {
            base.OnHorizontalAlignmentChanged();
            // Runs after the base handler so the anchor reflects the new alignment.
            AutoAdaptAnchor();
        }

        protected override void OnVerticalAlignmentChanged()
        {
            base.OnVerticalAlignmentChanged();
            BriveVik.WindowlessComponents.Anchor vertAnchor;
            switch (this.VerticalAlignment)
            {
                case BriveVik.Drawing.StringAlignment.Near:
                    vertAnchor = BriveVik.WindowlessComponents.Anchor.Top;
                    break;
                case BriveVik.Drawing.StringAlignment.Far:
                    vertAnchor = BriveVik.WindowlessComponents.Anchor.Bottom;
                    break;
                default:
                    vertAnchor = BriveVik.WindowlessComponents.Anchor.None;
                    break;
            }
            // Same as AutoAdaptAnchor but for Top and Bottom: Bottom|Left with Near alignment
            // becomes Top|Left.
            this.Anchor = (this.Anchor & ~(BriveVik.WindowlessComponents.Anchor.Top | BriveVik.WindowlessComponents.Anchor.Bottom)) | vertAnchor;
        }

        #region ITextAutoCaptionTarget Members
        string ITextAutoCaptionTarget.AutoCaptionSrcText
        {
            // The text that the auto-caption helper reads as its source.
            get { return this.Text; }
        }
        string ITextAutoCaptionTarget.TypeCaption
        {
            get { return WindowlessComponents_Resources.Text; }
        }
        /// <summary>
        /// Backing store for the handler the auto-caption interface gets and sets.
        /// </summary>
        EventHandler m_autoCaptionSrcChanged;
        EventHandler ITextAutoCaptionTarget.AutoCaptionSrcChanged
        {
            get { return m_autoCaptionSrcChanged; }
            set { m_autoCaptionSrcChanged = value; }
        }
        #endregion
    }
}
