/*
 * Sums, for every element of a geographic layer and every table column, the column values of all
 * elements whose representative points lie within a radius of it, each value scaled by a
 * selectable distance falloff. Setting the layer fills a 2D tree with one entry per element point.
 * Each calculation queries that tree with a square around the element and then keeps only points
 * inside the true circle. Results are cached in a matrix addressed by element index and column,
 * filled one whole column at a time on first read. Changing the layer, weighting, radius or the
 * table itself drops the cache.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;


using BriveVik.Geometry;
using PointF = BriveVik.Drawing.PointF;
using RectangleF = BriveVik.Drawing.RectangleF;

using BriveVik.Data;
using BriveVik.Data.AbstractTables;
using BriveVik.Data.Common;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Layout;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Data.Common;


namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
	public class DatengebirgeTable : AggregatedTable
	{
		/// <summary>
		/// This sentinel is distinct from null, so a cell whose calculation yielded null (nothing
		/// in range) is not recalculated on every read.
		/// </summary>
		private const double NOT_CALCULATED = double.MinValue; //für Wert, bei dem die Geländehöhe noch nicht berechnet wurde

		private M2DTree m_baum;
		/// <summary>
		/// Rows follow the logical layer's element Index and columns follow the table's columns;
		/// every cell starts as NOT_CALCULATED.
		/// </summary>
		private double?[,] m_cache = null; //zweidimensionale Matrix _Element cache[rowNumber,colOrdinal]

		private GeographicLayer m_layer;

		private WeightingMode m_weightingMode;

		private float m_kilometer = 0;

		private BriveVik.Maps.Analysis.Common.Data.DataInspectionOps m_diOps = BriveVik.Maps.Analysis.Common.Data.DataInspectionOps.Matched;

		/// <summary>
		/// This holds the falloff function used by Calc; it is called with the distance, the radius
		/// and the raw value, and starts as the identity so values count in full.
		/// </summary>
		private DgWeightingFunc m_glocke = new DgWeightingFunc(GlockeIdent);
		private static double GlockeIdent(double d1, double d2, double dWert)
		{
			return dWert;
		}
		/// <summary>
		/// Scales linearly to zero at the radius, e.g. distance 2 within radius 4 for value 10
		/// gives (4-2)/4*10 = 5; a zero radius returns the raw value instead of dividing by zero.
		/// </summary>
		private static double GlockeLinAbnahme(double dEntf, double dEntfMax, double dWert)
		{
			if (dEntfMax == 0)
				return dWert;
			return ((dEntfMax - dEntf) / dEntfMax) * dWert;
		}
		/// <summary>
		/// Squares the linear factor, so the same example gives 0.5²*10 = 2.5.
		/// </summary>
		private static double GlockeQuadAbnahme(double dEntf, double dEntfMax, double dWert)
		{
			if (dEntfMax == 0)
				return dWert;
			return (Math.Pow((dEntfMax - dEntf) / dEntfMax, 2)) * dWert;
		}

		public DatengebirgeTable()
		{
			m_baum = new M2DTree();			

			Changed += new LTComponentChangedEventHandler(DatengebirgeTable_Changed);
		}

		public override void Dispose()
		{
			if(m_layer != null)
				m_layer.Changed -= new BriveVik.Common.ComponentModel.LTComponentChangedEventHandler(m_layer_Changed);
			base.Dispose();
		}

		void DatengebirgeTable_Changed(object sender, LTComponentChangedEventArgs e)
		{
			m_cache = null;
		}

		public void ClearCache()
		{
			m_cache = null;
		}

		private double?[,] CachedData
		{
			get
			{

				if (m_cache != null)
				{
					// A cache built for another element or column count is discarded, so indexing
					// by element Index or column can never run past its bounds.
					if ((m_cache.GetLength(0) != LogicalLayer.Elements.Count) ||
						(m_cache.GetLength(1) != this.Columns.Count))
						m_cache = null;
				}
				if (m_cache != null)
					return m_cache;
				m_cache = new double?[LogicalLayer.Elements.Count, this.Columns.Count];
				for (int i = 0; i < LogicalLayer.Elements.Count; i++)
				{
					for (int j = 0; j < Columns.Count; j++)
					{
						m_cache[i, j] = NOT_CALCULATED;
					}
				}
				return m_cache;
			}
		}

		public GeographicLayer Layer
		{
			get { return m_layer; }
			// The Changed handler moves from the old layer to the new one, and the tree is rebuilt
			// before listeners are told that everything changed.
			set
			{
				if (m_layer == value)
					return;
				if (m_layer != null)
					m_layer.Changed -= new BriveVik.Common.ComponentModel.LTComponentChangedEventHandler(m_layer_Changed);
				m_layer = value;
				if (m_layer != null)
					m_layer.Changed += new BriveVik.Common.ComponentModel.LTComponentChangedEventHandler(m_layer_Changed);
                BuildLookupTree();
				RaiseChanged(LTComponentChangedEventArgs.AllChanged);
			}
		}

		void m_layer_Changed(object sender, LTComponentChangedEventArgs e)
		{
			// Only visibility changes matter, and only in VisibleMatched mode, because only then
			// does IgnoreOtherArea depend on what is visible; of those, only Mask or ElementFilter
			// changes drop the cache.
			if((e.Category & ChangeCategory.VisibilityChanged) == 0)
				return;
			if(DataInspectionOptions != BriveVik.Maps.Analysis.Common.Data.DataInspectionOps.VisibleMatched)
				return;
			LTComponentPropertyChangedEventArgs lpeArgs = (LTComponentPropertyChangedEventArgs)e;
			if ((lpeArgs.PropertyName == "Mask") || (lpeArgs.PropertyName == "ElementFilter"))
			{
				m_cache = null;
				RaiseChanged(LTComponentChangedEventArgs.AllChanged);
			}
		}

		/// <summary>
		/// Clears the tree and cache first, so a layer set to null leaves an empty tree and every
		/// later lookup finds no neighbours.
		/// </summary>
		private void BuildLookupTree()
		{
			m_baum.Clear();
			m_cache = null;
			if (m_layer == null)
				return;
			List<FillDatenspalteUmkreisValHelper> lookupList = new List<FillDatenspalteUmkreisValHelper>();
			lookupList.Capacity = (int)LogicalLayer.Elements.Count;
			Random r = new Random();
			foreach (ILayerElement le in LogicalLayer.Elements)
			{
				PointF pt = le.RepresentativePoint;
				// Each entry carries the point, the element key that Calc later reads back, and a
				// random number; the list is sorted by the helper's own ordering before insertion.
				lookupList.Add(new FillDatenspalteUmkreisValHelper(pt.X, pt.Y, le.Key, r.NextDouble()));
			}
			lookupList.Sort();
			for (int i = 0; i < lookupList.Count; i++)
			{
				m_baum.insert(lookupList[i]);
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
				// A mode not listed here keeps the previous falloff function, yet still clears the
				// cache.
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
				m_cache = null;
				RaiseChanged(LTComponentChangedEventArgs.AllChanged);
			}
		}

		public float KilometerUmkreis
		{
			get { return m_kilometer; }
			set
			{
				if (m_kilometer == value)
					return;
				m_kilometer = value;
				m_cache = null;
				RaiseChanged(LTComponentChangedEventArgs.AllChanged);
			}
		}

		/// <summary>
		/// Converts the kilometre radius into map units, e.g. 1.5 km with 0.01 coordinates per
		/// metre gives 1500*0.01 = 15; with no GeographicArea above the layer it is 0.
		/// </summary>
		public float MapKoorUmkreis
		{
			get
			{
				WindowlessComponent wc = m_layer;
				while (wc != null && !(wc is GeographicArea)) //nachoben suchen... wc.Area taugt nicht als nicht hinzugefügte objekte liefern null.Area
					wc = wc.Parent;
				if (wc == null)
					return 0;
				GeographicArea ga = wc as GeographicArea;
				return (float)((m_kilometer * 1000) * (ga.CoordinatesPerMeter));
			}
		}

		public BriveVik.Maps.Analysis.Common.Data.DataInspectionOps DataInspectionOptions
		{
			get { return m_diOps; }
			set
			{
				if (m_diOps == value)
					return;
				m_diOps = value;
				RaiseChanged(LTComponentChangedEventArgs.AllChanged);
			}
		}

		protected ILogicalLayer LogicalLayer
		{
			get
			{
				if (m_layer != null)
					return m_layer.LogicalLayer;
				return null;
			}
		}

		static double Distanz(IPointF pt1, IPointF pt2)
		{
			double x = pt1.X - pt2.X;
			double y = pt1.Y - pt2.Y;
			//Distanzschätzung in diesem Zusammenhang nicht sinnvoll. 
			//daher:
			return Math.Sqrt(x * x + y * y);
		}

        public double? Calc(object elemKey, int c)
        {
            return Calc(elemKey, c, null, null);
        }

		/// <summary>
		/// Reads every element's visibility once into a set, so IgnoreOtherArea skips the per-key
		/// element lookup, then computes only cells still marked NOT_CALCULATED in column c.
		/// </summary>
		private void PrecalcAllValues(int c)
		{
			HashSet<object> sichtbarkeitscache = new HashSet<object>();
			Dictionary<object, double?> datencache = new Dictionary<object, double?>((int)LogicalLayer.Elements.Count);
			foreach(ILayerElement le in LogicalLayer.Elements)
			{
				bool isNull;
				double? d = GetBaseValue(le.Key, c, out isNull);
				datencache[le.Key] = d;

				if (!IgnoreOtherArea(le.Key, null))
					sichtbarkeitscache.Add(le.Key);
			}
			foreach (ILayerElement le in LogicalLayer.Elements)
			{
				double? wert = CachedData[le.Index, c];
				if (wert == NOT_CALCULATED)
					CachedData[le.Index, c] = Calc(le.Key, c, datencache, sichtbarkeitscache);
			}
			sichtbarkeitscache = null;
			datencache = null;
		}

		/// <summary>
		/// Returns true when an element must not contribute: never outside VisibleMatched mode;
		/// otherwise when it is missing from the visibility set, or, without a set, when it is
		/// absent or not partially visible.
		/// </summary>
		private bool IgnoreOtherArea(object elemKey, HashSet<object> sichtbarkeitscache)
		{
			if(m_diOps != BriveVik.Maps.Analysis.Common.Data.DataInspectionOps.VisibleMatched)
				return false;
			if (sichtbarkeitscache != null)
				return !sichtbarkeitscache.Contains(elemKey);
			ILayerElement le = LogicalLayer.Elements[elemKey];
			return (le == null) || !le.PartiallyVisible;
		}

		private double? GetBaseValue(object elemKey, int c, out bool isNull)
		{
			isNull = true;
			object d = base.GetValueByKey(elemKey, c);
			if (d == null)
				return null;
            isNull = false;
			if (!(d is IConvertible))
				return null;
			if (d is DBNull)
				return null;			
			double val = 0;
			if(d is String)
			{
				if (!double.TryParse(d.ToString(), out val))
					return null;
			}
            if(!(d is String))
				val = Convert.ToDouble(d);
			return val;
		}

		/// <summary>
		/// The key must belong to the logical layer, as its element is dereferenced at once. With
		/// radius 4 and linear falloff, neighbours at distance 0 with value 10 and at distance 2
		/// with value 6 give 10 + 3 = 13.
		/// </summary>
		public double? Calc(object elemKey, int c, Dictionary<object, double?> datencache, HashSet<object> sichtbarkeitscache)
		{
			TaggedPoint pt = new TaggedPoint(LogicalLayer.Elements[elemKey].RepresentativePoint);
			float fEntfMax = MapKoorUmkreis;
			RectangleF r = new RectangleF(pt.X - fEntfMax, pt.Y - fEntfMax, 2 * fEntfMax, 2 * fEntfMax);

			// The rectangle query returns a square's worth of candidates; corner points beyond the
			// radius are dropped by the distance test below.
			IEnumerable<IPointF> lst = m_baum.getPointsInRect(r);
			double dRet = 0;
            bool isNull = true;
			foreach (FillDatenspalteUmkreisValHelper dh in lst)
			{
				if (IgnoreOtherArea(dh.objGebiet, sichtbarkeitscache))
					continue;
				double entf = Distanz(pt, dh);
				if (entf > fEntfMax)
					continue;
				bool isNullCurr;
				double? werte = GetBaseValue(dh.objGebiet, c, out isNullCurr);
                if (!isNullCurr)
                    isNull = false;
				if (werte == null)
					continue;
				double val = werte.Value;
				double dGlockenWert = m_glocke(entf, fEntfMax, val);
				dRet += dGlockenWert;
			}
			// Null is returned only if no contributing neighbour had a non-null raw value;
			// neighbours whose values cannot be converted still yield 0 rather than null.
			if(isNull)
				return null;
			return dRet;
		}

        [Description("Index der Spalte, die die Gebietsschlüssel enthält")]
        public int AreaKeyColumnIndex
        {
            get { return m_AreaKeyColumnIndex; }
            set { m_AreaKeyColumnIndex = value; }
        }
        private int m_AreaKeyColumnIndex;

        public int RowCount
        {
            get
            {
                if (m_layer == null)
                    return 0;
                return (int)LogicalLayer.Elements.Count;
            }
        }

        /// <summary>
        /// Once a layer is set, membership is decided by the logical layer's elements rather than
        /// the base table's rows.
        /// </summary>
        public new bool ContainsKey(object key)
        {
            if (m_layer == null)
                return base.ContainsKey(key);
            ILayerElement le = LogicalLayer.Elements[key];
            return le != null;
        }

        public new object this[int r, int c]
		{
            get 
			{
				// Row r is mapped to a key through the element at that position in the logical
				// layer.
				object key = LogicalLayer.Elements[(uint)r].Key;
				return this[key, c];
			}
		}

        public object this[object key, int c]
		{
			get
			{
				if (m_layer == null)
				{
					object d = base.GetValueByKey(key, c);
					return d;
				}
                // The area key column returns the key itself rather than a summed value.
                if (c == m_AreaKeyColumnIndex)
                    return key;
				//else
				ILayerElement le = LogicalLayer.Elements[key];
				// Keys not in the layer read as 0.0 rather than null.
				if (le == null)
					return 0.0;
				// The first read of a column triggers calculation of the whole column; this key is
				// then calculated once more and stored at its own cell.
				if (CachedData[le.Index, c] == NOT_CALCULATED)
				{
					PrecalcAllValues(c);
					double? wert = Calc(key, c);
					CachedData[LogicalLayer.Elements[key].Index, c] = wert;
					return wert;
				}
				return CachedData[LogicalLayer.Elements[key].Index, c];
			}
		}

		public string TableName
		{
			get
			{
				return "Datengebirge auf " + base.Caption;
			}
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{

		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{

		}

	}
}
