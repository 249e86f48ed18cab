/*
 * Draws a horizontal bar for a numeric cell value, scaled between the smallest and largest value
 * of the same column in the row's data source. PaintValue finds the data source either from a
 * DataSourceRow or from a layer element's logical layer. It then gets a per-source
 * DataSourceMinMaxCache from a list of weak references, creating one if none matches. The cache
 * computes each column's minimum and maximum on first request and clears every stored range
 * whenever the list raises ListChanged.
 */
using System;
using BriveVik.Maps.Providers;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Attributes;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Providers.Data;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.GridControl;

namespace BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals
{
    [NoBorderPaintRequired]
    public class BalkenTypeEditor : LTTypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Weak references let caches be collected once nothing else holds them; entries whose
        /// cache was collected are skipped during lookup.
        /// </summary>
        private List<WeakReference> m_minMaxCaches = new List<WeakReference>();

        /// <summary>
        /// Holds per-column value ranges for one binding list. Its ListChanged subscription also
        /// means the list keeps the cache reachable while the list itself is alive.
        /// </summary>
        private class DataSourceMinMaxCache : IDisposable
        {
            private IBindingList m_bl;
            public IBindingList BindingList
            {
                get
                {
                    return m_bl;
                }
            }
            /// <summary>
            /// Keyed by property name; an entry exists only for columns whose range was computed
            /// successfully.
            /// </summary>
            private Dictionary<string, ColumnMinMax> m_colMinMaxValues = new Dictionary<string, ColumnMinMax>();

            public DataSourceMinMaxCache(IBindingList bl)
            {
                m_bl = bl;
                m_bl.ListChanged += bl_ListChanged;
            }

            private void bl_ListChanged(object sender, ListChangedEventArgs e)
            {
                // Any change to the list, including a single edited cell, discards the ranges of
                // all columns, so they are recomputed lazily on the next paint.
                m_colMinMaxValues.Clear();
            }

            public void Dispose()
            {
                m_bl.ListChanged -= bl_ListChanged;
            }

            /// <summary>
            /// Returns null, without caching anything, when the list is not an ITypedList, has no
            /// property with this name, or the property is not numeric. In those cases the lookup
            /// is repeated on every call.
            /// </summary>
            private ColumnMinMax GetColumnMinMax(string s)
            {
                ColumnMinMax cmm;
                if (m_colMinMaxValues.TryGetValue(s, out cmm))
                {
                    return cmm;
                }

                cmm = new ColumnMinMax();

                ITypedList tl = m_bl as ITypedList;
                if (tl == null)
                {
                    return null;
                }

                PropertyDescriptorCollection pdc = tl.GetItemProperties(null);
                
                PropertyDescriptor pd = pdc[s];
                if (pd == null)
                {
                    return null;
                }

                if (!PropertyTypeSupported(pd))
                {
                    return null;
                }

                // Both bounds start at zero, so the range always includes zero: values 3 and 7
                // give 0..7, values -2 and 5 give -2..5, and an empty list gives 0..0.
                cmm.m_max = 0;
                cmm.m_min = 0;

                foreach (object o in m_bl)
                {
                    object value = pd.GetValue(o);
                    if (value is DBNull)
                    {
                        continue;
                    }
                    double d = Convert.ToDouble(value);
                    cmm.m_max = Math.Max(d, cmm.m_max);
                    cmm.m_min = Math.Min(d, cmm.m_min);
                }

                m_colMinMaxValues[s] = cmm;

                return cmm;
            }

            class ColumnMinMax
            {
                public double m_min;
                public double m_max;
            }

            private bool PropertyTypeSupported(PropertyDescriptor pd)
            {
                if (LTComponentHelper.IsNumericType(pd.PropertyType))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns double.MaxValue when no range is available, and GetMaximum returns
            /// double.MinValue in the same cases.
            /// </summary>
            public double GetMinimum(PropertyDescriptor pd)
            {
                if (!PropertyTypeSupported(pd))
                {
                    return double.MaxValue;
                }
                var cmm = GetColumnMinMax(pd.Name);
                if (cmm != null)
                {
                    return cmm.m_min;
                }
                return double.MaxValue;
            }

            public double GetMaximum(PropertyDescriptor pd)
            {
                if (!PropertyTypeSupported(pd))
                {
                    return double.MinValue;
                }
                var cmm = GetColumnMinMax(pd.Name);
                if (cmm != null)
                {
                    return cmm.m_max;
                }
                return double.MinValue;
            }
        }

        /// <summary>
        /// Reuses a live cache only when it wraps this exact binding list instance; otherwise it
        /// creates and registers a new one.
        /// </summary>
        private DataSourceMinMaxCache GetMinMaxCache(IBindingList bl)
        {
            foreach (var wr in m_minMaxCaches)
            {
                var c = wr.Target as DataSourceMinMaxCache;
                if (c != null)
                {
                    if (c.BindingList == bl)
                    {
                        return c;
                    }
                }
            }

            var cache = new DataSourceMinMaxCache(bl);
            m_minMaxCaches.Add(new WeakReference(cache));

            return cache;
        }
        /// <summary>
        /// Matches existing caches by the LogicalLayer behind their LogicalLayerDataSource, so
        /// repeated paints for elements of the same layer share one range computation.
        /// </summary>
        private DataSourceMinMaxCache GetMinMaxCache(ILogicalLayer ll)
        {
            foreach (var wr in m_minMaxCaches)
            {
                var c = wr.Target as DataSourceMinMaxCache;
                if (c != null)
                {
                    LogicalLayerDataSource li = c.BindingList as LogicalLayerDataSource;
                    if (li != null)
                    {
                        if (li.LogicalLayer == ll)
                        {
                            return c;
                        }
                    }
                }
            }

            // Columns are generated before the cache reads item properties from this source.
            var ds = new LogicalLayerDataSource(ll, false);
            ds.AutoGenerateColumns();
            var cache = new DataSourceMinMaxCache(ds);
            m_minMaxCaches.Add(new WeakReference(cache));

            return cache;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Finding the BindingList is somewhat tricky. There is a difference between element properties
            // and feature attribute columns. 
            // Element properties show as a DataSourceRow (check) and as a LayerElement (check)
            // Feature attribute colums show as a FeatureRow (check) and as a LogicalLayerDataSource (no check)

            DataSourceMinMaxCache cache = null;

            // A row with a data source wins; the layer lookup below runs only if no cache was
            // found this way.
            DataSourceRow dr = e.Context.Instance as DataSourceRow;
            if (dr?.DataSource != null)
            {
                cache = GetMinMaxCache((IBindingList)dr.DataSource);
            }

            ILayerElement ile = e.Context.Instance as ILayerElement;
            if (cache == null)
            {
                if (ile?.Layer != null)
                {
                    cache = GetMinMaxCache(ile.Layer);
                }
            }

            // Without a data source there is no range to scale against, so nothing is drawn.
            if (cache == null)
            {
                return;
            }

            PropertyDescriptor pd = e.Context.PropertyDescriptor;
            if (pd == null)
            {
                return;
            }
            // A database null gets no bar at all.
            if (e.Value is DBNull)
            {
                return;
            }

            double value = Convert.ToDouble(e.Value);
            BalkenColumnHandlerBase.DrawBalken(e.Graphics, Color.Black, Color.White, e.Bounds, value, cache.GetMinimum(pd), cache.GetMaximum(pd));
        }
        
    }
}
