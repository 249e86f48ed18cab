/*
 * Supplies a property descriptor for calculated columns that computes nothing: reading any row
 * yields null and writing a value discards it. A column that uses it can still be created, listed
 * and persisted, but it never produces data of its own.
 */
using System;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Substring;
using BriveVik.Common;
using BriveVik.Projection;
using BriveVik.Data.Common.Columns;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using static BriveVik.Data.Common.Columns.CalculatedColumn;
using System.CodeDom;
using System.IO.Compression;
using Microsoft.SqlServer.Server;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.CalculatedData.TransformExpression;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.CalculatedData.LookupExpression;
using BriveVik.Easymap.App.CalculatedData.LiegtInExpression;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.App.CalculatedData.AnzahlInExpression;

namespace BriveVik.Easymap.App.CalculatedData.LegacyColumns
{
	internal class DummyCalculatedColumnDescriptor : CalculatedColumnPropertyDescriptor
	{
		public DummyCalculatedColumnDescriptor(CalculatedColumn column, Type componentType) 
			: base(column, componentType)
		{

		}

		/// <summary>
		/// The row is ignored, so every cell of a column using this descriptor reads as null.
		/// </summary>
		protected override object GetCalculatedValue(object row)
		{
			return null;
		}

		/// <summary>
		/// Empty on purpose: assigned values are dropped and no row state changes.
		/// </summary>
		protected override void SetCalculatedValue(object row, object value)
		{
		}
	}
}
