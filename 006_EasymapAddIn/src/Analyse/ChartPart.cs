using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;

namespace Easymap.AddIn.Analyse
{
    /// <summary>
    /// One part of a chart (a pie segment, a bar): its label, its brush and the data column whose
    /// values it draws. A part made by CreateChartPart keeps its settings until it is added.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IChartPart))]
    public sealed class ChartPart : BaseObject, COM.IChartPart
    {
        private ChartAnalysis _Owner;
        private string _DataColumnName;

        internal ChartPart(BriveVik.Charts.ChartPart part, ChartAnalysis owner)
        {
            Part = part;
            _Owner = owner;
        }

        internal BriveVik.Charts.ChartPart Part { get; private set; }

        /// <summary>
        /// The analysis whose chart holds the part; null while the part stands alone.
        /// </summary>
        internal ChartAnalysis Owner
        {
            get { return _Owner; }
            set
            {
                // Moving the part in or out keeps its column name.
                _DataColumnName = DataColumnName;
                _Owner = value;
            }
        }

        private int Index
        {
            get { return _Owner == null ? -1 : ChartPartCollection.IndexOfPart(_Owner, Part); }
        }

        public string Label
        {
            get { return Part.Label; }
            set
            {
                Part.Label = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// Read and written through PartBrush, so changes reach the chart.
        /// </summary>
        public Common.Graphics.Brush Brush
        {
            get { return new Common.Graphics.Brush(this, "PartBrush"); }
        }

        private BriveVik.Drawing.Brush PartBrush
        {
            get { return Part.Brush; }
            set
            {
                Part.Brush = value;
                NotifyChanged();
            }
        }

        /// <summary>
        /// The data column drawn by the part: the analysis' data column at the part's position.
        /// </summary>
        public string DataColumnName
        {
            get
            {
                int index = Index;
                if (index < 0) return _DataColumnName;
                var names = _Owner.EMAnalysis.DataColumnNames;
                return index < names.Count ? names[index] : null;
            }
            set
            {
                int index = Index;
                if (index < 0)
                {
                    _DataColumnName = value;
                    return;
                }
                var names = _Owner.EMAnalysis.DataColumnNames;
                while (names.Count <= index) names.Add(null);
                names[index] = value;
            }
        }

        private void NotifyChanged()
        {
            if (Index >= 0) new ChartPartCollection(_Owner).NotifyChanged();
        }
    }

    /// <summary>
    /// The parts of a chart analysis. The analysis' data column names follow the parts, one
    /// column per part at the same position.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IChartPartCollection))]
    public sealed class ChartPartCollection : BaseObject, COM.IChartPartCollection, IEnumerable<ChartPart>
    {
        private readonly ChartAnalysis _Analysis;

        internal ChartPartCollection(ChartAnalysis analysis)
        {
            _Analysis = analysis;
        }

        private BriveVik.Charts.BaseOneDimChart Chart
        {
            get
            {
                var chart = _Analysis.Chart;
                if (chart == null) throw new NotSupportedException();
                return chart;
            }
        }

        private BriveVik.Common.Collections.NotifyingStringCollection DataColumnNames
        {
            get { return _Analysis.EMAnalysis.DataColumnNames; }
        }

        /// <summary>
        /// Position of the part by identity (parts with equal label and brush stay apart).
        /// </summary>
        internal static int IndexOfPart(ChartAnalysis analysis, BriveVik.Charts.ChartPart part)
        {
            var chart = analysis.Chart;
            if (chart == null) return -1;
            var parts = chart.ChartParts;
            for (int i = 0; i < parts.Count; i++)
            {
                if (ReferenceEquals(parts[i], part)) return i;
            }
            return -1;
        }

        /// <summary>
        /// Sets the chart's parts anew (the same parts), so the chart and the analysis redraw.
        /// </summary>
        internal void NotifyChanged()
        {
            var parts = new BriveVik.Charts.ChartPartCollection();
            foreach (var part in Chart.ChartParts) parts.Add(part);
            Chart.ChartParts = parts;
        }

        private ChartPart Wrap(BriveVik.Charts.ChartPart part)
        {
            return new ChartPart(part, _Analysis);
        }

        public ChartPart this[int index]
        {
            get { return Wrap(Chart.ChartParts[index]); }
        }

        public int Count
        {
            get
            {
                var chart = _Analysis.Chart;
                return chart == null ? 0 : chart.ChartParts.Count;
            }
        }

        /// <summary>
        /// A new part with a solid brush, not yet in the collection.
        /// </summary>
        public ChartPart CreateChartPart()
        {
            var part = new BriveVik.Charts.ChartPart(new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.Gray), string.Empty);
            return new ChartPart(part, null);
        }

        public ChartPart AddNew()
        {
            var part = CreateChartPart();
            Add(part);
            return part;
        }

        public void Add(ChartPart part)
        {
            if (part == null) throw new ArgumentNullException("part");
            if (part.Owner != null) throw new InvalidOperationException();
            string column = part.DataColumnName;
            var parts = new BriveVik.Charts.ChartPartCollection();
            foreach (var p in Chart.ChartParts) parts.Add(p);
            parts.Add(part.Part);
            var names = DataColumnNames;
            while (names.Count < parts.Count - 1) names.Add(null);
            names.InsertAt(parts.Count - 1, column);
            Chart.ChartParts = parts;
            part.Owner = _Analysis;
        }

        public void Clear()
        {
            Chart.ChartParts = new BriveVik.Charts.ChartPartCollection();
            DataColumnNames.Clear();
        }

        public bool Contains(ChartPart part)
        {
            return IndexOf(part) >= 0;
        }

        public int IndexOf(ChartPart part)
        {
            if (part == null) return -1;
            return IndexOfPart(_Analysis, part.Part);
        }

        public bool Remove(ChartPart part)
        {
            int index = IndexOf(part);
            if (index < 0) return false;
            part.Owner = null;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            var parts = new BriveVik.Charts.ChartPartCollection();
            foreach (var p in Chart.ChartParts) parts.Add(p);
            parts.RemoveAt(index);
            var names = DataColumnNames;
            if (index < names.Count) names.RemoveAt(index);
            Chart.ChartParts = parts;
        }

        public IEnumerator<ChartPart> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
