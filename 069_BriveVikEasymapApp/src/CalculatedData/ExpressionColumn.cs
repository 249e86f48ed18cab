using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Linq;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.CalculatedData
{
	/// <summary>
	/// Calculated column whose value is a scripting expression evaluated for each row (in the
	/// table's filter row, so the expression can use the table's columns and functions). An
	/// optional expression function (lookup, geocoding, substring, ...) builds the expression and
	/// provides its editor; it is saved with the column.
	/// </summary>
	public class ExpressionColumn : ExpressionColumnBase, ICalculatedColumnEditor, IExpressionColumnInternalExpression
	{
		private Delegate m_Compiled;
		private Type m_CompiledContextType;
		private string m_CompiledFor;

		public ExpressionColumn()
			: base()
		{
		}

		public ExpressionColumn(DataSourceBase dataSource)
			: base(dataSource)
		{
		}

		/// <summary>
		/// The function that made the expression; null for a plain formula.
		/// </summary>
		public IExpressionFunction ExpressionFunction { get; set; }

		/// <summary>
		/// Name of the expression function (e.g. "LookupExpression"); null for a plain formula.
		/// </summary>
		public string ExpressionName
		{
			get { return ExpressionFunction?.ExpressionName; }
		}

		/// <summary>
		/// The expression in its stored form, where columns are named by name instead of by the
		/// caption shown to the user; converted with the rules of the table's filter row.
		/// </summary>
		public string InternalExpression
		{
			get
			{
				if (DataSource == null || string.IsNullOrEmpty(Expression))
					return Expression;
				FilterRow row = DataSource.CreateFilterRow();
				try
				{
					return row.PatchExpressionForInternalRespresentation(Expression);
				}
				finally
				{
					((IDisposable)row).Dispose();
				}
			}
			set
			{
				if (DataSource == null || string.IsNullOrEmpty(value))
				{
					Expression = value;
					return;
				}
				FilterRow row = DataSource.CreateFilterRow();
				try
				{
					Expression = row.PatchExpressionForExternalRepresentation(value);
				}
				finally
				{
					((IDisposable)row).Dispose();
				}
			}
		}

		/// <summary>
		/// True when the column's expression comes from a function whose settings are saved with
		/// the column; a new column, whose expression is not yet made, has none.
		/// </summary>
		public bool IsExpressionColumnWithSettings
		{
			get { return ExpressionFunction != null && ExpressionFunction.SerializeSettings && !string.IsNullOrEmpty(Expression); }
		}

		protected override void OnExpressionChanged()
		{
			m_Compiled = null;
			m_CompiledFor = null;
			base.OnExpressionChanged();
		}

		/// <summary>
		/// Compiles the expression against a row of the column's table and throws the compile
		/// error, if any.
		/// </summary>
		public override void VerifyExpression()
		{
			if (DataSource == null)
				throw new InvalidOperationException("ExpressionColumn without data source");
			FilterRow row = DataSource.CreateFilterRow();
			try
			{
				GetCompiled(row);
			}
			finally
			{
				((IDisposable)row).Dispose();
			}
		}

		/// <summary>
		/// The compiled expression for rows of the given context type; compiled again when the
		/// expression or the context type changes. Throws the parse error.
		/// </summary>
		private Delegate GetCompiled(FilterRow row)
		{
			string expression = Expression;
			if (string.IsNullOrEmpty(expression))
				return null;
			if (m_Compiled == null || m_CompiledFor != expression || m_CompiledContextType != row.GetType())
			{
				m_Compiled = null;
				string internalExpression = row.PatchExpressionForInternalRespresentation(expression).TrimStart('=');
				LambdaExpression lambda = FilterDynamicExpression.ParseLambda(row, typeof(object), internalExpression, false);
				m_Compiled = lambda.Compile();
				m_CompiledFor = expression;
				m_CompiledContextType = row.GetType();
			}
			return m_Compiled;
		}

		internal object Evaluate(FilterRow row, out string error)
		{
			error = null;
			object value;
			try
			{
				Delegate compiled = GetCompiled(row);
				if (compiled == null)
					return DefaultValue ?? DBNull.Value;
				row.CurrentException = null;
				if (row is EMFilterRow emRow)
					emRow.CurrentColumn = this;
				value = compiled.DynamicInvoke(row);
			}
			catch (TargetInvocationException e)
			{
				error = (e.InnerException ?? e).Message;
				return DBNull.Value;
			}
			catch (Exception e)
			{
				error = e.Message;
				return DBNull.Value;
			}
			if (row.CurrentException != null)
			{
				error = row.CurrentException.Message;
				return DBNull.Value;
			}
			if (value == null || value is DBNull)
				return DBNull.Value;
			Type dataType = DataType;
			if (dataType != null && dataType != typeof(object) && !dataType.IsInstanceOfType(value) && value is IConvertible)
			{
				try
				{
					Type target = Nullable.GetUnderlyingType(dataType) ?? dataType;
					value = Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (Exception e)
				{
					error = e.Message;
					return DBNull.Value;
				}
			}
			return value;
		}

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new ExpressionColumnPropertyDescriptor(this, DataSource.RowType);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			string expression = helper.GetAttribute("Expression", null);
			helper.AddCustomHandler("ExpressionFunction", r =>
			{
				LTXmlReaderHelper fh = new LTXmlReaderHelper(r);
				Type t = fh.GetTypeAttribute("Type", null);
				IExpressionFunction f = null;
				if (t != null)
				{
					EMDocument doc = DataSource?.EMDocument(false);
					f = (t.GetConstructor(new[] { typeof(EMDocument) }) != null
						? Activator.CreateInstance(t, doc)
						: Activator.CreateInstance(t)) as IExpressionFunction;
				}
				if (f != null)
				{
					f.ReadXml(r);
					ExpressionFunction = f;
				}
				else
				{
					r.Skip();
				}
			});
			helper.ReadElements(base.ReadXml);
			if (expression != null)
				Expression = expression;
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("Expression", Expression);
			helper.WriteBaseClass(base.WriteXml);
			if (ExpressionFunction != null && ExpressionFunction.SerializeSettings)
			{
				writer.WriteStartElement("ExpressionFunction");
				helper.WriteAttributeString("Type", ExpressionFunction.GetType());
				ExpressionFunction.WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		#region ICalculatedColumnEditor

		public bool CanGetCalculatedColumnEditor()
		{
			return true;
		}

		public object GetCalculatedColumnEditor()
		{
			return new ExpressionColumnEditor(this);
		}

		#endregion

		/// <summary>
		/// Evaluates the column's expression for each row, with one filter row per descriptor.
		/// </summary>
		protected class ExpressionColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
		{
			private FilterRow m_Row;

			public ExpressionColumnPropertyDescriptor(ExpressionColumn column, Type rowType)
				: base(column, rowType)
			{
			}

			public override void Reset()
			{
				base.Reset();
				if (m_Row != null)
					((IDisposable)m_Row).Dispose();
				m_Row = null;
			}

			protected override object GetCalculatedValue(object row)
			{
				ExpressionColumn column = (ExpressionColumn)Column;
				if (column.DataSource == null)
					return DBNull.Value;
				if (m_Row == null)
					m_Row = column.DataSource.CreateFilterRow();
				m_Row.Row = row;
				string error;
				object value = column.Evaluate(m_Row, out error);
				SetCurrentError(error);
				return value;
			}

			protected override void SetCalculatedValue(object row, object value)
			{
				// The value is calculated; it cannot be set.
			}
		}

		/// <summary>
		/// Edits the column through its expression function's dialog (or, for a plain formula,
		/// nothing beyond the caption kept by the function); one undo step holds the change.
		/// </summary>
		private class ExpressionColumnEditor : EMCalculatedColumnEditor
		{
			public ExpressionColumnEditor(ExpressionColumn column)
				: base(column)
			{
			}

			public override bool Edit(IWin32Window wnd)
			{
				ExpressionColumn column = (ExpressionColumn)this.Column;
				IExpressionFunction function = column.ExpressionFunction;
				if (function == null || !function.ShowEditor)
					return true;

				ExpressionFunctionArgs args = new ExpressionFunctionArgs();
				args.DataSource = column.DataSource;
				args.EditedColumn = column.PropertyDescriptor;
				// A new column has no caption yet: as in the view editor (EMViewEditorHost), a function
				// without a default caption starts from its own, which its dialog may replace.
				args.Caption = column.Caption == null && !function.UseDefaultCaption ? function.Caption : column.Caption;
				args.EditCaption = true;
				args.Expression = column.Expression;
				args.TypeConverter = column.TypeConverter;
				args.TypeEditor = column.TypeEditor;
				args.ExpressionColumn = column;

				EMDocument doc = column.DataSource?.EMDocument(false);
				var undo = doc?.UndoManager;
				undo?.BeginContainer(string.Format(CalculatedData_Resources.Bearbeiten, column.Caption), null);
				try
				{
					undo?.AddUndo("", new UndoCalculatedColumnEdit(column));
					if (function.EditStatement(wnd.ToIWindow(), args) != DlgResult.OK)
					{
						undo?.CancelCurrentContainer();
						return false;
					}
					if (!string.IsNullOrEmpty(args.Caption))
						column.Caption = args.Caption;
					if (args.TypeConverter != null)
						column.TypeConverter = args.TypeConverter;
					if (args.TypeEditor != null)
						column.TypeEditor = args.TypeEditor;
					column.Expression = args.Expression;
				}
				finally
				{
					undo?.EndContainer();
				}
				Invalidate();
				return true;
			}
		}
	}
}
