/*
 * Copies the edited classification to the clipboard as XML. The command clones the control's
 * classification, recalculates its class-free bounds from the control's data, and hands it to
 * CopyToClipbrd. CopyToClipbrd writes a root element holding the edited-feature flags and the
 * classification, then stores the resulting bytes under a custom clipboard format.
 */
using System.Windows.Forms;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    class CmdCopyKlassifizierung : EditCtrlCommand
    {

        public CmdCopyKlassifizierung(EditCtrl editCtrl) : base(editCtrl) { }
        public CmdCopyKlassifizierung( System.ComponentModel.IContainer c) : base(c) { }

        protected override string CommandText
        {
            get { return Command_Resources.CmdNameKlassifizierungKopieren; }
        }

        protected override System.Drawing.Image CommandImage
        {
            get { return Command_Resources.kopieren; }
        }

        protected override void DoCommand()
        {
            {
                // A clone is used so that CalcAndSetKlassenlosBounds changes only the copy and
                // leaves the classification being edited as it was.
                Klassifizierung k = new Klassifizierung();
                Klassifizierung.CopyInto(EditCtrl.Klassifizierung, k);
                k.CalcAndSetKlassenlosBounds(EditCtrl.Daten);
                CopyToClipbrd(k, EditCtrl.EditedFeature);

                
            }
        }

        /// <summary>
        /// The document has a "root" element with two children: "EditedFeature", holding the enum
        /// value, and "kl_base", holding the classification.
        /// </summary>
        public static void CopyToClipbrd(Klassifizierung k, EditedFeature ef)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();

            System.IO.StreamWriter w = new System.IO.StreamWriter(stream);
            System.Xml.XmlTextWriter writer = new BriveVik.Common.Xml.LTXmlTextWriter(w);
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.WriteStartDocument();
            BriveVik.Common.Xml.LTXmlWriterHelper helper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
            writer.WriteStartElement("root");
            helper.WriteEnumValue<EditedFeature>("EditedFeature", ef);
            helper.Write("kl_base", k);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Both writers are closed before ToArray so that any buffered text is flushed into the
            // memory stream first.
            writer.Close();
            w.Close();

            // ToArray returns only the written data, not the whole underlying buffer.
            byte[] bytes = stream.ToArray();
            stream.Close();

            // The bytes are stored under the custom format name "LTKlassifizierung" rather than as
            // text.
            Clipboard.SetData("LTKlassifizierung", bytes);
        }
    }
}
