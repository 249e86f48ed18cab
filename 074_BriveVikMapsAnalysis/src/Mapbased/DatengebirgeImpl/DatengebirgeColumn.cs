using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Data.Common;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
	/// <summary>
	/// Spalte der aggregierten Tabelle eines Datengebirges: Für jedes Gebiet die Summe der gewichteten
	/// Werte (Spalte DataColumnName) aller Gebiete, deren repräsentativer Punkt im Umkreis von
	/// KilometerUmkreis liegt, das Gebiet selbst eingeschlossen. Die Gewichtung hängt von der Entfernung
	/// ab (WeightingMode). Das Gebiet einer Zeile steht in der Spalte AreaKeyColumnName.
	/// </summary>
	internal class DatengebirgeColumn : AggregatedColumn
	{
		private readonly AggregatedTable m_table;
		private GeographicLayer m_layer;
		private WeightingMode m_weightingMode = WeightingMode.WeightConstant;
		private DgWeightingFunc m_glocke = GlockeIdent;
		private float m_kilometer;
		private DataInspectionOps m_diOps = DataInspectionOps.Matched;
		private string m_areaKeyColumnName;
		private string m_dataColumnName;

		// temporäre Daten, werden bei jeder Änderung verworfen
		private M2DTree m_baum;
		private Dictionary<object, double?> m_werte;
		private Dictionary<object, double?> m_ergebnisse;

		public DatengebirgeColumn(AggregatedTable table)
		{
			m_table = table;
			Name = "Datengebirge";
			Caption = MapbasedAnalysis_Resources.Datengebirge;
			DataType = typeof(double);
			if (m_table != null)
				m_table.ListChanged += Table_ListChanged;
		}

		private void Table_ListChanged(object sender, ListChangedEventArgs e)
		{
			CheckReleaseTemporaryObjects();
		}

		#region Gewichtung
		private static double GlockeIdent(double dEntf, double dEntfMax, double dWert)
		{
			return dWert;
		}

		private static double GlockeLinAbnahme(double dEntf, double dEntfMax, double dWert)
		{
			return ((dEntfMax - dEntf) / dEntfMax) * dWert;
		}

		private static double GlockeQuadAbnahme(double dEntf, double dEntfMax, double dWert)
		{
			return (Math.Pow((dEntfMax - dEntf) / dEntfMax, 2)) * dWert;
		}
		#endregion

		/// <summary>Der Layer, dessen Gebiete die Punkte liefern.</summary>
		public GeographicLayer Layer
		{
			get { return m_layer; }
			set
			{
				if (m_layer == value)
					return;
				m_layer = value;
				Invalidate();
			}
		}

		public WeightingMode WeightingMode
		{
			get { return m_weightingMode; }
			set
			{
				if (m_weightingMode == value)
					return;
				m_weightingMode = value;
				switch (m_weightingMode)
				{
					case WeightingMode.WeightConstant:
						m_glocke = GlockeIdent;
						break;
					case WeightingMode.WeightLinearDegressive:
						m_glocke = GlockeLinAbnahme;
						break;
					case WeightingMode.WeightQuadraticDegressive:
						m_glocke = GlockeQuadAbnahme;
						break;
				}
				Invalidate();
			}
		}

		/// <summary>Radius des Umkreises in Kilometern.</summary>
		public float KilometerUmkreis
		{
			get { return m_kilometer; }
			set
			{
				if (m_kilometer == value)
					return;
				m_kilometer = value;
				Invalidate();
			}
		}

		/// <summary>Mit VisibleMatched zählen nur die (teilweise) sichtbaren Gebiete.</summary>
		public DataInspectionOps DataInspectionOptions
		{
			get { return m_diOps; }
			set
			{
				if (m_diOps == value)
					return;
				m_diOps = value;
				Invalidate();
			}
		}

		/// <summary>Name der Spalte mit den Gebietsschlüsseln.</summary>
		public string AreaKeyColumnName
		{
			get { return m_areaKeyColumnName; }
			set
			{
				if (m_areaKeyColumnName == value)
					return;
				m_areaKeyColumnName = value;
				Invalidate();
			}
		}

		/// <summary>Name der Spalte mit den Werten, die aufsummiert werden.</summary>
		public string DataColumnName
		{
			get { return m_dataColumnName; }
			set
			{
				if (m_dataColumnName == value)
					return;
				m_dataColumnName = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Titel aus dem der Wertespalte: "Datengebirge (Titel)".
		/// </summary>
		public void UpdateCaption()
		{
			Column dataCol = m_table == null ? null : m_table.Columns[m_dataColumnName];
			string sData = dataCol != null ? dataCol.Caption : m_dataColumnName;
			Caption = string.IsNullOrEmpty(sData)
				? MapbasedAnalysis_Resources.Datengebirge
				: MapbasedAnalysis_Resources.Datengebirge + " (" + sData + ")";
		}

		/// <summary>
		/// Verwirft Suchbaum und berechnete Werte; sie werden beim nächsten Lesen neu aufgebaut.
		/// </summary>
		public void CheckReleaseTemporaryObjects()
		{
			m_baum = null;
			m_werte = null;
			m_ergebnisse = null;
		}

		private void Invalidate()
		{
			CheckReleaseTemporaryObjects();
			m_table?.InvalidateAll();
		}

		/// <summary>
		/// Radius in Kartenkoordinaten, z.B. 2 km bei 0,5 Koordinaten je Meter = 1000.
		/// </summary>
		private float MapKoorUmkreis
		{
			get
			{
				WindowlessComponent wc = m_layer;
				while (wc != null && !(wc is GeographicArea))
					wc = wc.Parent;
				if (wc == null)
					return 0;
				return (float)((m_kilometer * 1000) * ((GeographicArea)wc).CoordinatesPerMeter);
			}
		}

		private static double? ToDouble(object d)
		{
			if (d == null || d is DBNull || !(d is IConvertible))
				return null;
			if (d is string)
			{
				double val;
				if (!double.TryParse((string)d, out val))
					return null;
				return val;
			}
			try
			{
				return Convert.ToDouble(d);
			}
			catch (FormatException)
			{
				return null;
			}
			catch (InvalidCastException)
			{
				return null;
			}
		}

		/// <summary>
		/// Liest einmal alle Zeilen: Gebietsschlüssel und Wert, und legt die Punkte der Gebiete in den
		/// Suchbaum (in zufälliger Reihenfolge, damit er ausgeglichen bleibt).
		/// </summary>
		private bool EnsureTemporaryObjects()
		{
			if (m_baum != null)
				return true;
			DataSourceBase ds = DataSource;
			if (ds == null || m_layer == null || m_layer.LogicalLayer == null)
				return false;
			Column keyCol = ds.Columns[m_areaKeyColumnName];
			Column dataCol = ds.Columns[m_dataColumnName];
			if (keyCol == null || dataCol == null)
				return false;

			var elements = m_layer.LogicalLayer.Elements;
			var werte = new Dictionary<object, double?>();
			var lookupList = new List<FillDatenspalteUmkreisValHelper>();
			Random r = new Random();
			int n = ds.Rows.Count;
			for (int i = 0; i < n; i++)
			{
				object key = keyCol[i];
				if (key == null || key is DBNull || werte.ContainsKey(key))
					continue;
				ILayerElement le = elements[key];
				if (le == null)
					continue;
				if (m_diOps == DataInspectionOps.VisibleMatched && !le.PartiallyVisible)
					continue;
				werte[key] = ToDouble(dataCol[i]);
				PointF pt = le.RepresentativePoint;
				lookupList.Add(new FillDatenspalteUmkreisValHelper(pt.X, pt.Y, key, r.NextDouble()));
			}
			lookupList.Sort();
			M2DTree baum = new M2DTree();
			foreach (FillDatenspalteUmkreisValHelper h in lookupList)
				baum.insert(h);

			m_werte = werte;
			m_ergebnisse = new Dictionary<object, double?>();
			m_baum = baum;
			return true;
		}

		/// <summary>
		/// Summe der gewichteten Werte im Umkreis des Gebiets; null, wenn alle Werte im Umkreis leer sind.
		/// </summary>
		internal object GetValue(object row)
		{
			DataSourceBase ds = DataSource;
			if (ds == null || m_layer == null)
				return DBNull.Value;
			Column keyCol = ds.Columns[m_areaKeyColumnName];
			if (keyCol == null)
				return DBNull.Value;
			object key = keyCol.PropertyDescriptor.GetValue(row);
			if (key == null || key is DBNull)
				return DBNull.Value;
			if (!EnsureTemporaryObjects())
				return DBNull.Value;

			double? result;
			if (!m_ergebnisse.TryGetValue(key, out result))
			{
				result = Calc(key);
				m_ergebnisse[key] = result;
			}
			if (result == null)
				return DBNull.Value;
			return result.Value;
		}

		private double? Calc(object key)
		{
			ILayerElement le = m_layer.LogicalLayer.Elements[key];
			if (le == null)
				return null;
			PointF pt = le.RepresentativePoint;
			float fEntfMax = MapKoorUmkreis;
			RectangleF r = new RectangleF(pt.X - fEntfMax, pt.Y - fEntfMax, 2 * fEntfMax, 2 * fEntfMax);

			double dRet = 0;
			bool isNull = true;
			foreach (IPointF p in m_baum.getPointsInRect(r))
			{
				var dh = (FillDatenspalteUmkreisValHelper)p;
				double x = pt.X - dh.X;
				double y = pt.Y - dh.Y;
				double entf = Math.Sqrt(x * x + y * y);
				if (entf > fEntfMax)
					continue;
				double? wert;
				if (!m_werte.TryGetValue(dh.objGebiet, out wert) || wert == null)
					continue;
				isNull = false;
				// Ohne Radius (0) zählt nur das Gebiet selbst, mit vollem Wert.
				dRet += fEntfMax > 0 ? m_glocke(entf, fEntfMax, wert.Value) : wert.Value;
			}
			if (isNull)
				return null;
			return dRet;
		}

		protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
		{
			return new DatengebirgePropertyDescriptor(this, RowType);
		}

		/// <summary>
		/// Liest den Wert des Datengebirges zur Zeile; schreiben geht nicht.
		/// </summary>
		private class DatengebirgePropertyDescriptor : ColumnPropertyDescriptor
		{
			public DatengebirgePropertyDescriptor(DatengebirgeColumn column, Type rowType)
				: base(column, rowType)
			{
			}

			public override PropertyDescriptor GetBasePropertyDescriptor(object component)
			{
				return null;
			}

			public override object GetValue(object component)
			{
				return ((DatengebirgeColumn)Column).GetValue(component);
			}

			public override void SetValue(object component, object value)
			{
				throw new NotSupportedException();
			}

			public override Type PropertyType
			{
				get { return typeof(double); }
			}
		}
	}
}
