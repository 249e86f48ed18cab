/*
 * Replaces outdated calculated columns in a data source with expression columns built by the
 * matching expression factory. ConvertLegacyColumns walks the columns and recognises five legacy
 * kinds. For each one it calls a GetConverted overload to build the replacement, then
 * ReplaceColumn swaps it in at the same position and copies over the visible settings. Document
 * must be set first, because every factory receives it and the lookup conversion finds foreign
 * tables through it. When a referenced column or table cannot be resolved, the conversion yields
 * null and the old column stays in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Substring;
using BriveVik.Common;
using BriveVik.Projection;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Data.Common.Columns;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Layers;
using static BriveVik.Data.Common.Columns.CalculatedColumn;
using System.CodeDom;
using System.IO.Compression;
using Microsoft.SqlServer.Server;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.CalculatedData.TransformExpression;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.CalculatedData.LookupExpression;
using BriveVik.Easymap.App.CalculatedData.LiegtInExpression;
using BriveVik.Easymap.App.CalculatedData.AnzahlInExpression;
using BriveVik.Easymap.App.Doc;
using System.Xml.Linq;
using BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.CalculatedData.LegacyColumns
{
	public class LegacyColumnConversion
	{		
		public EMDocument Document
		{
			get;
			set;
		}

		public void ConvertLegacyColumns(DataSourceBase ds)
		{
			// Fails before any column is touched, since every conversion depends on Document.
			if (Document == null)
			{
				throw new InvalidOperationException();
			}
			
			// Each replacement is removed and reinserted at the same index, so the count stays
			// fixed and each position is visited once. The later type checks test the old column
			// held in col, not the new one.
			for (int i = 0; i < ds.Columns.Count; ++i)
			{
				Column col = ds.Columns[i];

				var substring = col as SubstringColumnBase;
				if (substring != null)
				{
					Column colNew = GetConverted(substring, ds);
					ReplaceColumn(col, colNew, ds);
				}

				var ocr = col as Maps.Analysis.Data.CalculatedColumns.LiegtInColumnGeocoded;
				if (ocr != null)
				{
					Column colNew = GetConverted(ocr, ds);
					ReplaceColumn(col, colNew, ds);
				}

                var anzahl = col as Maps.Analysis.Data.CalculatedColumns.AnzahlElementeInColumn;
                if (anzahl != null)
                {
                    Column colNew = GetConverted(anzahl, ds);
                    ReplaceColumn(col, colNew, ds);
                }

                var former = col as FormerProjectionColumn;
				if (former != null)
				{
					Column colNew = GetConverted(former, ds);
					ReplaceColumn(col, colNew, ds);
				}

				var refCol = col as EMReferenceColumn;
				// The exact type check leaves subclasses of EMReferenceColumn unconverted.
				if (refCol != null && refCol.GetType() == typeof(EMReferenceColumn))
				{
					Column colNew = GetConverted(refCol, ds);
					ReplaceColumn(col, colNew, ds);
				}
			}
		}

		private bool ReplaceColumn(Column colAlt, Column colNew, DataSourceBase ds)
		{
			// Null means the conversion could not resolve its inputs, so the legacy column is
			// kept.
			if (colNew == null || colAlt == colNew)
			{
				return false;
			}

			// The properties are copied before the swap so the new column takes over the old name
			// and caption.
			ApplyAmbientProperties(colAlt, colNew);

			// Die Spalte muss genau an der gleichen Stelle bleiben.
			int index = ds.Columns.IndexOf(colAlt);
			// The index is captured before removal. For example, a column at index 3 of 5 is
			// removed, leaving 4, and inserting at 3 restores every other column's position.
			ds.Columns.Remove(colAlt);
			ds.Columns.InsertAt(index, colNew);
			return true;
		}

		private static void ApplyAmbientProperties(Column cAlt, Column cNeu)
		{
			cNeu.Name = cAlt.Name;
			cNeu.Caption = cAlt.Caption;
			cNeu.Visible = cAlt.Visible;
			cNeu.Hidden = cAlt.Hidden;
			cNeu.TypeConverter = cAlt.TypeConverter;
			cNeu.TypeEditor = cAlt.TypeEditor;
			// Extended properties are appended to any the factory already set, not substituted for
			// them.
			cNeu.ExtendedProperties.AddRange(cAlt.ExtendedProperties);
		}

		private Column GetConverted(SubstringColumnBase sc, DataSourceBase ds)
		{
			SubstringExpressionColumnFactory factory = new SubstringExpressionColumnFactory();
			factory.Document = Document;
#pragma warning disable CS0618, CS0612 // Type or member is obsolete
			// Only the first column the factory creates is used.
			ExpressionColumn result = factory.Create(ds).FirstOrDefault() as ExpressionColumn;
			SubstringExpressionMode mode = sc.SubstringType.FromSubstringType();
			// The base column is looked up by name. If it is missing, the new factory column is
			// discarded and null is returned.
			Column baseColumn = ds.Columns[sc.BaseColumn];
			if (baseColumn == null)
			{
				return null;
			}
			// The expression is built from the mapped mode, the base column's descriptor, and the
			// legacy start and length.
			result.Expression = SubstringExpression.SubstringExpression.GetExpression(mode, baseColumn.PropertyDescriptor, sc.Start, sc.Length);
#pragma warning restore CS0618, CS0612 // Type or member is obsolete
			return result;
		}

		private Column GetConverted(FormerProjectionColumn pc, DataSourceBase ds)
		{
			TransformExpressionColumnFactory factory = new TransformExpressionColumnFactory();
			factory.Document = Document;
			ExpressionColumn result = factory.Create(ds).FirstOrDefault() as ExpressionColumn;
			TransformExpression.TransformExpression function = result.ExpressionFunction as TransformExpression.TransformExpression;
			// Settings are created when the factory left none, so the assignments below always
			// have a target.
			if (function.Settings == null)
			{
				function.Settings = new TransformExpressionSettings();
			}
			TransformExpressionSettings tes = function.Settings;
#pragma warning disable CS0618, CS0612 // Type or member is obsolete
			tes.SourceProjection = pc.ProjSrc;
			tes.TargetProjection = pc.ProjDst;
			// Any ProjDim other than X maps to the Y target.
			tes.Target = (pc.ProjDim == ProjDim.X) ? ProjectionColumnTarget.X : ProjectionColumnTarget.Y;
			Column xColumn = ds.Columns[pc.XColumn];
			Column yColumn = ds.Columns[pc.YColumn];
			if (xColumn == null || yColumn == null)
			{
				return null;
			}
			// The new settings refer to columns by tag rather than by the legacy names.
			tes.XColumnTag = xColumn.ToTag();
			tes.YColumnTag = yColumn.ToTag();
#pragma warning restore CS0618, CS0612 // Type or member is obsolete
			result.Expression = TransformExpression.TransformExpression.GetExpression(tes);
			return result;
		}

		private Column GetConverted (EMReferenceColumn refCol, DataSourceBase ds)
		{
			LookupExpressionColumnFactory factory = new LookupExpressionColumnFactory();
			factory.Document = Document;
#pragma warning disable CS0618, CS0612 // Type or member is obsolete
			ExpressionColumn result = factory.Create(ds).FirstOrDefault() as ExpressionColumn;
			LookupExpression.LookupExpression function = result.ExpressionFunction as LookupExpression.LookupExpression;

			// The conversion aborts with null at the first unresolved piece: the local key, the
			// foreign table (found by name among Document.DataManager components), the foreign
			// key, or the foreign value column.
			Column localKeyCol = ds.Columns[refCol.LocalKeyColumnName];
			if (localKeyCol == null)
			{
				return null;
			}
			function.LocalKeyColumnTag = localKeyCol.ToTag();
			function.ForeignTableName = refCol.ForeignTableName;
			IDataSource foreignDS = LTComponentHelper.FindComponentByName(Document.DataManager, refCol.ForeignTableName).ToDataSource();
			if (foreignDS == null)
			{
				return null;
			}
			Column foreignKeyCol = foreignDS.Columns[refCol.ForeignKeyColumnName];
			if (foreignKeyCol == null)
			{
				return null;
			}
			function.ForeignKeyColumnTag = foreignKeyCol.ToTag();
			Column foreignCol = foreignDS.Columns[refCol.ForeignValueColumnName];
			if (foreignCol == null)
			{
				return null;
			}
			function.ForeignValueColumnTag = foreignCol.ToTag();
			function.AggregationMode = refCol.AggregationMode;
			function.MatchType = refCol.MatchType;
			// The expression is typed by the foreign value column's data type.
			result.Expression = function.GetExpression(foreignDS, foreignCol.DataType);
#pragma warning restore CS0618, CS0612 // Type or member is obsolete
			return result;
		}

		private Column GetConverted(Maps.Analysis.Data.CalculatedColumns.LiegtInColumnGeocoded lc, DataSourceBase ds)
		{
            LiegtInExpressionColumnFactory factory = new LiegtInExpressionColumnFactory();
			factory.Document = Document;
#pragma warning disable CS0618, CS0612 // Type or member is obsolete
			ExpressionColumn result = factory.Create(ds).FirstOrDefault() as ExpressionColumn;
			LiegtInExpression.LiegtInExpression function = result.ExpressionFunction as LiegtInExpression.LiegtInExpression;
			if (function.Settings == null)
			{
				function.Settings = new LiegtInSettings();
			}

            LiegtInSettings li = function.Settings;
            li.Document = Document;
            li.TargetLayer = lc.Layer;
            // The legacy geocoder's configuration is transferred into the settings before the
            // expression is generated from them.
            LiegtInExpression.LiegtInExpression.FillSettingsFromGeocoder(li, lc.Geocoder, ds);
			result.Expression = LiegtInExpression.LiegtInExpression.GetExpression(li, ds);
#pragma warning restore CS0618, CS0612 // Type or member is obsolete  
			return result;
		}

		private Column GetConverted(Maps.Analysis.Data.CalculatedColumns.AnzahlElementeInColumn lc, DataSourceBase ds)
		{
			AnzahlInExpressionColumnFactory factory = new AnzahlInExpressionColumnFactory();
			factory.Document = Document;
#pragma warning disable CS0618, CS0612 // Type or member is obsolete
			ExpressionColumn result = factory.Create(ds).FirstOrDefault() as ExpressionColumn;
			AnzahlInExpression.AnzahlInExpression function = result.ExpressionFunction as AnzahlInExpression.AnzahlInExpression;
			if (function.Settings == null)
			{
				function.Settings = new AnzahlInSettings();
			}
			
			AnzahlInSettings ai = function.Settings;
			ai.Document = Document;
			// An analysis layer that is not a SymbolAnalysisLayer becomes null here.
			ai.SymbolAnalysisLayer = lc.Analyse.AnalyseLayer as SymbolAnalysisLayer;
			ai.TargetLayer = lc.Layer;
            // Unlike the other conversions, a missing key column does not abort; KeyColumnTag
            // simply stays null.
            ai.KeyColumnTag = ds.Columns[lc.KeyColumnName]?.ToTag();
			result.Expression = AnzahlInExpression.AnzahlInExpression.GetExpression(ai);
#pragma warning restore CS0618, CS0612 // Type or member is obsolete
			return result;
		}

	}
}
