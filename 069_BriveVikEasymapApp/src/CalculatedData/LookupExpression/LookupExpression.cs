/*
 * Keeps the settings of a reference column, which looks up a value in another table of the
 * document by key. It lets the user edit those settings in a dialog and turns them into an
 * expression string. EditStatement prefills the page from the stored column tags. Only on OK does
 * it write the chosen columns back as tags, adjust the type converter, editor and caption in args,
 * and set args.Expression through GetExpression. ReadXml and WriteXml persist the same six
 * settings as attributes, and Document must be set before editing or building an expression, since
 * the foreign table is resolved through it.
 */
using System;
using System.Linq;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Data.Common;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Linq;
using BriveVik.Data.Aggregation;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.CalculatedData.UI;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.Factories;

namespace BriveVik.Easymap.App.CalculatedData.LookupExpression {
	/// <summary>
	/// Columns are held as tags and the foreign table by its name; both are resolved again each
	/// time the dialog opens.
	/// </summary>
	public class LookupExpression : ExpressionFunctionBase, IEMDocumentProperty {
		public LookupExpression() { }
		public LookupExpression(EMDocument document) {
			this.Document = document;
		}

		public EMDocument Document { get; set; }
		public override string ExpressionName {
			get { return "LookupExpression";}
		}

		public override IImage GetIcon(IconProviderArgs args) {
			LookupExpressionColumnFactory factory = new LookupExpressionColumnFactory();
			return factory.GetIcon(args);
		}
		public override string Caption {
			get { return CalculatedData_Resources.Referenzspalte;}
		}

		public override bool SerializeSettings {
			get {return true;}
		}
		public override bool ShowDefaultDialog {
			get { return false; }
		}
		public override bool UseDefaultCaption {
			get { return false; }
		}

		public string LocalKeyColumnTag { get; set; }
		public string ForeignTableName { get; set; }
		public string ForeignKeyColumnTag { get; set; }
		public string ForeignValueColumnTag { get; set; }
		/// <summary>
		/// Decides how several foreign rows with the same key are combined and, through its result
		/// type, which Lookup function GetExpression writes.
		/// </summary>
		public AggregationMode AggregationMode { get; set; }
		// A new lookup compares keys exactly, the first choice its page offers.
		public ReferenceMatchType MatchType { get; set; } = ReferenceMatchType.ExactMatch;

		#region overrides
		/// <summary>
		/// On cancel the dialog result is returned unchanged, leaving the stored settings and args
		/// untouched.
		/// </summary>
		public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args) {
			LookupExpressionPage page = new LookupExpressionPage();
			page.Column = null;
			page.DataSource = args.DataSource;
			page.Document = Document;
			page.SelectedSourceKeyColumnName = args.DataSource.Columns.FromTag(LocalKeyColumnTag).ColumnName();
			page.SelectedForeignTableName = ForeignTableName;
			// Foreign column names are only prefilled when the stored table name still resolves to
			// a data source in the document.
			if (!String.IsNullOrEmpty(ForeignTableName)) {
				IDataSource fTable = Document.FindNamedObject(ForeignTableName).ToDataSource();
				if (fTable != null) {
					page.SelectedForeignKeyColumnName = fTable.Columns.FromTag(ForeignKeyColumnTag).ColumnName();
					page.SelectedForeignValueColumnName = fTable.Columns.FromTag(ForeignValueColumnTag).ColumnName();
				}
			}

			page.SelectedAggregationMode = AggregationMode;
			page.SelectedMatchType = MatchType;
			

			if (args.EditCaption) {
				page.EditCaption = args.Caption;
			}


			SimpleDialog dlg = new SimpleDialog(page);
			dlg.ConstantHeader = true;
			dlg.FormBorderStyle = FormBorderStyle.Sizable;
			dlg.Title = CalculatedData_Resources.Eigenschaften;
			dlg.Caption = CalculatedData_Resources.Referenzspalte;
			dlg.Description = CalculatedData_Resources.ReferenceColumnEditorDescription;
			dlg.CaptionXamlImageDefinition = CalculatedData_Resources.NachschlagespalteXaml;
			dlg.ShowCaptionBar = true;
			dlg.SetHelpProvider("Nachschlagespalte");
			DialogResult r = (DialogResult)dlg.ShowDialog(wndParent.ToWin32());
			if (r != DialogResult.OK) {
				return (DlgResult)r;
			}

			// The page hands back names or captions; they are stored as tags, the form that
			// GetExpression, ReadXml and WriteXml work with.
			LocalKeyColumnTag = args.DataSource.Columns.FromNameOrCaption(page.SelectedSourceKeyColumnName).ToTag();
			ForeignTableName = page.SelectedForeignTableName;

			IDataSource fTable2 = page.SelectedForeignTable.ToDataSource();
			ForeignKeyColumnTag = fTable2.Columns.FromNameOrCaption(page.SelectedForeignKeyColumnName).ToTag();

			Column fValueColumn = fTable2.Columns.FromNameOrCaption(page.SelectedForeignValueColumnName);
			ForeignValueColumnTag = fValueColumn.ToTag();

			ExpressionColumn ec = args.ExpressionColumn as ExpressionColumn;
			if (fValueColumn != null) {
				// A converter of the same type as the value column's is kept; otherwise, or when
				// either is missing, the value column's converter replaces it.
				if (args.TypeConverter == null || fValueColumn.TypeConverter == null ||
					args.TypeConverter.GetType() != fValueColumn.TypeConverter.GetType()) {
					args.TypeConverter = fValueColumn.TypeConverter;
				}
				args.TypeEditor = fValueColumn.TypeEditor;
			}


			AggregationMode = page.SelectedAggregationMode;
			MatchType = page.SelectedMatchType;
			if (args.EditCaption) {
				// An untouched caption is replaced by table and column caption, so "Customers" and
				// "City" give "Customers.City". A caption the user typed is kept, and so is any
				// caption of an expression column with settings.
				if (fValueColumn != null && (ec == null || !ec.IsExpressionColumnWithSettings) && args.Caption == page.EditCaption) {
					args.Caption = String.Format("{0}.{1}", ((ILTComponent)fTable2).Caption, ((BriveVik.Common.ComponentModel.LTComponent)fValueColumn).Caption);
				} else {
					args.Caption = page.EditCaption;
				}
			}
			
			// Without a value column the value type falls back to object, and the aggregation
			// mode's result type for object then picks the function.
			args.Expression = GetExpression(page.SelectedForeignTable, fValueColumn != null ? fValueColumn.DataType : typeof(object));
			return DlgResult.OK;
		}

