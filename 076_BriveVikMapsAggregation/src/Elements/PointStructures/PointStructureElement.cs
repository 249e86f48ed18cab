/*
 * Presents one point of a point structure as a map layer element without caching any point data.
 * Every property asks the owner for its current structure and fetches the point's data record by
 * index again, so values follow later edits and a removed point reads as deleted. Edits go through
 * the structure's data writer, and Invalidated reports the point's placement so a view can redraw
 * it. A null owner, a missing structure or the uint.MaxValue index gives no data, and all
 * properties then fall back to null, zero or empty values.
 */
using System;
using System.ComponentModel;

using BriveVik.Common.EventHandlers;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Collections;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Elements.PointStructures
{
    /// <summary>
    /// One point of a point structure, read from the structure each time. The index
    /// uint.MaxValue gives a placeholder element without data (used to describe the columns).
    /// </summary>
    public class PointStructureElement : ILayerElement
    {
        private readonly PointStructureElements m_owner;
        private readonly uint m_index;

        public PointStructureElement(PointStructureElements owner, uint n)
        {
            m_owner = owner;
            m_index = n;
        }

        public event InvalidationHandler Invalidated;
        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        private PointStructureBase Struktur
        {
            // A null owner gives no structure, which in turn makes Data null.
            get { return m_owner == null ? null : m_owner.Struktur; }
        }

        private PointStructureBase.IElementData Data
        {
            // Fetched anew on each access, so a property that reads Data several times asks the
            // structure several times; the uint.MaxValue placeholder never reaches GetElementData.
            get { return Struktur == null || m_index == uint.MaxValue ? null : Struktur.GetElementData(m_index); }
        }

        [Browsable(false)]
        public object Key
        {
            get { return Data == null ? null : Data.Key; }
        }

        [Browsable(false)]
        public uint Index
        {
            get { return m_index; }
        }

        [Browsable(false)]
        public ILogicalLayer Layer
        {
            get { return null; }
        }

        public string Name
        {
            get { return Data == null ? null : Data.Name; }
            // Nothing happens without data, without a writer from the structure, or when the name
            // is unchanged; the write addresses the point by key, not by index.
            set
            {
                var d = Data;
                var w = Struktur == null ? null : Struktur.GetDataWriter();
                if (d == null || w == null || d.Name == value)
                    return;
                w.SetElementName(d.Key, value);
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Geographic longitude (WGS84); 0 for a point that is not placed.
        /// </summary>
        public double LocationLonProperty
        {
            get { return Data == null ? 0 : Data.LatLon.X; }
        }

        /// <summary>
        /// Geographic latitude (WGS84); 0 for a point that is not placed.
        /// </summary>
        public double LocationLatProperty
        {
            get { return Data == null ? 0 : Data.LatLon.Y; }
        }

        #region ILayerElement

        [Browsable(false)]
        public bool CanDelete
        {
            // Data is checked first, and a non-null Data implies a structure, so the following
            // Struktur calls never see null.
            get { return Data != null && !Struktur.ReadOnly && Struktur.GetDataWriter() != null; }
        }

        [Browsable(false)]
        public bool Deleted
        {
            get { return Data == null; }
            set
            {
                // Setting false never restores a point; only true on a deletable point acts.
                if (!value || !CanDelete)
                    return;
                // Raised before the removal because ParentPlacement is computed from Data, which
                // is gone afterwards and would give an empty rectangle.
                RaiseInvalidated();
                Struktur.GetDataWriter().RemoveElement(Key);
            }
        }

        [Browsable(false)]
        public bool PartiallyVisible
        {
            get { return true; }
        }

        [Browsable(false)]
        public PointF RepresentativePoint
        {
            get { return Data == null ? PointF.Empty : Struktur.GetPosition(Data); }
        }

        [Browsable(false)]
        public RectangleF ParentPlacement
        {
            get
            {
                // An unplaced point has no placement even though the structure might still compute
                // a position for it.
                if (Data == null || Data.LatLon.IsEmpty)
                    return RectangleF.Empty;
                // A zero-size rectangle at the projected position: the point has a location but no
                // extent.
                return new RectangleF(RepresentativePoint, SizeF.Empty);
            }
        }

        [Browsable(false)]
        public PolyPolygonF Shape
        {
            get
            {
                var pp = new PolyPolygonF();
                // Empty for an absent or unplaced point; otherwise one polygon built from the
                // zero-size placement rectangle.
                if (Data != null && !Data.LatLon.IsEmpty)
                    pp.Add(new PolyPolygonF(ParentPlacement));
                return pp;
            }
        }

        public RectangleF GetOutputBounds(OutputBoundsArgs args)
        {
            return ParentPlacement;
        }

        #endregion

        private void RaiseInvalidated()
        {
            var handler = Invalidated;
            if (handler != null)
                handler(this, new InvalidationEventArgs(ParentPlacement));
        }

        public override string ToString()
        {
            // Never null, so a placeholder element shows as empty text.
            return Name ?? string.Empty;
        }
    }
}
