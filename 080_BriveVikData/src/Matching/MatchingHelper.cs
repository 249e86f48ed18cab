/*
 * Picks, from a list of candidate source columns, the one whose values best match a target table,
 * and guesses which columns of a table hold latitudes and longitudes. The CalcBestColumn overloads
 * all lead into one method that runs a MatchStatistik calculation for each candidate column and
 * keeps the best. The lat/lon search samples up to about 100 rows per column and counts values
 * inside the vertical (latitude) and horizontal (longitude) range of an area. For the DataTable
 * variant, CheckLatLon scores each column and GetPredefLatLonCols keeps the highest scores.
 * GetAmpelMitSpalteImage draws the column images for the match lists.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.List;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Matching
{
	public class MatchingHelper
	{
		/// <summary>
		/// Entscheidet darüber, ob ein Type gematcht werden kann.
		/// 
		/// Im Moment sind ausgenommen: 
		/// Bool und Enums.
		/// </summary>
		public static Boolean IsMatchableType(Type t)
		{
			if (t.IsEnum)
				return false;
			if (t == typeof(Boolean))
				return false;
			return true;
		}

		/// <summary>
		/// Returns the property names of the typed list behind sourceTable; if ListHelper finds no
		/// typed list, the result is an empty list, so CalcBestColumn tests no column and returns
		/// -1.
		/// </summary>
		private static List<String> GetColumnList(Object sourceTable)
		{
			List<String> items = new List<string>();
			ITypedList tl = ListHelper.GetTypedList(sourceTable);
			if (tl == null)
				return items;

			foreach (PropertyDescriptor pd in tl.GetItemProperties(null))
				items.Add(pd.Name);
			return items;
		}


		public static Int32 CalcBestColumn(Object sourceTable, Object targetTable, String targetColumName)
		{
			// Uses a fresh MatchStatistik and every column of sourceTable as candidates; only this
			// overload sets the target key column.
			return CalcBestColumn(sourceTable, targetTable, targetColumName, GetColumnList(sourceTable), null, Size.Empty, new MatchStatistik());
		}

		public static Int32 CalcBestColumn(Object sourceTable, Object targetTable)
		{
			return CalcBestColumn(sourceTable, targetTable, GetColumnList(sourceTable), null, Size.Empty, new MatchStatistik());
		}

		public static Int32 CalcBestColumn(Object sourceTable, Object targetTable, List<String> items, MatchStatistik matchStatistikInstance)
		{
			return CalcBestColumn(sourceTable, targetTable, items, null, Size.Empty, matchStatistikInstance);
		}

		public static Int32 CalcBestColumn(Object sourceTable, Object targetTable, List<String> items, Dictionary<String, Image> resultImages, Size resultImageSize, MatchStatistik matchStatistikInstance)
		{
			// The null column name leaves the instance's TargetKeyColumnName unchanged.
			return CalcBestColumn(sourceTable, targetTable, null, items, resultImages, resultImageSize, matchStatistikInstance);
		}

		/// <summary>
		/// As above, with the images and size in the program's own drawing types.
		/// </summary>
		public static Int32 CalcBestColumn(Object sourceTable, Object targetTable, List<String> items, Dictionary<String, BriveVik.Drawing.IImage> resultImages, BriveVik.Drawing.Size resultImageSize, MatchStatistik matchStatistikInstance)
		{
			// A temporary GDI dictionary is made only when the caller wants images; afterwards
			// each image is converted with FromGDI, and null entries stay null.
			Dictionary<String, Image> gdiImages = resultImages == null ? null : new Dictionary<String, Image>();
			Int32 result = CalcBestColumn(sourceTable, targetTable, null, items, gdiImages, new Size(resultImageSize.Width, resultImageSize.Height), matchStatistikInstance);
			if (resultImages != null)
			{
				resultImages.Clear();
				foreach (KeyValuePair<String, Image> kv in gdiImages)
					resultImages[kv.Key] = kv.Value == null ? null : BriveVik.Drawing.Winforms.Extensions.FromGDI(kv.Value);
			}
			return result;
		}

		public static Int32 CalcBestColumn(Object sourceTable, Object targetTable, String targetColumnName, List<String> items, Dictionary<String, Image> resultImages, Size resultImageSize, MatchStatistik matchStatistikInstance)
		{
			if (resultImages != null)
			{
				resultImages.Clear();
			}
			// The instance's settings are changed during the search: SourceTable, TargetTable,
			// ThreadedCalculation and the target column stay changed afterwards, while the values
			// saved below are restored.
			if (matchStatistikInstance == null)
				matchStatistikInstance = new MatchStatistik();

			matchStatistikInstance.SourceTable = sourceTable;
			matchStatistikInstance.TargetTable = targetTable;
			matchStatistikInstance.ThreadedCalculation = false;
			if (targetColumnName != null)
				matchStatistikInstance.TargetKeyColumnName = targetColumnName;

			// Starting at 0 percent and -1 map percent means a first column with 0 percent matches
			// still wins through the tie rule, as long as its map percent is above -1. When items
			// is empty, the result is -1.
			Int32 result = -1;
			float tempMatchedRecordsPercent = 0.0f;
			Boolean tempVisualMode = matchStatistikInstance.VisualMode;
			Boolean tempQuickTest = matchStatistikInstance.QuickTest;
			Int32 tempMaximumMillis = matchStatistikInstance.MaximumMillis;
			String tempSourceKeyColumnName = matchStatistikInstance.SourceKeyColumnName;
			float tempMatchedMapElementsPercent = -1;
			matchStatistikInstance.QuickTest = true;
			matchStatistikInstance.VisualMode = false;
			// The result is an index into items, not a column ordinal of the table.
			for (int i = 0; i < items.Count; i++)
			{
				String column = items[i];
				matchStatistikInstance.SourceKeyColumnName = column;
				matchStatistikInstance.CalcMatch();
				// The percentage of matched records decides; on equal percentages, the higher
				// MatchedMapElementsPercent wins. A later column needs a strictly better value, so
				// on a full tie the earlier column is kept.
				if (matchStatistikInstance.MatchedRecordsPercent > tempMatchedRecordsPercent
						|| (matchStatistikInstance.MatchedRecordsPercent == tempMatchedRecordsPercent 
							&& matchStatistikInstance.MatchedMapElementsPercent > tempMatchedMapElementsPercent))
				{
					tempMatchedRecordsPercent = matchStatistikInstance.MatchedRecordsPercent;
					tempMatchedMapElementsPercent = matchStatistikInstance.MatchedMapElementsPercent;
					result = i;
				}
				if (resultImages != null)
				{
					// Every candidate gets an image, keyed by its column name, whether or not it
					// wins.
					resultImages[column] = matchStatistikInstance.GetResultImage(resultImageSize);
				}
			}
			matchStatistikInstance.VisualMode = tempVisualMode;
			matchStatistikInstance.QuickTest = tempQuickTest;
			// Turning QuickTest on lowered the time limit; turning it off does not raise it again.
			matchStatistikInstance.MaximumMillis = tempMaximumMillis;
			matchStatistikInstance.SourceKeyColumnName = tempSourceKeyColumnName;
			return result;
		}

		/// <summary>
		/// Überprüft das Vorkommen von Lat/Lon-Werten und setzt die im RK verwendeten Variablen.
		/// </summary>
		/// <param name="dt">Tabelle, in der latLonArea State sich befindet</param>
		/// <param name="dc">Spalte, die auf Lat/Lon-Werte überprüft werden soll</param>
		/// <remarks>
		/// Diese Routine ist für eine Tabelle ausgelegt, deren Wertebereich nicht uniform ist.
		/// </remarks>
		public static void CheckLatLon(IDataTable dt, DataColumn dc, RectangleF latLonArea, out float quoteLat, out float quoteLon)
		{
			quoteLat = 0.0f;
			quoteLon = 0.0f;

			if (latLonArea.IsEmpty)
				return;

			Int32 resultLat = 0;
			Int32 resultLon = 0;
			Int32 valueCounter = 0;
			Int32 invalidValues = 0;
			Boolean isIntValues = true;
			// Samples about 100 rows: with 250 rows, step is 2 and rows 0, 2, …, 248 are read,
			// which is 125 values.
			Int32 step = Math.Max(1, dt.RowCount / 100);

			Single valueLatMin = Single.MaxValue;
			Single valueLatMax = Single.MinValue;

			Single valueLonMin = Single.MaxValue;
			Single valueLonMax = Single.MinValue;

			for (Int32 i = 0; i < dt.RowCount; i+=step)
			{
				Object value = dt[i, dc.Ordinal];
				// Every sampled row is counted, including nulls, DBNull and strings that fail to
				// parse, so these lower both quotes.
				valueCounter++;

				// Das Objekt muss übergebbar sein.
				if (value is IConvertible && value != null && !(value is DBNull))
				{
					Single valueSingle;
					try
					{
						if (value is String)
						{
							// Unparseable strings are skipped without counting as invalid.
							if (!Single.TryParse((String)value, out valueSingle))
								continue;
						}
						else
							valueSingle = Convert.ToSingle(value);

						// Only stays true if every converted value is a whole number.
						isIntValues &= Math.Round(valueSingle) == valueSingle;

						// The horizontal span Left..Left+Width is the longitude range. A value may
						// fall into both ranges and count for latitude and longitude alike.
						if (valueSingle >= latLonArea.Left && valueSingle <= latLonArea.Left + latLonArea.Width)
						{
							resultLon++;

							valueLonMin = Math.Min(valueLonMin, valueSingle);
							valueLonMax = Math.Max(valueLonMax, valueSingle);
						}

						if (valueSingle >= latLonArea.Top && valueSingle <= latLonArea.Top + latLonArea.Height)
						{
							resultLat++;
							valueLatMin = Math.Min(valueLatMin, valueSingle);
							valueLatMax = Math.Max(valueLatMax, valueSingle);
						}
					}
					catch 
					{
						// Only conversion exceptions are counted; from the sixth one on, the
						// column scores 0 for both.
						invalidValues++;
						if (invalidValues > 5)
						{
							quoteLat = quoteLon = 0.0f;
							return;
						}
					}
				}
			}

			// Example: 100 sampled rows, 80 inside the longitude range, spread 10 in an area 20
			// wide: 0.8 × (1 + 10/20) = 1.2.
			quoteLat = (float)resultLat / (float)valueCounter;
			quoteLon = (float)resultLon / (float)valueCounter;

			// The spread of the in-range values, relative to the area size, raises the quote, so
			// columns whose values cover the area widely rank higher than clustered ones.
			float quoteMinmaxLat = (valueLatMax - valueLatMin) / latLonArea.Height;
			float quoteMinmaxLon = (valueLonMax - valueLonMin) / latLonArea.Width;
			quoteLat = quoteLat * (1.0f + quoteMinmaxLat);
			quoteLon = quoteLon * (1.0f + quoteMinmaxLon);

			// Columns holding only whole numbers get a quarter of the score, so they rank below
			// columns with fractional values.
			if (isIntValues)
			{
				quoteLat /= 4;
				quoteLon /= 4;
			}
		}

		/// <summary>
		/// Ermittelt die Lat/Lon-Spalten der angegebenen Tabelle. 
		/// </summary>
		/// <param name="dt">Tabelle, die untersucht werden soll.</param>
		/// <param name="latLonArea">latLonArea</param>
		/// <summary>
		/// Ermittelt die Lat/Lon-Spalten einer Datenquelle: je Spalte wird bis zu etwa 100 Zeilen
		/// lang gezählt, wie viele Werte im Breiten- bzw. Längenbereich von latLonArea liegen; die
		/// Spalte mit dem größten Anteil gewinnt. Ohne Treffer bleibt der Name null.
		/// </summary>
		/// <param name="numericOnly">Textspalten werden nicht untersucht.</param>
		public static void GetPredefLatLonCols(BriveVik.Data.Common.IDataSource ds, BriveVik.Drawing.RectangleF latLonArea, bool numericOnly, out string latCol, out string lonCol)
		{
			latCol = null;
			lonCol = null;
			if (ds == null || latLonArea.IsEmpty)
				return;
			System.Collections.IList rows = ds.ToIList();
			PropertyDescriptorCollection pds = ListHelper.GetListColumns(ds);
			if (rows == null || pds == null || rows.Count == 0)
				return;

			// Unlike CheckLatLon, only values that parse as numbers enter count, so nulls and text
			// do not lower the quote.
			int step = Math.Max(1, rows.Count / 100);
			float bestLat = 0, bestLon = 0;
			foreach (PropertyDescriptor pd in pds)
			{
				Type t = pd.PropertyType;
				// String columns are tested only when numericOnly is false; other types must be
				// Object or match IConvertible.
				if (t == typeof(string) ? numericOnly : !(t == typeof(Object) || LTComponentHelper.MatchType(t, typeof(IConvertible))))
					continue;

				int count = 0, inLat = 0, inLon = 0;
				for (int i = 0; i < rows.Count; i += step)
				{
					object o = pd.GetValue(rows[i]);
					double d;
					// Values are turned into text and parsed with the invariant culture, so only a
					// dot works as decimal separator; text that does not parse is skipped.
					if (o == null || o is DBNull || !Double.TryParse(Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
						continue;
					count++;
					if (d >= latLonArea.Top && d <= latLonArea.Bottom) inLat++;
					if (d >= latLonArea.Left && d <= latLonArea.Right) inLon++;
				}
				if (count == 0)
					continue;
				float quoteLat = (float)inLat / count, quoteLon = (float)inLon / count;
				// A strict comparison starting from 0: ties keep the earlier column, and a column
				// with no values in range is never chosen.
				if (quoteLat > bestLat)
				{
					bestLat = quoteLat;
					latCol = pd.Name;
				}
				if (quoteLon > bestLon)
				{
					bestLon = quoteLon;
					lonCol = pd.Name;
				}
			}
		}

		public static void GetPredefLatLonCols(IDataTable dt, RectangleF latLonArea, out DataColumn dcLat, out DataColumn dcLon)
		{
			Single currentQuoteLat = 0.0f, currentQuoteLon = 0.0f;
			dcLat = null;
			dcLon = null;
			DataColumnCollection dcoll = dt.Columns;
			foreach (DataColumn dc in dcoll)
			{
				// Columns marked with the "Hidden" extended property are skipped.
				if (dc == null || dc.ExtendedProperties.Contains("Hidden"))
					continue;
				Type dataType = dc.DataType;
				// Wenn dc.DataType object ist, könnte es sein, dass so wichtig ist,
				// dass es doch verwendet werden sollte.
				if(!(dataType == typeof(Object) || LTComponentHelper.MatchType(dataType, typeof(IConvertible))))
					continue;

				Single quoteLat, quoteLon;
				CheckLatLon(dt, dc, latLonArea, out quoteLat, out quoteLon);
				// With >= starting from 0, ties go to the later column, and a column scoring 0 is
				// still returned when nothing scores higher.
				if (quoteLat >= currentQuoteLat)
				{
					currentQuoteLat = quoteLat;
					dcLat = dc;
				}
				if (quoteLon >= currentQuoteLon)
				{
					currentQuoteLon = quoteLon;
					dcLon = dc;
				}
			}
		}
			/// <summary>
		/// Image of a column for the match lists: the match result (traffic light) on the left,
		/// the icon of the column's data type beside it. Drawing errors leave the image partly blank.
		/// </summary>
		public static BriveVik.Drawing.IImage GetAmpelMitSpalteImage(BriveVik.Drawing.Size preferredSize, Type dataType, BriveVik.Drawing.IImage imgMatch, BriveVik.Drawing.Color backgroundColor)
		{
			var factory = BriveVik.Drawing.Winforms.WinformsFactory.Default;
			var resultBitmap = factory.CreateBitmap(preferredSize.Width, preferredSize.Height);
			// Without a data type, the icon for text columns is drawn.
			if (dataType == null)
				dataType = typeof(string);
			try
			{
				// The column icon is requested at half the width; it is drawn at its own size,
				// starting right after the match image.
				BriveVik.Drawing.Size imgSize = new BriveVik.Drawing.Size(preferredSize.Width / 2, preferredSize.Height);
				BriveVik.Common.Graphics.IconProviderArgs args = new BriveVik.Common.Graphics.IconProviderArgs(imgSize, backgroundColor, factory);
				BriveVik.Drawing.IImage imgSpalte = dataType.ColumnTypeImage(args, true);

				BriveVik.Drawing.IGraphics g = factory.CreateGraphics(resultBitmap);
				g.InterpolationMode = BriveVik.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				// The match image takes 8/34 of the width, the column icon starts right after it.
				int imgMatchWidth = (preferredSize.Width * 8) / 34;
				if (imgMatch != null)
					BriveVik.Drawing.IGraphicsExtensions.DrawImage(g, imgMatch, new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, new BriveVik.Drawing.Size(imgMatchWidth, preferredSize.Height)));
				if (imgSpalte != null)
					BriveVik.Drawing.IGraphicsExtensions.DrawImage(g, imgSpalte, new BriveVik.Drawing.Point(imgMatchWidth, 0));
				g.Dispose();
			}
			catch
			{
			}
			return resultBitmap;
		}
	}
}
