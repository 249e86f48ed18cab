/*
 * Loads a classification from a file and copies it into the one being edited. LoadFromXmlFile
 * reads two formats: files recognised as EM80 go through a dedicated reader, and all others are
 * read as XML after an old type name is rewritten. The result is converted to the control's data
 * type. CheckTags then fits its tags to the control's custom tag type, and the result is copied
 * into the existing object before the distribution is re-detected. Read errors are shown in a
 * message box and leave the edited classification unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using System.IO;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Utilities;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	/// <summary>
	/// Kommando zum Laden einer Klassifizierungsdatei
	/// </summary>
	public class CmdLoadKlassifizierungFromXml : EditCtrlCommand
	{
		private LocalizedText localizedTextErrReadEM80Xml;
		private IContainer components;
		private LocalizedText localizedTextErrReadXmlTypfehler;
		private System.Windows.Forms.OpenFileDialog openFileDialogXml;

		public CmdLoadKlassifizierungFromXml(EditCtrl editCtrl) : base(editCtrl)
		{
			InitializeComponent();
		}

		public CmdLoadKlassifizierungFromXml(IContainer c) : base(c)
		{
			InitializeComponent();
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameKlassifizierungAusDateiLaden;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.OpenFile;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdLoadKlassifizierungFromXml));
			this.openFileDialogXml = new System.Windows.Forms.OpenFileDialog();
			this.localizedTextErrReadEM80Xml = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextErrReadXmlTypfehler = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			// 
			// openFileDialogXml
			// 
			resources.ApplyResources(this.openFileDialogXml, "openFileDialogXml");
			this.openFileDialogXml.RestoreDirectory = true;
			// 
			// localizedTextErrReadEM80Xml
			// 
			resources.ApplyResources(this.localizedTextErrReadEM80Xml, "localizedTextErrReadEM80Xml");
			// 
			// localizedTextErrReadXmlTypfehler
			// 
			resources.ApplyResources(this.localizedTextErrReadXmlTypfehler, "localizedTextErrReadXmlTypfehler");
		}

		/// <summary>
		/// Each of the two getters creates a temporary command without a control, only to read a
		/// localized error text from the component's resources.
		/// </summary>
		private static string GetXmlErrReadEM80Xml
		{
			get
			{
				CmdLoadKlassifizierungFromXml cmd = new CmdLoadKlassifizierungFromXml((EditCtrl)null);
				return cmd.localizedTextErrReadEM80Xml.Value;
			}
		}

		private static string GetXmlErrReadXmlTypfehler
		{
			get
			{
				CmdLoadKlassifizierungFromXml cmd = new CmdLoadKlassifizierungFromXml((EditCtrl)null);
				return cmd.localizedTextErrReadXmlTypfehler.Value;
			}
		}

		/// <summary>
		/// Rewrites an older serialized generic type name that refers to System.Drawing.Color so
		/// that it points to BriveVik.Drawing.Color. Null input returns null.
		/// </summary>
		static private string UpgradeXml(string xml)
		{
			if (xml == null)
				return null;

			// BriveVik.Classify.Stuetzpunkt`1[[System.Drawing.Color, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]]

			// wird ersetzt durch

			// BriveVik.Classify.Stuetzpunkt`1[[BriveVik.Drawing.Color, BriveVik.Drawing]]

			string xmlNew = xml.Replace(
				"BriveVik.Classify.Stuetzpunkt`1[[System.Drawing.Color, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Classify",
				"BriveVik.Classify.Stuetzpunkt`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Classify");

			return xmlNew;
		}

		public static Klassifizierung LoadFromXmlFile(String filename, Type tDst)
		{
			Klassifizierung k = null;


			if (EM80Klassifizierung.ContainsEM80Klassifizierung(filename))
			{
				k = new Klassifizierung();
				k.DataType = tDst;
				if (EM80Klassifizierung.ReadKlassifizierung(filename, k) == false)
					throw new Exception(CmdLoadKlassifizierungFromXml.GetXmlErrReadEM80Xml);
			}
			else
			{

				string xml = File.ReadAllText(filename);
				xml = UpgradeXml(xml);
				StringReader strReader = new StringReader(xml);
				XmlTextReader xr = new XmlTextReader(strReader);
				// With no resolver, external resources referenced by the document are not fetched;
				// whitespace nodes are skipped.
				xr.XmlResolver = null;
				xr.WhitespaceHandling = WhitespaceHandling.None;
				LTXmlReaderHelper helper = new LTXmlReaderHelper(xr);

				helper.ReadElements(null);
				object readObject = helper.Read("Klassifizierung", null);

				k = readObject as Klassifizierung;
				xr.Close();
				if (k == null)
					throw new Exception(CmdLoadKlassifizierungFromXml.GetXmlErrReadXmlTypfehler);

				// When either side is String, the types must match exactly, so a String file
				// cannot load into Double data. Other types are converted by assigning DataType,
				// and a failed conversion shows up as TypeConversionError.
				if (k.DataType == typeof(String) || tDst == typeof(String))
				{
					if (k.DataType != tDst)
						throw new Exception(CmdLoadKlassifizierungFromXml.GetXmlErrReadXmlTypfehler);
				}
				k.DataType = tDst;

				if (k.TypeConversionError)
					throw new Exception(CmdLoadKlassifizierungFromXml.GetXmlErrReadXmlTypfehler);
			}

			return k;
		}

		private void CheckTags(Klassifizierung kNew)
		{
			Type oType = EditCtrl.CustomTagType;

			// The reference tag is the first existing class's tag if its type matches
			// CustomTagType; otherwise it is a default tag for that type.
			Object oTag = EditCtrl.Klassifizierung.Count > 0 ? EditCtrl.Klassifizierung.Klassen[0].Tag : null;
			if (oTag == null || TypeHelpers.MatchType(oTag.GetType(), oType) == false)
				oTag = KlassifizierungHelper.GetDefaultCustumTag(oType);

			ICloneable cloner = oTag as ICloneable;

			for (int n = 0; n < kNew.Klassen.Count; n++)
			{
				Werteklasse wk = kNew.Klassen[n];
				// Each loaded class with a missing or mismatched tag gets a clone of the reference
				// tag if that tag is cloneable, and the same shared instance if not. When
				// CustomTagType is null, every class's tag is replaced.
				if (wk.Tag == null || oType == null || TypeHelpers.MatchType(wk.Tag.GetType(), oType) == false)
				{
					Object oClone = cloner != null ? cloner.Clone() : oTag;
					wk.Tag = oClone;
				}
			}
		}

		protected override System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			if (openFileDialogXml.ShowDialog(EditCtrl) == DialogResult.Cancel)
				return System.Threading.Tasks.Task.CompletedTask;

			Klassifizierung kNew = null;
			try
			{
				kNew = LoadFromXmlFile(openFileDialogXml.FileName, EditCtrl.Klassifizierung.DataType);
			}
			catch (Exception x)
			{
				MessageBox.Show(x.Message);
				return System.Threading.Tasks.Task.CompletedTask;
			}

			Klassifizierung k = EditCtrl.Klassifizierung;

			CheckTags(kNew);
			// Copying into the existing object keeps EditCtrl.Klassifizierung the same instance.
			Klassifizierung.CopyInto(kNew, k);

			ApplyChangesToEditCtrl();

			SetVerteilungByDetectionOptions options = new SetVerteilungByDetectionOptions();
			options.CheckOnlyLastUsed = false;
			EditCtrl.SetVerteilungByDetection(options, true);

			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