		/// <summary>
		/// Builds a call such as LookupString([CustomerId], [Customers], "Id", "City", "First",
		/// "ExactMatch"). The local key and foreign table appear as bracketed captions, the foreign
		/// column tags without brackets, and both enum settings by name.
		/// </summary>
		internal string GetExpression(ILTComponent foreignTable, Type foreignValueType) {
			Tag foreignTag = EMFilterRow.GetTagForLTComponent(Document, foreignTable);
			string fKey = ForeignKeyColumnTag;
			if (!String.IsNullOrEmpty(fKey)) {
				// Trim removes brackets only at either end, so "[Id]" becomes "Id" while inner
				// brackets stay.
				fKey = fKey.Trim(new char[] { ']', '[' });
			}
			string fValue = ForeignValueColumnTag;
			if (!String.IsNullOrEmpty(fValue)) {
				fValue = fValue.Trim(new char[] { '[', ']' });
			}

			Type resultType = GetResultType(AggregationMode, foreignValueType);

			string functionName = "Lookup";
			// Any primitive result type, including int or bool, selects LookupDouble and string
			// selects LookupString; any other type, such as DateTime or object, keeps Lookup.
			if (resultType.IsPrimitive) {
				functionName = "LookupDouble";
			} else if (resultType == typeof(string)) {
				functionName = "LookupString";
			}

			string result = String.Format("{0}([{1}], [{2}], \"{3}\", \"{4}\", \"{5}\", \"{6}\")",
				functionName,
				LocalKeyColumnTag.ToTagCaption(),
				foreignTag.Caption,
				fKey,
				fValue,
				AggregationMode,
				MatchType);
			return result;
		}

		private Type GetResultType(AggregationMode mode, Type foreignValueType) {
			IAggregationMode aggMode = AggregationModeProvider.GetAggregationModeObject(mode);
			return aggMode.ResultType(foreignValueType);
		}

		/// <summary>
		/// Each attribute falls back to the current property value when missing, so XML without a
		/// MatchType attribute keeps ExactMatch.
		/// </summary>
		public override void ReadXml(XmlReader reader) {
			LTXmlReaderHelper galtatix = new LTXmlReaderHelper(reader);
			LocalKeyColumnTag = galtatix.GetAttribute("LocalKeyColumnTag", LocalKeyColumnTag);
			ForeignTableName = galtatix.GetAttribute("ForeignTableName", ForeignTableName);
			ForeignKeyColumnTag = galtatix.GetAttribute("ForeignKeyColumnTag", ForeignKeyColumnTag);
			ForeignValueColumnTag = galtatix.GetAttribute("ForeignValueColumnTag", ForeignValueColumnTag);
			AggregationMode = (AggregationMode)galtatix.GetAttribute("AggregationMode", AggregationMode);
			MatchType = (ReferenceMatchType)galtatix.GetAttribute("MatchType", MatchType);

			galtatix.ReadElements(null);
		}

		public override void WriteXml(XmlWriter writer) {
			LTXmlWriterHelper galtatix = new LTXmlWriterHelper(writer);
			galtatix.WriteAttributeString("LocalKeyColumnTag", LocalKeyColumnTag);
			galtatix.WriteAttributeString("ForeignTableName", ForeignTableName);
			galtatix.WriteAttributeString("ForeignKeyColumnTag", ForeignKeyColumnTag);
			galtatix.WriteAttributeString("ForeignValueColumnTag", ForeignValueColumnTag);
			galtatix.WriteAttributeString("AggregationMode", AggregationMode);
			galtatix.WriteAttributeString("MatchType", MatchType);
		}
		#endregion

	}
}
