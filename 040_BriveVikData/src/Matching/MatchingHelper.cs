using System;
using System.Collections.Generic;
using SysGeom = System.Drawing;
using System.ComponentModel;
using BriveVik.Data.List;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Map.Data;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Imaging;
using BriveVik.Common.Collections;
using BriveVik.Data.Matching.DataAccessor;
using BriveVik.Data.Zuordnung;
using BriveVik.Data.DataAccessTypes;

namespace BriveVik.Data.Matching
{
	/// <summary>
	/// Diese Klasse enthält statische Hilfsmethoden für die Kopplung von Daten bzw. Tabellen. Die Methode <see cref="CalcBestColumn"/>
	/// kann verwendet werden, um herauszufinden, welche Spalte aus items
	/// der übergebenen Tabelleninstanz eine möglichst hohe Übereinstimmung für den Schlüsselwert keyValue bzw. allen key-Werten der übergebenen
	/// Tablle liefert.
	/// </summary>
	public class MatchingHelper
	{
		#region IsMatchableType

		/// <summary>
		/// True, wenn der übergebene Typ mit analogen Datentypen auskommt. Alle Zahlentypen, auch mit unterschiedlicher Bitbreite sind analog.
		/// Alle Strings und Datumstypen sind ebenfalls analog. Nicht analog sind Boolsche Typen und Aufzählungstypen.
		/// Achtung: Dieses Konzept bedeutet nicht, daß alle Formen von analogen Daten untereinander immer korrekt casten oder
		/// konvertieren kann. z.B. kann ein String je nach Syntax (deutsch, englisch) kompliziert sein, oder Zahlen sind nicht konvertierbar.
		/// </summary>
		/// <param name="t"></param>
		/// <returns>true, wenn Datentyp möglicherweise ein sinnvoller Verknüpfungsschlüssel sein kann</returns>
		public static bool IsMatchableType(Type t)
		{
			// Only enums and bool are excluded. Every other type, including object, counts as
			// matchable.
			if (t.IsEnum)
				return false;
			else if (t == typeof(bool))
				return false;
			else
				return true;
		}
		#endregion

		/// <summary>
		/// Liefert die Namen aller Spalten der übergebenen Tabelle.
		/// </summary>
		private static List<string> GetColumnList(object sourceTable)
		{
			List<string> columnList = new List<string>();
			// A table without an ITypedList yields an empty list, never null.
			ITypedList? tl = ListHelper.GetTypedList(sourceTable);
			if (tl is null)
				return columnList;
			PropertyDescriptorCollection pdc = tl.GetItemProperties(null);
			foreach (PropertyDescriptor pd in pdc)
			{
				columnList.Add(pd.Name);
			}
			return columnList;
		}

		/// <summary>
		/// Returns the best matching column. If no best column could be detected (e.g. the targetColumnName does not exist at targetTable, -1 is returned.
		/// </summary>
		/// <param name="sourceTable"></param>
		/// <param name="targetTable"></param>
		/// <param name="targetColumnName"></param>
		/// <param name="items"></param>
		/// <param name="resultImages"></param>
		/// <param name="resultImageSize"></param>
		/// <param name="matchStatistikInstance">
		/// If not null, its Json-Fields may be preset. the property ThreadedCalculation is set to false. 
		/// </param>
		/// <returns></returns>
		public static int CalcBestColumn(object sourceTable, object targetTable, string? targetColumnName, List<string> items, Dictionary<string, IImage>? resultImages, Size resultImageSize, MatchStatistik? matchStatistikInstance)
		{
			long start = Environment.TickCount;
			resultImages?.Clear();

			// A caller's instance keeps its preset fields. Its TargetKeyColumnName is only
			// overwritten when targetColumnName is not null.
			matchStatistikInstance ??= new BriveVik.Data.Matching.MatchStatistik();
			matchStatistikInstance.SourceTable = sourceTable;
			matchStatistikInstance.TargetTable = targetTable;
			matchStatistikInstance.ThreadedCalculation = false;
			if (targetColumnName != null)
				matchStatistikInstance.TargetKeyColumnName = targetColumnName;

			IDataSource? tableDataSource = targetTable.ToDataSource();
			// Also returns -1 when items is empty, because no column is then ever scored.
			if (tableDataSource == null || ! tableDataSource.Columns.Contains(matchStatistikInstance.TargetKeyColumnName))
				return -1;

			int bestColumnIndex = -1;
			float bestMatch = float.MinValue;
			bool visualModeBackup = matchStatistikInstance.VisualMode;
			// QuickTest is left set to true on the instance after return. Only VisualMode is
			// restored afterwards.
			matchStatistikInstance.QuickTest = true;
			matchStatistikInstance.VisualMode = false;
			for (int columnIndex = 0;columnIndex < items.Count;columnIndex++)
			{
				int cS1 = Environment.TickCount;
				var ptt = items[columnIndex];
				matchStatistikInstance.SourceKeyColumnName = ptt;
				matchStatistikInstance.CalcMatch();
				// The score weights matched records at 90% and matched map elements at 10%. For
				// example, 80 and 50 give 72 + 5 = 77. The strict > keeps the first column when
				// scores tie.
				float currentMatch = matchStatistikInstance.MatchedRecordsPercent * 0.9f + matchStatistikInstance.MatchedMapElementsPercent * 0.1f;
				if (currentMatch > bestMatch)
				{
					bestMatch = currentMatch;
					bestColumnIndex = columnIndex;
				}
				if (resultImages != null)
				{
					// Images are keyed by column name, so a duplicate name in items keeps only the
					// last image.
					resultImages[ptt] =
						matchStatistikInstance.GetResultImage(resultImageSize.ToGDI()).FromGDI();
				}
			}
			matchStatistikInstance.VisualMode = visualModeBackup;
			long cEnd = Environment.TickCount;
			return bestColumnIndex;
		}

		public static IImage? GetAmpelMitSpalteImage(Size preferredSize, Type? dataType, IImage? imgMatch, Color backgroundColor)
		{
			// The bitmap is always returned, blank or partly drawn if drawing throws, because all
			// exceptions are swallowed below.
			var resultBitmap = WinformsFactory.Default.CreateBitmap(preferredSize.Width, preferredSize.Height);
			IImage? imgSpalte = null;
			// A null type is drawn with the string column icon.
			if (dataType == null)
				dataType = typeof(string);
			try
			{
				Size imgSize = new Size(preferredSize.Width / 2, preferredSize.Height);
				IconProviderArgs args = new IconProviderArgs(imgSize, backgroundColor, WinformsFactory.Default);
				imgSpalte = dataType.ColumnTypeImage(args, true);

				IGraphics g = WinformsFactory.Default.CreateGraphics(resultBitmap);
				g.InterpolationMode = InterpolationMode.None;
				if (imgMatch != null)
				{
					// The match image takes 8/34 of the width. At 34 px that is 8 px, and the
					// column icon, half the width (17 px), starts right after it at x = 8.
					Size amSize = new Size((preferredSize.Width * 8) / 34, preferredSize.Height);
					g.DrawImage(imgMatch, new Rectangle(Point.Empty, amSize));
				}
				if (imgSpalte != null)
				{
					int imgMatchWidth = (preferredSize.Width * 8) / 34;
					g.DrawImage(imgSpalte, new Point(imgMatchWidth, 0));
				}

				g.Dispose();
			}
			catch
			{
			}
			return resultBitmap;
		}
	}
}
