using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataManager.Commands;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Deleting the bound component forces this view's deletion too.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class AnalysenExplorerControlUI : InhaltExplorerControlUI
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public AnalysenExplorerControlUI()
			: base()
		{
			// Tracing happens only when LTComponent.ShouldTraceCreation is set.
			TraceCreation($"{nameof(AnalysenExplorerControlUI)}()");

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// This explorer view switches off the extra commands of InhaltExplorerControlUI.
		/// </summary>
		protected override bool UseExtraCommands => false;

		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// The base data is written as a nested base-class section; ReadXml reads it back
			// through ReadElements in the same order.
			helper.WriteBaseClass(base.WriteXml);
		}

		public override XmlSchema? GetSchema() { return null; }

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			helper.ReadElements(base.ReadXml);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
