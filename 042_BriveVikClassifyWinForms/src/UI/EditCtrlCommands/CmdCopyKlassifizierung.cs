/*
 * Copies the classification being edited and places it on the clipboard as XML bytes.
 * OnExecuteAsync works on a fresh copy, so computing the class-less bounds from the control's data
 * leaves EditCtrl.Klassifizierung unchanged, and then hands that copy to CopyToClipbrd.
 * CopyToClipbrd does not depend on the command instance. It writes a "root" element that holds the
 * edited-feature flags and the classification under "kl_base", and stores the bytes under the
 * custom clipboard format "LTKlassifizierung". Any reader must use that format name and that
 * element layout.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using System.Xml.Serialization;
using System.IO;
using BriveVik.Common.Xml;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Common;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	class CmdCopyKlassifizierung : EditCtrlCommand
	{
		public CmdCopyKlassifizierung(EditCtrl editCtrl) : base(editCtrl)
		{
		}

		public CmdCopyKlassifizierung(IContainer c) : base(c)
		{
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameKlassifizierungKopieren;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Copy;
		}

		protected override System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			Klassifizierung kCopy = new Klassifizierung();
			Klassifizierung.CopyInto(EditCtrl.Klassifizierung, kCopy);
			kCopy.CalcAndSetKlassenlosBounds(EditCtrl.Daten);

			CopyToClipbrd(kCopy, EditCtrl.EditedFeature);

			return System.Threading.Tasks.Task.CompletedTask;
		}

		public static void CopyToClipbrd(Klassifizierung k, EditedFeature ef)
		{
			MemoryStream stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream);
			XmlTextWriter xw = new LTXmlTextWriter(sw);
			xw.Formatting = Formatting.Indented;
			xw.WriteStartDocument();
			LTXmlWriterHelper h = new LTXmlWriterHelper(xw);
			xw.WriteStartElement("root");
			h.WriteEnumValue<EditedFeature>("EditedFeature", ef);
			h.Write("kl_base", k, null);
			xw.WriteEndElement();
			xw.WriteEndDocument();
			// Both writers must be closed before ToArray; otherwise text still buffered in them
			// would be missing from the byte array.
			xw.Close();
			sw.Close();

			stream.Flush();

			byte[] buffer = stream.ToArray();
			stream.Close();

			Clipboard.SetData("LTKlassifizierung", buffer);
		}
	}
}
