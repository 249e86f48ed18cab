/*
 * Exposes one area symbol of a MELRANIA area layer as an editable map element, identified by its
 * index within that layer. Position and display type are not stored on the element; each access
 * goes through the layer's level to its matching template level, looked up again on every call.
 * Moving or changing the display type calls WantModTemplate on the layer before writing back to
 * the template level. Edits raise invalidation and change events so views and undo can react.
 */
using System.ComponentModel;
using BriveVik.Common.Attributes;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Converter;
using BriveVik.Maps.Providers.MELRANIA.Element.Helper;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.SpecialSupports;
using IPlaceable = BriveVik.Maps.Providers.SpecialSupports.IPlaceable;

namespace BriveVik.Maps.Providers.MELRANIA.Element {
    [DefaultResourceClass(typeof(Element_Resources))]
    public class MelraniaAreasymbolElement : MelraniaElement,
                                        IElementAreasymbol,
                                        ILayerElement,
                                        IRectBound,
                                        IPolygonBound,
                                        IOutputBoundsSupport,
                                        IMelraniaBound,
                                        IPlaceable {
        #region Felder
        MelraniaAreasymbolLayer m_layer;

        #endregion
        #region Konstruktoren

        /// <summary>
        /// Runs once before the first use of the type, so initialization and registration of the
        /// property descriptor provider happen before any property grid sees an instance.
        /// </summary>
        static MelraniaAreasymbolElement() {
            Initializer.Initialize();
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreasymbolElement));
        }

        internal MelraniaAreasymbolElement(uint index, MelraniaAreasymbolLayer layer)
            : base(layer) {
            m_index = index;
            m_layer = layer;
        }
        #endregion

        #region IElement-Members

        #region IForwardKeyDescriptionElement Members

        [CategoryRes("Gebiet", AttributeOrder.Geometrie)]
        [LTPropertyRes("Gebietsnummer")]
        [TypeConverter(typeof(ShowOnlyPositiveTypeConverter))]
        public object Key {
            get {
                // The stored index is converted to the area ID through the level, so the key shown
                // is the area number rather than the internal position.
                return m_layer.Ebene.IndexToAreaID(m_index).ToString();
            }
        }
        #endregion
        public ILogicalLayer Layer {
            get {
                return m_layer;
            }
        }

        MGeoAreaTemplateEbene TemplateEbene {
            get {
                // Resolved anew on each access from the layer's level and template; the result is
                // null if the template level is not an MGeoAreaTemplateEbene.
                return m_layer.Ebene.GetMyTemplateEbene(m_layer.Template) as MGeoAreaTemplateEbene;
            }
        }


        #endregion

        #region IElementAreasymbol Members

        public RectangleF ParentPlacement {
            get {

                return TemplateEbene.GetAreasymbolGstv(m_index);
            }
            // Assignments are ignored; placement only changes through Move.
            set {
            }
        }
        #endregion

        #region IOutputBoundsSupport Members

        public RectangleF GetOutputBounds(OutputBoundsArgs args) {
            return ParentPlacement;
        }

        #endregion


        #region IPlaceable Members

        public bool AllowMove() {
            return true;
        }

        /// <summary>
        /// Shifts the symbol's anchor point by the offset, e.g. (10,10) with dx 2 and dy -1 becomes
        /// (12,9), and then moves the area's text by the same offset.
        /// </summary>
        public void Move(float dx, float dy) {
            RaiseInvalidated();
            RectangleF old = ParentPlacement;
            m_layer.WantModTemplate();
            PointF GSTV;
            ushort Darstellung;
            // Only the point is needed here; the display value read alongside it is not written
            // back.
            TemplateEbene.GetAreasymbol(m_index, out GSTV, out Darstellung);
            GSTV.X += dx;
            GSTV.Y += dy;
            TemplateEbene.SetAreasymbol(m_index, GSTV, 65535);
            InvalidatePartiallyVisible();
            RaiseInvalidated();

            m_layer.MoveAreaText(Index, new SizeF(dx, dy));
        }
        #endregion
        #region Eigenschaften

        #region Bearbeitung

        [TypeConverter(typeof(SymbolDarstellungConverter))]
        [LTPropertyRes("Darstellungstyp", Order = 10)]
        [CategoryRes("Darstellung", AttributeOrder.Darstellung)]
        [PropertyChangeActionNameRes("Fmt_AenderungDerSymboldarstellungVon_0_")]
        [SpecialPropertyValue((ushort)65535)]
        public ushort Darstellung {
            get {
                // The initial 0 is overwritten by the out parameter.
                ushort Darstellung = 0;
                PointF GSTV;
                TemplateEbene.GetAreasymbol(m_index, out GSTV, out Darstellung);
                return Darstellung;
            }
            set {
                // Reads the current value through the getter; an unchanged value returns before
                // any invalidation or template change.
                ushort alt = Darstellung;
                if (alt == value)
                    return;
                RaiseInvalidated();
                m_layer.WantModTemplate();

                MGeoAreaTemplateEbene newTE = TemplateEbene;

                // 65535 is the special value offered in the property grid; it asks the UI helper
                // to create a new display type from the current one.
                if (value == 65535) {
                    MSymboldarstellung alte = newTE.GetMyTemplate().GetSymboldarstellung(Darstellung);
                    value = Helper.UICreateNewDarstellung.CreateNewSymboldarstellung(m_layer, m_layer.Template, alte, m_layer);
                }
                // If the helper also yields 65535, nothing is written and no change event is
                // raised.
                if (value == 65535)
                    return;
                ushort intern;
                PointF GSTV;
                intern = 0; // Wert ist an dieser Stelle egal
                // The current point is read so that writing the new display type keeps the
                // symbol's position. Example: old display 5, new 3 writes (point, 3) and raises a
                // change from 5 to 3.
                TemplateEbene.GetAreasymbol(m_index, out GSTV, out intern);
                newTE.SetAreasymbol(m_index, GSTV, value);
                RaiseComponentPropertyChanged(this, "Darstellung", alt, value);
                RaiseInvalidated();
            }
        }
        #endregion

        #region IElement-Members

        /// <summary>
        /// Area symbols cannot be deleted; Deleted always reads false and ignores assignments.
        /// </summary>
        public bool CanDelete {
            get {
                return false;
            }
        }

        public bool Deleted {
            get {
                return false;
            }
            set {
            }
        }

        #endregion
        #endregion

        #region IMelraniaElement-Members

        public MGeographie GetMyGeo() {
            return m_layer.Ebene.GetMyGeo();
        }
        #endregion

        public override string ToString() {
            return "Symbol von " + m_layer.Ebene.GetSingName() + " " + m_layer.Ebene.GetTabletext(m_index);
        }

        #region IPolygonBound-Members

        public PolyPolygonF Shape {
            // The rectangle is converted to a polygon shape through PolyPolygonF's explicit
            // conversion.
            get { return (PolyPolygonF)ParentPlacement; }
        }

        #endregion
    }
}
