/*
 * A property-grid surrogate exposes the general properties of a map object wrapper. It shows the
 * area number and area name for area-type elements and a switch that shows the original position.
 * It also adds designer verbs that reset positions or restore the original state. Condition
 * properties named in the attributes, such as CanShowGebiet, decide which properties the grid
 * shows. The verbs act on every entry of SelectedObjects, which the caller fills. ProjectionObject
 * is found by walking up the parent chain to the nearest GeographicArea.
 */
using System;
using System.Drawing.Design;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Projection;
using BriveVik.Common;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class MapObjectWrapperSurrogateAllgemein : GenericSurrogate
    {
        /// <summary>
        /// Set by the caller. The verb handlers treat each entry as a MapObjectWrapper; while this
        /// is null, both verbs do nothing.
        /// </summary>
        public object[] SelectedObjects;

        static MapObjectWrapperSurrogateAllgemein()
        {
            // Registering the type lets the LTPropertyRes attributes, with their Condition and
            // Order, shape how the grid presents this surrogate.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MapObjectWrapperSurrogateAllgemein));
        }

        public MapObjectWrapperSurrogateAllgemein(MapObjectWrapper mow) : base(mow)
        {
            if (ShowVerbs)
            {
                if (LayerElement is BriveVik.Common.Interfaces.ILocationResetable)
                {
                    // The reset-position verb is offered only when the element is IPlaceable and
                    // reports, at construction time, that its locations can be reset.
                    bool can = CanMove && ((BriveVik.Common.Interfaces.ILocationResetable)LayerElement).CanResetLocations();

                    if (can)
                        AddVerb(new DesignerVerb("•" + PropertyPages_Resources.PositionZuruecksetzen, RestoreOriginalPosition_Click));
                }

                if (LayerElement is IResetable)
                {
                    var s = "•" + PropertyPages_Resources.OriginalzustandWiederherstellen;

                    // When the reset-position verb was added first, a leading newline separates
                    // the two verb captions, for example "•reset position" then "\n•restore
                    // original state".
                    if (Verbs.Count > 0)
                        s = "\n" + s;

                    AddVerb(new DesignerVerb(s, Restore_Click));
                }
            }
        }

        protected ILayerElement LayerElement
        {
            // Null when the wrapped component is not a MapObjectWrapper; the type checks that use
            // it then simply fail.
            get { return (m_wc as MapObjectWrapper)?.Element; }
        }

        public override int ShowBezeichnung
        {
            get { return 0; }
        }

        public override bool ShowSichtbarkeit
        {
            get { return false; }
        }

        protected override Projection.Projection ProjectionObject
        {
            get
            {
                var parent = m_wc;

                // Climbs from the wrapped component through Parent until it reaches a
                // GeographicArea; it ends with null at the top of the chain.
                while (parent != null && !(parent is BriveVik.WindowlessComponents.Special.Predefined.GeographicArea))
                    parent = parent.Parent;

                var ga = parent as BriveVik.WindowlessComponents.Special.Predefined.GeographicArea;

                // Sollte nicht vorkommen ...
                if (ga == null)
                    return null;

                return ga.ProjectionObject;
            }
        }

        public bool CanShowGebiet
        {
            get
            {
                var e = ((MapObjectWrapper)m_wc).Element;

                // Any of the three area element kinds (plain area, area symbol or area text)
                // enables the area category.
                return e is IElementArea || e is IElementAreasymbol || e is IElementAreatext;
            }
        }

        [BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic.CategoryGebiet]
        [LTPropertyResAttribute("Nummer", Condition = "CanShowGebiet", Order = 7)]
        public string Key
        {
            get
            {
                // Read-only: the grid shows the element key as text and offers no setter.
                return ((MapObjectWrapper) m_wc).ElementKey.ToString();
            }
        }

        public bool CanShowGebietsname
        {
            get
            {
                // Needs both an area element and an IAreaNameProvider, so a plain area without a
                // name provider shows the number but not the name.
                return CanShowGebiet && ((MapObjectWrapper) m_wc).Element is IAreaNameProvider;
            }
        }

        [BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic.CategoryGebiet]
        [LTPropertyResAttribute("Gebietsname", Condition = "CanShowGebietsname", Order = 8)]
        public string AreaName
        {
            get
            {
                var ap = ((MapObjectWrapper) m_wc).Element as IAreaNameProvider;

                if (ap != null)
                    return ap.AreaName;

                return null;
            }
        }

        private bool CanMove
        {
            get { return LayerElement is IPlaceable; }
        }

        public bool ShowShowOriginalPosition
        {
            // The option is offered only when the element can show its original position and can
            // also be placed.
            get { return LayerElement is ICanShowOriginalPosition && LayerElement is IPlaceable; }
        }

        [BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic.CategoryPosition]
        [LTPropertyResAttribute("OriginalpositionZeigen", Condition = "ShowShowOriginalPosition", Order = 32)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShowOriginalPosition
        {
            get
            {
                var o = LayerElement as ICanShowOriginalPosition;

                // Elements without original-position support read as false.
                if (o == null)
                    return false;

                return o.ShowOriginalPosition;
            }
            set
            {
                var o = LayerElement as ICanShowOriginalPosition;

                // Setting the value on an element without that support is silently ignored.
                if (o != null)
                    o.ShowOriginalPosition = value;
            }
        }

        /// <summary>
        /// Each selected element is checked again at click time, so elements in a mixed selection
        /// that cannot reset their locations are skipped.
        /// </summary>
        private void RestoreOriginalPosition_Click(object sender, EventArgs e)
        {
            if (SelectedObjects != null)
            {
                for (int i = 0; i < SelectedObjects.Length; i++)
                {
                    var mow = SelectedObjects[i] as MapObjectWrapper;
                    var l = mow.Element as ILocationResetable;

                    if (l != null && l.CanResetLocations())
                        l.ResetLocations();
                }
                
            }
        }

        /// <summary>
        /// As with the position reset, only elements that are IResetable and report CanReset are
        /// restored; the others are skipped.
        /// </summary>
        private void Restore_Click(object sender, EventArgs e)
        {
            if (SelectedObjects != null)
            {
                for (int i = 0; i < SelectedObjects.Length; i++)
                {
                    var mow = SelectedObjects[i] as MapObjectWrapper;
                    var l = mow.Element as IResetable;
                    
                    if (l != null && l.CanReset())
                        l.Reset();
                    
                }
            }
        }

    }
}
