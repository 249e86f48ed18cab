/*
 * Defines a map image element that adds a command to reset the image size, keeps its caption in
 * step with the image file name, and holds two visibility-group strings that are saved as XML
 * attributes. The two image-source hooks share m_oldFilenameQuoted: the before hook records the
 * old quoted file name and the after hook uses it and then clears it.
 */
using System.Xml;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.CommandSupport;
using BriveVik.Common.Help;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.Properties;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Auf der Karte liegende Grafik.
    /// </summary>
    [LTHelp("Freihandgrafik")]
    [Editor(typeof(EMImageElementEditor), typeof(WinformsPropertyPageEditor))]
    public class EMImageElement : ImageElement, IVisibilityGroup
    {
        /// <summary>
        /// Holds the quoted file name of the previous image between the two hooks; it is null at
        /// other times.
        /// </summary>
        private string m_oldFilenameQuoted = null;

        public const string DefaultVisibilityGroup = null;
        private string _GroupExclusive;
        private string _GroupUniform;

        public EMImageElement()
        {
            Caption += " 1";
            // Adds a command that calls ResetImageSize; its Enabled state is refreshed through
            // QueryUpdate.
            var cmd = new GeneralCommandWithIcon("ResetImageSize", WindowlessComponents_Resources.BildgroesseZuruecksetzen, cmd_ResetImageSize);
            cmd.IconProvider =
                new StaticImageIconProvider(Properties.Resources.CanvasScaleHS.FromGDI());
            cmd.QueryUpdate += Cmd_QueryUpdate;
            Commands.Add(cmd);
        }

        void Cmd_QueryUpdate(object sender, GeneralCommandEventArgs e)
        {
            GeneralCommand cmd = (GeneralCommand)sender;
            // The command is disabled while the element's location is fixed.
            cmd.Enabled = !LocationFixed;
        }

        private void cmd_ResetImageSize(object sender, GeneralCommandEventArgs e)
        {
            ResetImageSize();
        }

        protected override void OnBeforeSetImageSource()
        {
            base.OnBeforeSetImageSource();
            // Cleared first so that a failed or null source leaves null, and the after hook then
            // replaces nothing.
            m_oldFilenameQuoted = null;
            if (ImageSource != null)
            {
                try
                {
                    // Any exception from GetFileName is swallowed, which leaves the field null.
                    m_oldFilenameQuoted = string.Format("\"{0}\"", System.IO.Path.GetFileName(ImageSource));
                }
                catch
                { }
            }
        }

        protected override void OnAfterSetImageSource()
        {
            base.OnAfterSetImageSource();
            try
            {
                var fileName = System.IO.Path.GetFileName(m_imageSrc);
                // Matches captions that are still generic: DefaultCaption plus only non-word
                // characters, underscores or digits, such as the constructor's DefaultCaption + "
                // 1". A caption that already holds a quoted file name fails, because letters
                // follow the quote.
                var re = new Regex(string.Format(@"^{0}[\W_]*[0-9]*$", DefaultCaption));
                // An empty or generic caption becomes DefaultCaption followed by the new file name
                // in quotes.
                if (string.IsNullOrEmpty(Caption) || re.IsMatch(Caption))
                    Caption = string.Format("{0} \"{1}\"", DefaultCaption, fileName);
                else if (m_oldFilenameQuoted != null)
                {
                    // A custom caption changes only if it still contains the old quoted name. For
                    // example, 'Plan "a.png"' becomes 'Plan "b.png"'.
                    if (Caption.Contains(m_oldFilenameQuoted))
                        Caption = Caption.Replace(m_oldFilenameQuoted, string.Format("\"{0}\"", fileName));
                }
            }
            catch { }
            // Reset so that a stale name cannot be used on a later change.
            m_oldFilenameQuoted = null;
        }

        #region IVisibilityGroup Members

        public string GroupExclusive
        {
            get
            {
                return _GroupExclusive;
            }
            set
            {
                string was = _GroupExclusive;
                _GroupExclusive = value;
                // The event is raised only when the value actually changes, and it passes both the
                // old and new values.
                if(_GroupExclusive != was)
                {
                    RaisePropertyChanged(ChangeCategory.ObjectState, "GroupExclusive", was, _GroupExclusive);
                }
            }
        }
        public string GroupUniform
        {
            get
            {
                return _GroupUniform;
            }
            set
            {
                string was = _GroupUniform;
                _GroupUniform = value;
                if(_GroupUniform != was)
                {
                    RaisePropertyChanged(ChangeCategory.ObjectState, "GroupUniform", was, _GroupUniform);
                }
            }
        }

        #endregion

        #region XML

        public override void ReadXml(XmlReader reader)
        {
            var rh = new LTXmlReaderHelper(reader);
            // The fields are set directly, bypassing the setters, so loading raises no change
            // events.
            _GroupExclusive = rh.GetAttribute("GroupExclusive");
            _GroupUniform = rh.GetAttribute("GroupUniform");
            rh.ReadElements(base.ReadXml);
        }
        public override void WriteXml(XmlWriter writer)
        {
            var wh = new LTXmlWriterHelper(writer);
            // Attributes are written before the base content, because XmlWriter needs attributes
            // ahead of child elements.
            wh.WriteAttributeString("GroupExclusive", _GroupExclusive);
            wh.WriteAttributeString("GroupUniform", _GroupUniform);
            wh.WriteBaseClass(base.WriteXml);
        }

        #endregion
    }
}
