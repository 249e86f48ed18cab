/*
 * Builds the columns and edit dialogs for an Easymap view definition on top of
 * DefaultViewEditorHost. EditExpression picks one of three routes: a new function from a supplied
 * factory, re-editing a function whose settings were serialized into the column definition's
 * extended properties, or the plain expression dialog. The first two routes may chain into the
 * plain dialog when the function asks for it. Every route edits a ColumnDefinition in place and
 * returns true only when the user confirms. The dialogs preview data through GetPreviewTable,
 * which lists the view's other defined columns and falls back to an empty, schema-only table if
 * building the live preview throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.UI;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.CalculatedData.AnzahlInExpression;
using BriveVik.Easymap.App.CalculatedData.DistanceExpression;
using BriveVik.Easymap.App.CalculatedData.GeocodeExpression;
using BriveVik.Easymap.App.CalculatedData.LiegtInExpression;
using BriveVik.Easymap.App.CalculatedData.LookupExpression;
using BriveVik.Easymap.App.CalculatedData.Score;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Easymap.App.CalculatedData.TransformExpression;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using IDefaultView = BriveVik.Data.Common.Views.IDefaultView;

namespace BriveVik.Easymap.App.DataManager
{
	public class EMViewEditorHost : DefaultViewEditorHost
	{
		internal EMViewEditorHost(IDefaultView view)
			: base(view)
		{
		}

		protected override Column CreateExpressionColumn(IDataSource ds, ColumnDefinition def)
		{
			ExpressionColumnBase ec = new ExpressionColumn();
			// A definition without caption gives the new column the fixed caption below; a
			// non-empty def.Caption is not copied onto the column here.
			if (string.IsNullOrEmpty(def.Caption))
			{
				ec.Caption = @"F 1";
			}

			// The as-cast hands null to SetDataSourceCore when ds is not a DataSourceBase; the
			// same pattern recurs in the other column factories.
			ec.SetDataSourceCore(ds as DataSourceBase);
			return ec;
		}

		protected override Column CreateAggregatedColumn(IDataSource ds, ColumnDefinition def, Column innerColumn)
		{
			// The direct cast throws InvalidCastException if an aggregated column is requested for
			// any other kind of source; the source itself builds the column for the definition's
			// group-by mode.
			AggregatedDataSource source = (AggregatedDataSource)ds;

			AggregatedColumn c = source.CreateColumn(innerColumn, def.GroupByMode);
			c.SetDataSourceCore(ds as DataSourceBase);

			return c;
		}
		protected override Column CreateColumn(IDataSource ds, ColumnDefinition def, Column innerColumn)
		{
			Column c = new Column(innerColumn);
			c.SetDataSourceCore(ds as DataSourceBase);
			return c;
		}

		/// <summary>
		/// Shows the plain expression dialog for def, with a preview and column list that leave out
		/// def's own column, and writes expression and caption back only on OK.
		/// </summary>
		private bool ShowDefaultEditExpressionDialog(IWin32Window wnd, ColumnDefinition def)
		{
			SimpleDialog dlg = new SimpleDialog();
			dlg.ShowCaptionBar=true;
			dlg.FormBorderStyle = FormBorderStyle.Sizable;
			DlgEditExpressionColumn ctrl = new DlgEditExpressionColumn();
			dlg.AddPage(ctrl);

			dlg.ConstantHeader = true;
			dlg.Title = CalculatedData_Resources.ExpressionColumnTitle;
			dlg.Caption = CalculatedData_Resources.ExpressionColumnTitle;
			dlg.Description = CalculatedData_Resources.ExpressionColumnDescription;

			// Raises the title panel's minimum height by one line of its font, e.g. a 60 px panel
			// with a 13 px font gets a minimum of 73 px.
			dlg.PanelTitle.MinimumSize = new System.Drawing.Size(
				dlg.PanelTitle.MinimumSize.Width,
				dlg.PanelTitle.Height + dlg.PanelTitle.Font.Height);
			dlg.SetHelpProvider("Ausdruckspalte");

			ctrl.UseReplaceColumnNames = false;
			ctrl.Expression = def.Expression;
			ctrl.ColumnCaption = def.Caption;

			ResultTableDataSource ds = GetPreviewTable(def);
			ctrl.PreviewDataSource = ds;
			// The column list comes from the preview's ITypedList properties, so it matches the
			// columns GetPreviewTable added.
			ctrl.AvailableColumns = ((ITypedList)ctrl.PreviewDataSource).GetItemProperties(null).Cast<PropertyDescriptor>();

			EMFilterRow context = new EMFilterRow(((EMView)View).ViewManager.Document, ds);
			ctrl.ScriptingContext = context;
			// Cleanup runs on OK, cancel and exceptions alike; ScriptingContext is detached before
			// the context is disposed.
			try
			{
				InsertExpressionColumns(ctrl.InsertFunctions, ((EMView)View).ViewManager.Document);

				if (dlg.ShowDialog(wnd) == DialogResult.OK)
				{
					def.Expression = ctrl.Expression;
					// An empty caption from the dialog becomes null, so def.Caption ends up either
					// null or non-empty.
					if (string.IsNullOrEmpty(ctrl.ColumnCaption))
					{
						ctrl.ColumnCaption = null;
					}

					def.Caption = ctrl.ColumnCaption;

					return true;
				}

				return false;
			}
			finally
			{
				ctrl.ScriptingContext = null;
				context.DisposeIfDisposable();
				ctrl.Dispose();
				dlg.Dispose();
			}
		}

		/// <summary>
		/// When set, this source replaces the generated preview table for expression-function
		/// editors; the plain dialog always builds its own.
		/// </summary>
		public IDataSource UsePreviewDataSource
		{
			get;
			set;
		}

		private ExpressionFunctionArgs CreateExpressionFunctionArgs(ColumnDefinition def)
		{
			ExpressionFunctionArgs args = new ExpressionFunctionArgs();
			IDataSource ds = UsePreviewDataSource ?? GetPreviewTable(def);

			args.EditCaption = true;

			args.DataSource = ds;
			args.AvailableColumns = ((ITypedList)args.DataSource).GetItemProperties(null).Cast<PropertyDescriptor>();

			args.TypeConverter = def.TypeConverter;
			args.TypeEditor = def.TypeEditor;

			return args;
		}

		private bool CreateNewExpressionFunction(IWin32Window wnd, ColumnDefinition def, IExpressionFunction factory)
		{
			ExpressionFunctionArgs args = CreateExpressionFunctionArgs(def);
			// Factories flagged UseDefaultCaption keep the definition's current caption; others
			// propose their own.
			args.Caption = factory.UseDefaultCaption ? def.Caption : factory.Caption;

			return EditExpressionFunction(wnd, def, factory, args);
		}

		/// <summary>
		/// Writes back only on DlgResult.Ok: expression, converter, editor and caption always, and,
		/// when the factory serializes its settings, also the factory's XML plus its name and
		/// caption, so GetExpressionFunctionFromExtendedProperties can rebuild it later.
		/// </summary>
		private bool EditExpressionFunction(IWin32Window wnd, ColumnDefinition def, IExpressionFunction factory, ExpressionFunctionArgs args)
		{
			if (factory.EditStatement(wnd.ToIWindow(), args) == DlgResult.Ok)
			{
				def.Expression = args.Expression;
				def.TypeConverter = args.TypeConverter;
				def.TypeEditor = args.TypeEditor;

				if (factory.SerializeSettings)
				{
					SetExpressionFunctionFromExtendedProperties(def.ExtendedProperties, factory);

					def.ExpressionName = factory.ExpressionName;
					def.ExpressionCaption = factory.Caption;
				}

				def.Caption = args.Caption;

				return true;
			} // if

			return false;
		}

		/// <summary>
		/// Stores ef as XML under the settings key; a null ef stores null there and leaves the name
		/// and caption entries as they were.
		/// </summary>
		public static void SetExpressionFunctionFromExtendedProperties(PropertyBag extendedProperties, IExpressionFunction ef)
		{
			string s = ef == null ? null : LTXmlWriterHelper.SerializeSerializableObject(ef, ColumnDefinition.PropExpressionSettings, null);

			extendedProperties[ColumnDefinition.PropExpressionSettings] = s;

			if (ef != null)
			{
				extendedProperties[ColumnDefinition.PropExpressionName] = ef.ExpressionName;
				extendedProperties[ColumnDefinition.PropExpressionCaption] = ef.Caption;
			}
		}

		public static IExpressionFunction GetExpressionFunctionFromExtendedProperties(PropertyBag extendedProperties, EMDocument doc)
		{
			string s = extendedProperties[ColumnDefinition.PropExpressionSettings];
			if (s == null)
			{
				return null;
			}
			// Rewrites the geocode settings type name from the Providers namespace and assembly to
			// the Services ones, so XML naming the former resolves to the latter when
			// deserialized.
			s = s.Replace("BriveVik.Maps.Providers.Geocoding.AdressGeocoding.AdressGeocodeSettings, BriveVik.Maps.Providers",
						  "BriveVik.Maps.Services.Geocoding.AdressGeocoding.AdressGeocodeSettings, BriveVik.Maps.Services");
			IExpressionFunction ef = (IExpressionFunction)LTXmlReaderHelper.DeserializeSerializableObject(s, null);
			if (ef == null)
			{
				return null;
			}
			if (ef is IEMDocumentProperty)
			{
				((IEMDocumentProperty)ef).Document = doc;
			}

			return ef;
		}

		/// <summary>
		/// Re-edits a function rebuilt from def's stored settings; with none stored it returns
		/// false without showing anything. If the function is confirmed and asks for the default
		/// dialog, that dialog's OK or cancel becomes the result.
		/// </summary>
		private bool EditExpressionFunction(IWin32Window wnd, ColumnDefinition def)
		{
			IExpressionFunction ef = GetExpressionFunctionFromExtendedProperties(def.ExtendedProperties, ((EMView)View).ViewManager.Document);
			if (ef == null)
			{
				return false;
			}

			ExpressionFunctionArgs args = CreateExpressionFunctionArgs(def);
			args.Caption = def.Caption;

			bool res = EditExpressionFunction(wnd, def, ef, args);
			if (res && ef.ShowDefaultDialog)
			{
				return ShowDefaultEditExpressionDialog(wnd, def);
			}
			return res;
		}

		public override bool EditExpression(IWindow wnd, ColumnDefinition def, IExpressionFunction factory = null)
		{
			IWin32Window wnd32 = (IWin32Window)wnd.ToWin32();

			// A supplied factory always starts a new function, even if def already holds settings;
			// only without one does IsExpressionColumnWithSettings choose re-editing over the
			// plain dialog.
			if (factory != null)
			{
				bool res = CreateNewExpressionFunction(wnd32, def, factory);
				if (res && factory.ShowDefaultDialog)
				{
					// The show-default flag is recorded before the second dialog opens, so it
					// stays set even if that dialog is cancelled.
					def.ExtendedProperties[ColumnDefinition.PropExpressionShowDefault] = @"True";
					return ShowDefaultEditExpressionDialog(wnd32, def);
				}
				return res;
			}
			else if (def.IsExpressionColumnWithSettings)
			{
				return EditExpressionFunction(wnd32, def);
			}
			else
			{
				return ShowDefaultEditExpressionDialog(wnd32, def);
			}
		} // void EditExpression

		/// <summary>
		/// Each read builds a new list of fresh function instances bound to the current document,
		/// including the extended entries.
		/// </summary>
		public override IEnumerable<IExpressionFunction> ExpressionFactories
		{
			get
			{
				List<IExpressionFunction> list = new List<IExpressionFunction>();

				InsertExpressionColumns(list, ((EMView)View).ViewManager.Document, true);

				return list;
			} // get
		} // ExpressionFactories

		/// <summary>
		/// Adds functions in a fixed order: seven always, and with insertExt the default expression
		/// first and the lookup after distance, nine in all. The plain dialog's insert list is
		/// filled without insertExt.
		/// </summary>
		internal static void InsertExpressionColumns(List<IExpressionFunction> list, EMDocument document, bool insertExt = false)
		{
			if (insertExt)
			{
				list.Add(new DefaultExpression(document));
			}

			list.Add(new SubstringExpression(document));
			list.Add(new TransformExpression(document));
			list.Add(new DistanceExpression(document));

			if (insertExt)
			{
				list.Add(new LookupExpression(document));
			}

			list.Add(new LiegtInExpression(document));
			list.Add(new AnzahlInExpression(document));

			list.Add(new ScoreExpression(document));
			list.Add(new GeocodeExpression(document));
		}

		/// <summary>
		/// Preview source that answers service requests for the EMDocument by following its inner
		/// source; any other service type, a missing inner source or a failing lookup yields null.
		/// </summary>
		protected class ResultTableDataSource : BriveVik.Data.Common.DataSource, IServiceProvider
		{
			public ResultTableDataSource(object innerDataSource)
				: base(innerDataSource, false)
			{
			}

			#region IServiceProvider Members

			public object GetService(Type serviceType)
			{
				if (serviceType == typeof(EMDocument) && InnerDataSource != null)
				{
					try
					{
						IDataSource innerDataSource = InnerDataSource.ToDataSource();
						if (innerDataSource != null)
						{
							return innerDataSource.EMDocument(true);
						}
					}
					catch
					{
					}
				}

				return null;
			}

			#endregion
		} // class ResultTableDataSource

		/// <summary>
		/// Wrapper for preview columns, marked as having identity and settings once defaults are
		/// initialized.
		/// </summary>
		protected class ResultTableDataSourceColumn : Column
		{
			public ResultTableDataSourceColumn(Column innerColumn)
				: base(innerColumn)
			{
			}
			public ResultTableDataSourceColumn(DataColumn innerDataColumn)
				: base(innerDataColumn)
			{
			}

			protected override void InitDefaults()
			{
				base.InitDefaults();

				HasIdentity = true;
				HasSettings = true;
			}
		} // class ResultTableDataSourceColumn

		/// <summary>
		/// Builds the preview over the view itself, with one visible copy of each defined column
		/// except excludeDef and those without a NewColumn. If anything throws, the error is traced
		/// and the fallback below is used.
		/// </summary>
		protected ResultTableDataSource GetPreviewTable(ColumnDefinition excludeDef)
		{
			try
			{
				UpdateAll();

				ResultTableDataSource dt = new ResultTableDataSource(View);
				foreach (ColumnDefinition defExist in ColumnDefinitions)
				{
					if (excludeDef != defExist && defExist.NewColumn != null)
					{
						Column c = new ResultTableDataSourceColumn(defExist.NewColumn);
						c.Hidden = false;
						c.Visible = true;

						dt.Columns.Add(c);
					}
				} // foreach

				return dt;
			}
			catch (System.Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}

			// Fallback: a DataTable with the same names, types and captions but no rows, wrapped
			// the same way.
			DataTable table = new DataTable(View.Caption);
			foreach (ColumnDefinition defExist in ColumnDefinitions)
			{
				if (excludeDef != defExist && defExist.NewColumn != null)
				{
					DataColumn seriesX = table.Columns.Add(defExist.NewColumn.Name, defExist.DataType);
					seriesX.Caption = defExist.NewColumn.Caption;
				}
			} // foreach

			ResultTableDataSource dt2 = new ResultTableDataSource(table.DefaultView);
			foreach (DataColumn c in table.Columns)
			{
				Column col = new ResultTableDataSourceColumn(c);
				col.Hidden = false;
				col.Visible = true;

				dt2.Columns.Add(col);
			} // foreach

			return dt2;
		}

		private string GenerateDefaultColumnCaption(ColumnDefinition def)
		{
			if (!string.IsNullOrEmpty(def.Caption))
			{
				return def.Caption;
			}
			else if (!string.IsNullOrEmpty(def.InnerMostColumnCaption))
			{
				return def.InnerMostColumnCaption;
			}
			else
			{
				return null;
			}
		}

		public override IRelationEditor CreateRelationEditor()
		{
			return new PageEditRelation() { Host = this };
		}
		public override IRelationEditor CreateSpatialRelationEditor()
		{
			return new PageEditSpatialRelation() { Host = this };
		}

	}
}
