/*
 * A rich-text decoration element that also takes part in automatic captioning and in visibility
 * groups. Each instance creates a TextAutoCaption helper. The RTFText setter notifies that helper,
 * and the element supplies the plain text of its RTF to it through ITextAutoCaptionTarget. Setting
 * Caption by hand outside of XML loading turns auto-captioning off. ReadXml restores the
 * AutoSetCaption flag and the two group names from attributes, then hands the child elements to
 * the base class. Insertion is limited to paper and user containers.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.Melrania.Customizing;
using BriveVik.Easymap.Controls.WindowlessComponents.AutoCaptions;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Drawing.Printing;
using BriveVik.Geometry;
using BriveVik.GDI.Rtf;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Maps.Analysis;
using BriveVik.Projection;
using System;
using System.Data;
using System.Drawing.Design;
using System.Xml;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.Classify;

using System.Drawing.Drawing2D;
using BriveVik.Maps.Providers.Coordinates;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    [BriveVik.WindowlessComponents.Editor.WindowlessComponentEditor(typeof(RTFTextElementEditor))]
    [BriveVik.Common.Help.LTHelp("RTF_Textelement")]
    [System.ComponentModel.Editor(typeof(PropertyPageEditors.EMRTFTextElementEditor), typeof(WinformsPropertyPageEditor))]
    public class EMRTFTextElement : BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable.ScriptableRTFTextElement, ITextAutoCaptionTarget, IVisibilityGroup
    {
        #region ctor

        /// <summary>
        /// Auto-caption helper bound to this element. It is assigned in the constructor body, so it
        /// is still null while the base constructor runs; that is why Caption and RTFText check it
        /// for null before using it.
        /// </summary>
        private TextAutoCaption m_tac;

        public EMRTFTextElement()
            : base()
        {
            m_tac = new TextAutoCaption(this);
        }

        #endregion

        #region Overrides

        public override string Caption
        {
            get
            {
                return base.Caption;
            }
            set
            {
                // An unchanged value returns here, so assigning the same caption again leaves the
                // auto-caption setting as it is.
                if (base.Caption == value)
                {
                    return;
                }

                base.Caption = value;

                // A caption assigned while ReadXml is loading comes from stored data and must not
                // switch AutoSetCaption off. Any other change counts as a manual caption and
                // disables automatic captioning.
                if (
                    (!m_InReadXml) &&
                    (m_tac != null))
                {
                    m_tac.AutoSetCaption = false;
                }
            }
        }

        public override string RTFText
        {
            get
            {
                return base.RTFText;
            }
            set
            {
                base.RTFText = value;

                // The helper is notified on every assignment, even when the text is the same,
                // because no equality check is made here.
                if (m_tac != null)
                {
                    m_tac.OnAutoCaptionSrcChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region GroupExclusive and GroupUniform

        /// <summary>
        /// Name of the exclusive visibility group. It is null when none is set, which matches
        /// DefaultVisibilityGroup and the default ReadXml uses.
        /// </summary>
        private string _GroupExclusive;
        public const string DefaultVisibilityGroup = null;

        public string GroupExclusive
        {
            get
            {
                return _GroupExclusive;
            }
            set
            {
                var oldValue = _GroupExclusive;
                _GroupExclusive = value;

                // The notification is raised only when the value really differs. String inequality
                // compares content, so assigning "A" over "A" raises nothing.
                if (_GroupExclusive != oldValue)
                {
                    RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", oldValue, _GroupExclusive);
                }
            }
        }

        private string _GroupUniform;
        public string GroupUniform
        {
            get
            {
                return _GroupUniform;
            }
            set
            {
                var oldValue = _GroupUniform;

                _GroupUniform = value;

                if (_GroupUniform != oldValue)
                {
                    RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", oldValue, _GroupUniform);
                }
            }
        }
        #endregion

        #region ReadXml and WriteXml

        /// <summary>
        /// True only while ReadXml runs; the Caption setter checks it so that loaded captions keep
        /// auto-captioning enabled.
        /// </summary>
        private bool m_InReadXml;

        public override void ReadXml(XmlReader reader)
        {
            m_InReadXml = true;

            try
            {
                var hlp = new LTXmlReaderHelper(reader);

                // The attributes are taken from the current element before the helper reads the
                // child elements. A missing AutoSetCaption attribute gives true, and missing group
                // names give null. The group fields are written directly, so loading raises no
                // property-changed notifications.
                m_tac.AutoSetCaption = hlp.GetAttribute("AutoSetCaption", true);
                _GroupExclusive = hlp.GetAttribute("GroupExclusive", (string)null);
                _GroupUniform = hlp.GetAttribute("GroupUniform", (string)null);

                // Child content goes to base.ReadXml. Any Caption it assigns here leaves the flag
                // set above unchanged.
                hlp.ReadElements(base.ReadXml);
            }
            finally
            {
                // Reset in finally, so an exception during loading cannot leave later manual
                // caption edits ignored.
                m_InReadXml = false;
            }
        }


        public override void WriteXml(XmlWriter writer)
        {
            var hlp = new LTXmlWriterHelper(writer);

            // Writes the same three attributes that ReadXml reads, then lets WriteBaseClass emit
            // the base class data.
            hlp.WriteAttributeString("AutoSetCaption", m_tac.AutoSetCaption);
            hlp.WriteAttributeString("GroupExclusive", _GroupExclusive, null, false);
            hlp.WriteAttributeString("GroupUniform", _GroupUniform, null, false);
            hlp.WriteBaseClass(base.WriteXml);
        }
        #endregion

        public override bool CanInsertInto(WindowlessContainer container)
        {
            // Both conditions must hold: the base class must accept the container, and the
            // container must be a Paper or a UserContainer. Any other container type is refused.
            if (!base.CanInsertInto(container))
            {
                return false;
            }

            return
                (container is BriveVik.WindowlessComponents.Special.Predefined.Paper) ||
                (container is BriveVik.WindowlessComponents.Special.Predefined.UserContainer);
        }

        #region Implementation of ITextAutoCaptionTarget

        string ITextAutoCaptionTarget.AutoCaptionSrcText
        {
            get
            {
                // The auto-caption source is the plain text extracted from the RTF, not the RTF
                // markup itself.
                return BriveVik.GDI.Rtf.RTFRenderer.GetPlainText(this.RTFText);
            }
        }

        string ITextAutoCaptionTarget.TypeCaption
        {
            get
            {
                return WindowlessComponents_Resources.RTFText;
            }
        }

        /// <summary>
        /// Explicit interface property backed by m_autoCaptionSrcChanged. It only stores and
        /// returns the handler; the RTFText setter calls the helper directly instead.
        /// </summary>
        EventHandler ITextAutoCaptionTarget.AutoCaptionSrcChanged
        {
            get
            {
                return m_autoCaptionSrcChanged;
            }
            set
            {
                m_autoCaptionSrcChanged = value;
            }
        }

        private EventHandler m_autoCaptionSrcChanged;

        #endregion
    }
}
