using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Aggregation.Layer.Internal;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System.Xml.Serialization;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Layer
{
    #region AggregationTextLayer
    
    /// <summary>
    /// Layer <b>AggregationTextLayer</b>: Anzeige von Schriftfeldern zu den Elementen eines <see cref="AggregationStructure"/>.
    /// <para>
    /// Für jedes Element aus <see cref="AggregationBaseLayer.CurrentDistrictKeys">AggregationStructure.CurrentDistrictKeys</see> (bzw. für DistrictKeys,
    /// wenn keine Gebietsprojektion verwendet wird) wird der Text angezeigt, der mit der Methode
    /// <see cref="AggregationStructure.GetAggregateName">AggregationStructure.GetAggregateName</see>([Element]) ermittelt wird.
    /// </para>
    /// <para>
    /// Die Position des Texts wird mit der virtuellen Methode <see cref="GetPlacement">GetPlacement</see> ermittelt.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// <b>Beziehung zu verwandten Klassen:</b>
    /// <para>
    /// Wenn die Einstellung <see cref="AggregationBaseLayer.GeometryAccess">GeometryAccess</see> der Struktur <see cref="Layer.AggregationLayer.Structure">AggregationLayer.Structure</see>
    /// <b>ReadGeometry1</b> ist, dann wird die Karte im Objekt <see cref="Layer.AggregationTextLayerBasic">AggregationTextLayerBasic</see> gezeichnet, obwohl
    /// die Klasse AggregationTextLayerBasic die Belegung von <see cref="Layer.AggregationLayer.Structure">Structure</see>
    /// als AggregationStructureBasic erwartet. Ansonsten wird die Karte im Objekt <see cref="Layer.AggregationTextLayer">AggregationTextLayer</see>
    /// gezeichnet. Dieses verarbeitet eine AggregationStructureGeometry mit dem Objekt <see cref="GeometryTable">GeometryTable</see>
    /// als Datenquelle.
    /// </para>
    /// </para>
    /// </remarks>
    /// <example><b>Beziehung der FeatureView-Klassen zu den AggregationStructure-Klassen:</b>
    /// <para><note type="table"> 
    /// feature view classes                          </term> <term> aggregation structure classes  </term></item><item><term> 
    /// AggregationBaseLayer/AggregationLayer         </term> <term> AggregationStructure            </term></item><item><term>
    /// AggregationTextLayer                          </term> <term> AggregationStructureGeometry    </term></item><item><term>
    /// - ModificationCommand                         </term> <term> - ModificationCommand           </term></item><item><term>
    /// - DistrictGeometryProvider                    </term> <term> intern                          </term></item><item><term>
    /// AggregationSymbolLayer                        </term> <term> AggregationStructureGeometry    </term></item><item><term>
    /// AggregationTextLayerBasic                     </term> <term> AggregationStructureBasic       </term></item><item><term>
    /// AggregationSymbolLayerBasic                   </term> <term> AggregationStructureBasic       </term></item><item><term>
    /// AggregationAreaLayer                          </term> <term> -------                         </term></item><item><term>
    /// AggregationDistrictLayer                      </term> <term> -------                         </term></item><item><term>
    /// AggregationStructureDesignLayerHelper.CreateLayer(...) </term> <term> -------
    /// </note></para></example>
    /// <seealso cref="Layer.AggregationLayer"/>
    /// <seealso cref="Layer.AggregationTextLayerBasic"/>
    /// <seealso cref="AggregationStructure"/>
    /// <seealso cref="AggregationStructureGeometry"/>
    /// <seealso cref="AggregationStructureBasic"/>
    /// <seealso cref="AggregationBaseLayer"/>
    /// <seealso cref="AggregationLayer"/>
    /// <seealso cref="AggregationTextLayerBasic"/>
    /// <seealso cref="AggregationAreaLayer"/>
    /// <seealso cref="AggregationDistrictLayer"/>
    [DefaultResourceClass(typeof(Layer_Resources))]
    public class AggregationTextLayer : AggregationBaseLayer, ILogicalAreatextLayer, ICloneable, IIconProvider, ILocationResetable
    {
        /// <summary>
        /// Textdarstellungsstil für diese Karte.
        /// </summary>
        protected ITextualStyle m_defStyle;
        private bool m_bIsPunktwolke = false;

        static AggregationTextLayer()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationTextLayer));

            // The shared format is a clone, so changing its flags and alignment does not alter the
            // GenericTypographic instance used by all callers. NoClip keeps text that runs past
            // the layout rectangle from being cut off.
            s_sfDefault = (StringFormat)StringFormat.GenericTypographic.Clone();
            s_sfDefault.FormatFlags |= StringFormatFlags.NoClip;
            s_sfDefault.Alignment = StringAlignment.Center;
            s_sfDefault.LineAlignment = StringAlignment.Center;

            try
            {
                // A missing registry value falls back to width 0. A value that cannot be read is
                // traced, and the width then stays at the default float value.
                s_initialOrgPosArrowWidth = XmlConvert.ToSingle(Registry.Default.ReadValue(@"Settings", @"OrgPosArrowInitialWidth", XmlConvert.ToString(0.0F)));
            }
            catch (System.Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        private static StringFormat s_sfDefault;
        private TextPointManager m_textPointManager = new TextPointManager();

        private int m_nLastUpdate = 0;
        private int m_nKuerzlicheUpdates = 0;

        /// <summary>
        /// Erzeugt das Objekt.
        /// </summary>
        public AggregationTextLayer()
        {
            // The style must exist before it is made scale dependent, and the arrow style must be
            // set before the adapter's PropertyChanged is hooked, so the adapter already
            // supervises that style.
            m_defStyle = CreateStyle();
            MakeStyleScaleDependent();
            StylePosArrowsInternal = DefaultOrgPosArrowStyle;
            m_psaStylePosArrows.PropertyChanged += new PropertyChangeAdapter.LTPropertyChangedEventHandler(StylePosArrows_PropertyChanged);
        }

        /// <summary>
        /// Dispose wird aufgerufen, wenn das Objekt nicht mehr benötigt wird.
        /// </summary>
        public override void Dispose()
        {
            // Unhooks the same handler that the constructor attached and drops the
            // DefaultStyleChanged subscribers, so the adapter and the listeners no longer keep
            // this layer alive.
            m_psaStylePosArrows.PropertyChanged -= new PropertyChangeAdapter.LTPropertyChangedEventHandler(StylePosArrows_PropertyChanged);
            if (m_defStyle != null)
            {
                m_defStyle.PropertyChanged -= new PropertyChangedEventHandler(m_defStyle_Changed);
            }
            this.DefaultStyleChanged = null;
            base.Dispose();
        }

        /// <summary>
        /// Liefert einen selbstverständlichen kurzen Namen, der für den <i>Ebenen-Baum</i> verwendet wird.
        /// <para>Der Name, der angibt was das Layer ist.</para>
        /// </summary>
        protected override string GetLayerGeometriesName
        {
            get
            {
                return Layer_Resources.Beschriftung;
            }
        }

        /// <summary>
        /// Erzeugt bzw. liefert das Element, das zum aktuellen Key der AggregationStructure gehört.
        /// </summary>
        /// <param name="key">Schlüssel</param>
        /// <returns>Neues <see cref="AggregationTextElement"/></returns>
        protected override ILayerElement CreateElement(object key)
        {
            return new AggregationTextElement(this, key);
        }

        /// <summary>
        /// Liefert die Art des ElementTyps des Layers.
        /// </summary>
        public override Type ElementType
        {
            get
            {
                return typeof(AggregationTextElement);
            }
        }

        /// <summary>
        /// <para>Wird aufgerufen, wenn sich der Schlüssel einer Schriftfeldkarte ändert.</para>
        /// </summary>
        protected override void OnDistrictKeyChanged(object oldKey, object newKey)
        {
            base.OnDistrictKeyChanged(oldKey, newKey);

            if (oldKey != null)
            {
                // An empty point means the label of the old key was never dragged. Only a dragged
                // position is carried over to the new key. If the new key is null, the dragged
                // position is simply dropped.
                PointF fptText = m_textPointManager.GetTextPoint(oldKey);
                if (!fptText.IsEmpty)
                {
                    m_textPointManager.RemoveTextPoint(oldKey);
                    if (newKey != null)
                    {
                        m_textPointManager.SetTextPoint(newKey, fptText);
                    }
                }
            }
        }

        /// <summary>
        /// Wird von <see cref="Structure"/> nach jeder Struktur-Änderung aufgerufen.
        /// </summary>
        /// <param name="r">Infos über die Änderung</param>
        protected override bool HandleAggregatesChanged(AggregatesChangedEventArgs r)
        {
            // A change of reference metadata alone is not passed on to the base handling, so the
            // layer does not redraw for it.
            if (r.HasReason(AggregatesChangedEventArgs.Reasons.ReferenceMetadataChanged))
            {
                return false;
            }
            // A label's text comes from its district's data, so a district removed or added is redrawn here.
            if (r.HasReason(AggregatesChangedEventArgs.Reasons.DistrictRemoved) || r.HasReason(AggregatesChangedEventArgs.Reasons.DistrictAdded))
            {
                return true;
            }
            return base.HandleAggregatesChanged(r);
        }

        /// <summary>
        /// Liefert die Fläche, die sich ändert, wenn die per <paramref name="e"/>
        /// übergegebenen Geometrien neu von der Datenquelle abgefragt worden sind.
        /// Bei überschriebenen AggregationStructureBase VIEWS sollte eventuell die Hook-Methode
        /// ComputeAggregationStructureGeometryChangedInvalidationArea(e) bzw. die Hook-Methode
        /// ComputeAggregationStructureBasicChangedInvalidationArea(e) überschrieben werden.
        /// </summary>
        /// <param name="e">Die von <see cref="Structure"/> übergebenen Ereignisdaten.</param>
        protected override IEnumerable<RectangleF> GetInvalidationArea(AggregatesChangedEventArgs e)
        {
            // With no list of changed aggregates, which areas changed is not known, so the whole
            // parent area is invalidated.
            if (e.ChangedAggregates == null)
            {
                yield return ParentPlacement;
                yield break;
            }
            int nCurTicks = Environment.TickCount;
            // Environment.TickCount wraps around, so the difference is taken as an absolute value.
            // Calls less than 10 ms apart count as a burst, and each call in a burst restarts the
            // window.
            int nTicksDiff = Math.Abs(nCurTicks - m_nLastUpdate);
            m_nLastUpdate = nCurTicks;
            // During a burst no per-key rectangles are returned. Once more than 20 calls in a row
            // have come in quick succession, the whole parent area is invalidated instead. Calls 1
            // to 20 of a burst invalidate nothing themselves.
            if (nTicksDiff < 10)
            {
                m_nKuerzlicheUpdates++;
                if (m_nKuerzlicheUpdates > 20)
                {
                    yield return ParentPlacement;
                }
                yield break;
            }
            else
            {
                // A gap of 10 ms or more ends the burst, so the counter starts again from zero.
                m_nKuerzlicheUpdates = 0;
            }

            foreach (object key in e.ChangedAggregates)
            {
                if (key == null)
                {
                    continue;
                }

                if (Structure.StructureType == AggregationStructure.AggregationStructureTypes.Locations)
                {
                    // UnDistriktCompound-Layer gibt es im Moment nicht, darum nehe wir die Schriftfeldlayer-Symbolkoordinate als Basis,
                    // nicht die Flächengeometrie
                    yield return ((IRectBound)CreateElement(key)).ParentPlacement;
                }
                else if (!Structure.IsAreaShapeCalculated(key))
                {
                    yield return ParentPlacement;
                }
                else
                {
                    yield return ((IRectBound)CreateElement(key)).ParentPlacement;
                }
            }
        }

        private AreaTextPaintHandler m_areatextpaint;
        /// <summary>
        /// Dieses Ereignis tritt auf direkt bevor ein Text gezeichnet wird.
        /// </summary>
        public AreaTextPaintHandler AreaTextPaint
        {
            get => m_areatextpaint;
            set => m_areatextpaint = value;
        }

        /// <summary>
        /// Liefert, ob die horizontale Ausrichtung des Textstils geändert werden darf.
        /// </summary>
        protected virtual bool AllowChangeTextualStyleAlignment()
        {
            return true;
        }

        /// <summary>
        /// Wird für den Stil der Schriftfeldkarte kein expliziter Stil angegeben, dann  wird Stil verwendet,
        /// der dieser Methode erstellt. Es wird ein Stil erstellt, der das Format (GraphicsUnits etc.) der Datenquelle verwendet,
        /// die zum Erstellungs-Server gehört.
        /// </summary>
        /// <returns>Stilkopie</returns>
        protected virtual ITextualStyle CreateStyle()
        {
            BasicTextualStyle2 style = new BasicTextualStyle2();
            style.ShowEditHorizontalAlignment = AllowChangeTextualStyleAlignment();
            style.Unit = Units.metric;
            style.AllowUserEditVisibility = true;
            return style;
        }

        /// <summary>
        /// Gibt den Stil an, der für den Text verwendet wird, der keinen einzelnen Textstil angegeben hat.
        /// Die StilUnits und StyleFilter des übergebenen Stils hat anschließend Gültigkeit.
        /// </summary>
        /// <exception cref="ArgumentException">Die Eigenschaft wurde nicht mit einem verwendbaren ITextualStyle belegt.</exception>
        /// <remarks>
        /// Beim Zeichnen des Inhalts des Schriftfeldlayers wird eine Kopie des übergeben ITextualStyle-Objekts erstellt.
        /// Jeder geänderte ITextualStyle erzwingt, dass alle darunterliegenden Layerkarten neu gezeichnet werden müssen.
        /// </remarks>
        public IStyle DefaultStyle
        {
            get
            {
                InitStyle(m_defStyle);
                return m_defStyle;
            }
            set
            {
                // Null is rejected here too, because a null value is not an ITextualStyle.
                if (!(value is ITextualStyle))
                {
                    throw new ArgumentException("Style must be an ITextualStyle");
                }
                if (value == m_defStyle)
                {
                    return;
                }
                // Detaches from the old style first, so edits made to a replaced style no longer
                // invalidate this layer.
                if (m_defStyle != null)
                {
                    m_defStyle.PropertyChanged -= new PropertyChangedEventHandler(m_defStyle_Changed);
                }
                m_defStyle = value as ITextualStyle;
                MakeStyleScaleDependent();
                if (m_defStyle != null)
                {
                    m_defStyle.PropertyChanged += new PropertyChangedEventHandler(m_defStyle_Changed);
                }
                RaiseScaleDependentStylesChanged();
                RaiseInvalidated();
                this.RaiseDefaultStyleChanged();
            }
        }

        /// <summary>
        /// Get the scale adapted size of the default style.
        /// </summary>
        /// <returns>Return the size from the default style, or <c>0.0f</c> if no ITextualStyle is available.</returns>
        public float GetScaleAdaptedDefaultStyleSize(IStylingContext stylingContext)
        {
            // Returns 0 when there is no styling context. The clip margins in Draw then collapse
            // to the bare clip bounds.
            if (this.DefaultStyle is ITextualStyle style && stylingContext != null)
            {
                return stylingContext.ToOutputSize(style.Font.Size, style.Unit);
            }
            return 0;
        }

        private void m_defStyle_Changed(object sender, PropertyChangedEventArgs e)
        {
            RaiseInvalidated();
            this.RaiseDefaultStyleChanged();
        }

        /// <summary>
        /// Es kann verfolgt werden, ob sich der Default-Style ändert.
        /// </summary>
        internal event EventHandler DefaultStyleChanged;

        private void RaiseDefaultStyleChanged()
        {
            if (this.DefaultStyleChanged != null)
            {
                this.DefaultStyleChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn eine andere Struktur verwendet wird.
        /// </summary>
        protected override void OnStructureChanged(AggregationStructure oldStructure, AggregationStructure newStructure)
        {
            base.OnStructureChanged(oldStructure, newStructure);
        }

        internal TextPointManager TextPointManager
        {
            get { return m_textPointManager; }
        }

        internal PointF GetPlacement(object key, IStylingContext stylingContext)
        {
            // A stored dragged position always wins over the computed default placement. An empty
            // point means no drag is stored.
            PointF pt = m_textPointManager.GetTextPoint(key);
            if (!pt.IsEmpty)
            {
                return pt;
            }
            return GetDefaultPlacement(key, stylingContext);
        }

        /// <summary>
        /// Getter: Liefert den Fusspunkt des Schriftfelds für das Element mit dem Schlüssel <paramref name="key"/>.
        /// Ist der Text verschoben, kann der Text an einer anderen Stelle angezeigt werden.
        /// Ist der zurückgelieferte Wert <see cref="PointF.Empty"/>, dann wird der Text nicht angezeigt.
        /// <para>
        /// Mit dieser Methode kann eigene Schriftfeldpositionierunglogik implementiert werden. Die Methode
        /// wird immer dann aufgerufen, wenn für das Element keine verschobene Textposition gespeichert ist.
        /// </para>
        /// </summary>
        /// <param name="key">Unverbindliche Kennung des Elements.</param>
        /// <param name="stylingContext"></param>
        protected virtual PointF GetDefaultPlacement(object key, IStylingContext stylingContext)
        {
            return GetDefaultPlacement(key);
        }

        /// <summary>
        /// Getter: Liefert den Fusspunkt des Schriftfelds für das Element mit dem Schlüssel <paramref name="key"/> in
        /// Weltkoordinaten. Wenn der gegebene Schlüssel kein Element findet, liefert die Funktion <see cref="PointF.Empty"/>.
        /// Verschiebungen des Texts werden nicht berücksichtigt.
        /// </summary>
        /// <param name="key">Kennung des Elements, dessen Fusspunkt geliefert werden soll.</param>
        protected PointF GetDefaultPlacement(object key)
        {
            // For point clouds the centroid of the area shape is used. A missing shape, or an
            // empty shape with no points, yields an empty point, and the label is then not drawn.
            if (m_bIsPunktwolke)
            {
                PolyPolygonF shape = GetAreaShape(key);
                if ((shape == null) || ((shape.IsEmpty) && (shape.TotalPointCount == 0)))
                {
                    return PointF.Empty;
                }
                return shape.Centroid;
            }
            else
            {
                return GetAreaRepresentativePoint(key);
            }
        }

        /// <inheritdoc cref="GetDefaultPlacement(object, IStylingContext)"/>
        internal PointF ExternalGetDefaultPlacement(object key, IStylingContext stylingContext)
        {
            return GetDefaultPlacement(key, stylingContext);
        }

        /// <summary>
        /// Returns the text point of an area, <see cref="PointF.Empty"/> if area is not available.
        /// <para>
        /// When the text point was dragged, returns the dragged position, otherwise use
        /// the default text point
        /// 
        /// </para>
        /// </summary>
        internal PointF ExternalGetTextPoint(object key)
        {
            PointF pt = m_textPointManager.GetTextPoint(key);
            if (!pt.IsEmpty)
            {
                return pt;
            }
            return GetDefaultPlacement(key);
        }

        /// <summary>
        /// Gibt ein zu verwendendes Stringformat aus.
        /// </summary>
        /// <param name="key">Aggregatsschlüssel.</param>
        /// <param name="stylingContext"></param>
        /// <returns>String-Formatierung.</returns>
        protected virtual StringFormat GetStringFormat(object key, IStylingContext stylingContext)
        {
            return s_sfDefault;
        }

        private string GetText(object key)
        {
            return Structure.GetAggregateName(key);
        }

        /// <summary>
        /// Liefert die letztendliche Zeichenkette für ein Element.
        /// </summary>
        /// <param name="key">Element key</param>
        protected string GetEffectiveText(object key)
        {
            string strText = GetText(key);
            // The paint handler may replace the text. It only runs for keys the index mapper
            // knows, that is index 0 or above. Any exception falls back to the plain aggregate
            // name.
            if (this.AreaTextPaint != null)
            {
                try
                {
                    int ndx = Structure.KeyToIndexMapper.KeyToIndex(key);
                    if (ndx >= 0)
                    {
                        // The cast to uint is safe because ndx has just been checked to be 0 or
                        // above.
                        AreaTextPaintEventArgs textEventArgs = new AreaTextPaintEventArgs(key.ToString(), (uint)ndx);
                        textEventArgs.Text = strText;
                        this.AreaTextPaint(this, textEventArgs);
                        strText = textEventArgs.Text;
                    }
                }
                catch
                {
                    // Irgendwas hat nicht funktioniert, aber dann nehmen wir halt den DefaultText...
                }
            }
            return strText;
        }

        internal PointF GetDefaultTextPoint(object key)
        {
            return this.GetPlacement(key, this.LastStylingContext);
        }

        /// <summary>
        /// <para>Liefert die Begrenzung des Schriftfelds in Weltkoordinaten.</para>
        /// </summary>
        protected internal virtual RectangleF GetTextBounds(object key, IStylingContext stylingContext)
        {
            // Reading DefaultStyle runs InitStyle on m_defStyle before the field is measured.
            if (DefaultStyle == null)
            {
                return RectangleF.Empty;
            }

            using (MeasurementGraphicsAccess access = new MeasurementGraphicsAccess())
            {
                if (m_defStyle == null)
                {
                    return RectangleF.Empty;
                }

                SizeF size = stylingContext.MeasureString(access.Graphics, GetEffectiveText(key), m_defStyle.Font, m_defStyle.Unit);
                RectangleF rc = new RectangleF(PointF.Empty, size);
                StringFormat sf = GetStringFormat(key, stylingContext);

                PointF pt = GetPlacement(key, stylingContext);
                if (pt.IsEmpty)
                {
                    return RectangleF.Empty;
                }
                // The text size is measured with the default font and centred on the placement
                // point. A 40×10 label at (100,50) spans 80..120 × 45..55.
                rc = rc.CenterOn(pt);
                return rc;
            }
        }

        /// <summary>
        /// Liefert <b>true</b>, wenn das Verschieben des Fusspunkts für das Schriftfeld für dieses Element zulässig ist.
        /// </summary>
        protected internal virtual bool AllowMoveText()
        {
            return true;
        }

        /// <summary>
        /// Verschiebt den <see cref="GetPlacement">Fusspunkt</see> des Schriftfelds um den gegebenen Betrag.
        /// </summary>
        /// <param name="key">Element</param>
        /// <param name="dx">x-Delta in Weltkoordinaten.</param>
        /// <param name="dy">y-Delta in Weltkoordinaten.</param>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> ist null (Nothing).</exception>
        protected internal virtual void MoveText(object key, float dx, float dy)
        {
            // Invalidates before and after the move, so both the old and the new label area get
            // redrawn.
            RaiseInvalidated(this, GetTextBounds(key, LastStylingContext));
            // The delta is added to the current effective position, dragged or default, and the
            // result is always stored as a dragged point.
            PointF pt = GetPlacement(key, LastStylingContext);
            pt.X += dx;
            pt.Y += dy;
            m_textPointManager.SetTextPoint(key, pt);
            RaiseInvalidated(this, GetTextBounds(key, LastStylingContext));
        }

        internal void ResetPlacement(object key)
        {
            m_textPointManager.RemoveTextPoint(key);
        }

        /// <summary>
        /// Liefert, ob der Punkt <paramref name="fpt"/> sicher außerhalb des Textes für das Element <paramref name="key"/>
        /// liegt. Diese Methode ermöglicht es bei sehr vielen Aufrufen aus <see cref="GetPickedKeys"/> heraus,
        /// sehr schnell auf Ausschluss zu testen. Ableitungen können hier eigene Vortests implementieren.
        /// <para/>
        /// Die Implementierung in dieser Klasse liefert immer <b>false</b>.
        /// </summary>
        /// <param name="fpt">Zu prüfender Positionspunkt.</param>
        /// <param name="stylingContext"></param>
        /// <param name="key">Schlüssel des Elements.</param>
        /// <param name="isDefaultPlacement">Gibt an, ob für das Element keine verschobene Textposition gespeichert ist.</param>
        protected virtual bool PretestIsOutsideText(PointF fpt, IStylingContext stylingContext, object key, bool isDefaultPlacement)
        {
            return false;
        }

        private bool IntlPretestIsOutsideText(PointF fpt, IStylingContext stylingContext, object key)
        {
            PointF fptSymb = m_textPointManager.GetTextPoint(key);
            return (this.PretestIsOutsideText(fpt, stylingContext, key, fptSymb.IsEmpty));
        }

        /// <summary>
        /// Ermittelt die Aggregatsschlüssel der Geometrien, die durch den angegebenen
        /// Pickpunkt-Parameter gepickt werden.
        /// </summary>
        /// <param name="pickArgs">Parameter, in denen die Pickingsparameter für den Layer festgelegt sind.</param>
        protected override ArrayList GetPickedKeys(PickArgs pickArgs)
        {
            ArrayList als = new ArrayList();
            if (Structure == null)
            {
                return base.GetPickedKeys(pickArgs);
            }

            // Fully transparent solid text and invisible text cannot be picked, so an empty list
            // is returned.
            if (DefaultStyle is BasicTextualStyle dst)
            {
                if (dst.Brush is SolidBrush sb)
                {
                    if (sb.Color.A == 0)
                    {
                        // Durchsichtige Schrift gibt es auch...
                        return als;
                    }
                }
            }

            if ((DefaultStyle is BasicTextualStyle st) && (!st.IsVisible()))
            {
                return als;
            }

            foreach (ILayerElement layerElement in Structure.Elements)
            {
                object key = layerElement.Key;

                // A cheap pretest runs before the costly text measurement. The base implementation
                // never excludes anything.
                if (IntlPretestIsOutsideText(pickArgs.Point, pickArgs.StylingContext, key))
                {
                    continue;
                }

                RectangleF rcText = GetTextBounds(key, pickArgs.StylingContext);
                if (rcText.Contains(pickArgs.Point))
                {
                    als.Add(key);
                }
            }

            return als;
        }

        /// <summary>
        /// Zeichnet den Inhalt der Karte.
        /// </summary>
        /// <param name="drawArgs">Zeichnungs-Parameter</param>
        public override void Draw(DrawArgs drawArgs)
        {
            Draw(drawArgs, (object key) => true, (object key) => GetPlacement(key, drawArgs.StylingContext),
                (object key) => GetStringFormat(key, drawArgs.StylingContext), 1.0F);
        }

        /// <summary>
        /// Ein Gruppenschriftfeld wird am Ort des DBNull-Aggregats gezeichnet. Soll es gezeichnet werden?
        /// </summary>
        public bool LabelDistrictDBNull { get; set; } = false;

        /// <summary>
        /// Liefert, ob der Text <paramref name="key"/> gezeichnet werden soll.
        /// </summary>
        protected virtual bool IsTextVisible(object key, PointF fpt, IStylingContext stylingContext)
        {
            PointF fptAgg = GetDefaultPlacement(key, stylingContext);
            if (fptAgg.IsEmpty)
            {
                return false;
            }
            if (Mask == null)
            {
                return true;
            }

            var result = AggregationBaseLayer.IsElementInMask(Structure, Mask, key);
            if (result != ElementPartiallyVisibleStates.DontKnow)
            {
                return result != ElementPartiallyVisibleStates.Invisible;
            }

            return MaskedElementVisibility.IsVisible(Mask, fptAgg, fpt,
                MaskedElementVisibilityOptions.RequirePointsAcuteAngledToWindowAxisVisible
                             | MaskedElementVisibilityOptions.RequirePointsObtuseAngledToWindowAxisVisible
                             | MaskedElementVisibilityOptions.RequirePointsSideToWindowAxisVisible);
        }

        /// <inheritdoc cref="AggregationTextLayer.Draw(DrawArgs)"/>
        internal void Draw(DrawArgs drawArgs, FilterDrawTextFunc fdt, DrawTextGetPositionFunc dtgp,
            StringFormatForKeyFunc sfff, float fScale = 1.0F)
        {
            // The styling context is recorded before any early return, because MoveText and
            // GetDefaultTextPoint depend on it later.
            LastStylingContext = drawArgs.StylingContext;

            if ((m_defStyle == null) || (!m_defStyle.IsVisible()))
            {
                return;
            }

            if (!IsVisibleScaleDependent(drawArgs.StylingContext, DefaultStyle))
            {
                return;
            }

            IGraphics g = drawArgs.Graphics;
            bool bClipEmpty = g.Clip.IsEmpty(g);
            RectangleF rcClip = g.ClipBounds;
            bool bClipInitialized = false;
            // The vertical clip band is widened by one font height per text line on each side, so
            // labels whose anchor lies just outside the clip are still drawn. Three lines are
            // assumed until the first label is seen.
            int nYLines = 3;
            float fHighComp = GetScaleAdaptedDefaultStyleSize(drawArgs.StylingContext);
            float fYClipTop = rcClip.Top - fHighComp * nYLines;
            float fYClipBottom = rcClip.Bottom + fHighComp * nYLines;
            Matrix mtr = g.Transform.Inverted();
            float fScalePen = mtr.TransformSize(1.0F) * fScale;
            Pen pen = new Pen(Drawing.Color.Gray, 0.0F);
            // Drawing uses a clone of the style, so the font resized below never changes the
            // stored default style.
            BasicTextualStyle2 basty = (m_defStyle as ICloneable).Clone() as BasicTextualStyle2;
            var fontBase = basty?.Font;

            if (sfff == null)
            {
                sfff = (object key) => GetStringFormat(key, drawArgs.StylingContext);
            }

            foreach (object key in Structure.CurrentDistrictKeys)
            {
                if ((fdt != null) && (!fdt(key)))
                {
                    continue;
                }

                if ((!LabelDistrictDBNull) && (key is DBNull))
                {
                    continue;
                }

                PointF fpt = (dtgp == null) ? GetPlacement(key, drawArgs.StylingContext) : dtgp(key);
                if (fpt.IsEmpty)
                {
                    continue;
                }

                if (!IsTextVisible(key, fpt, drawArgs.StylingContext))
                {
                    continue;
                }

                // When the clip is empty the band test is skipped and every label is drawn. Only Y
                // is tested; X is not.
                if (!(bClipEmpty || ((fpt.Y >= fYClipTop) && (fpt.Y <= fYClipBottom))))
                {
                    continue;
                }

                string str = GetEffectiveText(key);
                if (string.IsNullOrEmpty(str))
                {
                    continue;
                }

                // The band is recomputed once, from the line count of the first label that is
                // drawn. Labels later in the loop that have more lines still use that first count.
                if (!bClipInitialized)
                {
                    bClipInitialized = true;
                    nYLines = str.GetOccurenceCount("\n") + 1;
                    fYClipTop = rcClip.Top - fHighComp * nYLines;
                    fYClipBottom = rcClip.Bottom + fHighComp * nYLines;
                }

                // The arrow is drawn before the text, so the text paints over it.
                DrawOrgPosArrow(drawArgs, key);

                Mirroring mirroring = new Mirroring();
                Brush br = m_defStyle.Brush;
                StringFormat strf = sfff(key);
                try
                {
                    // EndMirror in the finally block always restores the graphics, even if drawing
                    // fails. Drawing errors are traced per label, so one failing label does not
                    // stop the rest.
                    mirroring.BeginMirror(g, fpt);

                    try
                    {
                        ITextualStyleDrawSupport ttft = basty as ITextualStyleDrawSupport;

                        if(ttft != null)
                        {
                            var args = new TextualStyleDrawArgs(g, str, fpt);
                            args.StylingContext = drawArgs.StylingContext;
                            args.OverrideBrush = br;
                            args.OverrideVerticalAlignment = strf.LineAlignment;
                            args.OverrideHorizontalAlignment = strf.Alignment;

                            ttft.DrawString(args);
                        }
                        else
                        {
                            // Without draw support, the font is converted to world units at output
                            // size. Each label converts from the original font of the clone, so
                            // the size does not build up from label to label.
                            basty.Font = fontBase.GetWithNewSize(drawArgs.StylingContext.ToOutputSize(fontBase.Size, basty.Unit), GraphicsUnit.World);
                            basty.Brush = br;
                            basty.DrawString(g, str, fpt, strf, 1.0F, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceError(ex, true);
                    }
                }
                finally
                {
                    mirroring.EndMirror(g);
                }
            }
            pen.Dispose();
        }

        /// <summary>
        /// Liest die gesamten Daten aus dem angegebenen XML-Node.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="reader"/> ist null (Nothing).</exception>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            LabelDistrictDBNull = rh.GetAttribute("LabelDistrictDBNull", this.LabelDistrictDBNull);
            rh.AddCustomHandler("TextPointManager", m_textPointManager.ReadXml);
            rh.ReadElements(base.ReadXml);
            // Die Trennung Read/Prop ist hier erforderlich, weil im Designer beim Erstellen der ersten Karte die Property DefaultStyle
            // vom PropertyGrid abgefragt wird, noch bevor der XmlNode gelesen wurde. Dann hat man keinen Wert und der alte Wert wird überschrieben.
            m_defStyle = rh.Read("Style", m_defStyle) as ITextualStyle;
            MakeStyleScaleDependent();
            BasicTextualStyle2 ts = m_defStyle as BasicTextualStyle2;
            if (ts != null)
            {
                ts.ShowEditHorizontalAlignment = AllowChangeTextualStyleAlignment();
            }

            StylePosArrowsInternal = rh.Read("StyleOrgPosArrows", StylePosArrowsInternal) as ILinearStyle;

            m_showOrgPosManager = rh.Read("ShowOrgPosManager", m_showOrgPosManager) as DrawOrgPosManager;
        }

        /// <summary>
        /// Schreibt den Inhalt dieser Karte in den Ausgabestrom.
        /// </summary>
        /// <param name="writer">Zielstrom.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper rh = new LTXmlWriterHelper(writer);
            rh.WriteAttributeString("LabelDistrictDBNull", this.LabelDistrictDBNull);
            rh.WriteBaseClass(base.WriteXml);
            rh.Write("Style", m_defStyle);
            rh.Write("StyleOrgPosArrows", StylePosArrowsInternal);
            rh.Write("TextPointManager", m_textPointManager, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
            rh.Write("ShowOrgPosManager", m_showOrgPosManager);
        }

        /// <summary>
        /// Gives the default style to the next layer.
        /// </summary>
        /// <returns>Default style</returns>
        protected override IStyle GetDefaultStyle()
        {
            return DefaultStyle;
        }

        /// <summary>
        /// Gives the default style to the next layer.
        /// </summary>
        /// <param name="st">new default style</param>
        protected override void SetDefaultStyle(IStyle st)
        {
            var oldStyle = m_defStyle;

            m_defStyle = st as ITextualStyle;

            RaiseComponentPropertyChanged("DefaultStyle", oldStyle, DefaultStyle);
            RaiseScaleDependentStylesChanged();
        }

        /// <summary>
        /// Liefert ein <see cref="IImage"/> des Layers, das im Layer-Select-Control des Maps-Controls als Ikon des Layers angezeigt wird.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual IImage GetIcon(IconProviderArgs args)
        {
            var b = (IBitmap)IconSupport.GetIcon(DefaultStyle, args, false);
            IconHelper.AddStrukturBitmaps(b, this.Structure);
            return b;
        }

        private string _TextPointManagerState
        {
            // Parameterlose Serialisierung...
            get
            {
                // An empty manager serializes as null, and setting null clears the manager. The
                // two therefore round-trip.
                if (m_textPointManager == null || (m_textPointManager.Count == 0))
                {
                    return null;
                }
                else
                {
                    var st = ObjectToStringConverter.ToXmlString(m_textPointManager, ServiceProvider);
                    return st;
                }
            }
            set
            {
                if (value == null)
                {
                    m_textPointManager.Clear();
                }
                else
                {
                    ObjectToStringConverter.FromXmlString(value, m_textPointManager, ServiceProvider);
                }
                this.RaiseInvalidated();
            }
        }

        #region Reset-Methods

        /// <summary>
        /// Setzt voraus, dass die Funktion <see cref="ResetLocations(Boolean)"/> aufgerufen werden kann, gibt also <c>true</c> zurück.
        /// </summary>
        public bool CanResetLocations()
        {
            return true;
        }

        /// <summary>
        /// Diese Methode von der Schnittstelle <see cref="ILocationResetable"/> setzt die Schriftfeldpositionsliste zurück. Die
        /// Positionen von Schriftfeldern, die vom Anwender verschoben wurden, wird gelöscht. Die ursprünglichen Positionen
        /// von Schriftfeldern werden zurückgesetzt. So erscheint anschließend der Schriftfeldlayer, so als wäre er unmittelbar nach
        /// dem Laden der Karte gezeichnet worden.
        /// </summary>
        public bool ResetLocations()
        {
            return this.ResetLocations(true);
        }

        /// <inheritdoc cref="ResetLocations()"/>
        /// <param name="bNurFreigegebene">
        /// Wenn <c>true</c>, werden nur die Positionen von Schriftfeldern zurückgesetzt, deren Schriftfelder verschoben wurde, aber HoldPosition nicht gesetzt ist.
        /// Wenn <c>false</c>, werden die Positionen aller Schriftfelder zurückgesetzt.
        /// </param>
        public bool ResetLocations(bool bNurFreigegebene)
        {
            if (!bNurFreigegebene)
            {
                // Clearing everything raises neither a property change nor an invalidation.
                m_textPointManager.Clear();
                return true;
            }

            // Despite the parameter's doc, the points kept are those of elements whose
            // PreventGrowing lock is set. All other dragged points are removed.
            var allowedKeys = this.Structure.Elements.Cast<AggregationStructureElement>().Where(lel => lel.PropSperrung.PreventGrowing).Select(lel => lel.Key);
            HashSet<object> keySet = new HashSet<object>(allowedKeys);

            // The state is captured before and after the removal, so change notification and
            // redraw only happen when something was actually removed.
            string _TextPointManagerStateOld = this._TextPointManagerState;

            foreach (ILayerElement element in this.Structure.Elements)
            {
                if (!keySet.Contains(element.Key))
                {
                    m_textPointManager.RemoveTextPoint(element.Key);
                }
            }

            string _TextPointManagerStateNew = this._TextPointManagerState;

            if (!object.Equals(_TextPointManagerStateOld, _TextPointManagerStateNew))
            {
                this.RaiseComponentPropertyChanged("_TextPointManagerState", _TextPointManagerStateOld, _TextPointManagerStateNew);
                this.RaiseInvalidated();
            }
            return true;
        }

        #endregion Reset-Methods

        #region stylePosArrows

        /// <summary>
        /// Each read builds a new style object, so layers never share a default arrow style.
        /// </summary>
        private static ILinearStyle DefaultOrgPosArrowStyle
        {
            get
            {
                var bstSearchDistrictBoundary = new BasicLinearStyle();
                bstSearchDistrictBoundary.Pen = new Pen(Drawing.Color.Black, s_initialOrgPosArrowWidth);
                bstSearchDistrictBoundary.ForbiddenModifications = BasicLinearStyle.Modifications.None;
                bstSearchDistrictBoundary.BackgroundColor = Drawing.Color.Transparent;

                bstSearchDistrictBoundary.Name = Layer_Resources.PfeileZurOriginalposition;

                return bstSearchDistrictBoundary;
            }
        }

        /// <summary>
        /// Anfängliche Linienbreite der Pfeile zur Originalposition.
        /// </summary>
        private static float s_initialOrgPosArrowWidth;

        private PropertyChangeAdapter m_psaStylePosArrows = new PropertyChangeAdapter();
        ILinearStyle m_styleOrgPosArrows;

        /// <summary>
        /// Clear and get at the same time
        /// </summary>
        public ILinearStyle StylePosArrowsInternal
        {
            get { return m_styleOrgPosArrows; }
            set
            {
                if (m_styleOrgPosArrows == value)
                {
                    return;
                }
                var oldVal = m_styleOrgPosArrows;
                m_styleOrgPosArrows = value;
                m_psaStylePosArrows.SupervisedObject = m_styleOrgPosArrows;
                RaiseComponentPropertyChanged("StylePosArrowsInternal", oldVal, StylePosArrowsInternal);
            }
        }
        private void StylePosArrows_PropertyChanged(object sender, LTPropertyChangedArgs args)
        {
            RaiseChildComponentPropertyChanged(sender, args.PropertyName, ((LTPropertyChangedArgs<object>)args).OldValue, ((LTPropertyChangedArgs<object>)args).NewValue);
            // A change in arrow style only forces a redraw when some arrows are being shown.
            if (this.ShowOrgPosManager.Count > 0)
            {
                this.RaiseInvalidated();
            }
        }

        /// <summary>
        /// Darstellung der Pfeile zur Originalposition des Schriftfelds
        /// </summary>
        [CategoryResAttribute("Originalpositionsanzeige")]
        [LtNestedObject]
        public ILinearStyle StylePosArrows
        {
            get { return StylePosArrowsInternal; }
            set { StylePosArrowsInternal = value; }
        }

        DrawOrgPosManager m_showOrgPosManager = new DrawOrgPosManager();

        internal DrawOrgPosManager ShowOrgPosManager => m_showOrgPosManager;

        private void DrawOrgPosArrow(DrawArgs drawArgs, object key)
        {
            if (!this.ShowOrgPosManager.GetShowOrgPosArrow(key))
            {
                return;
            }
            var basicStyle = this.StylePosArrows as BasicLinearStyle;
            if (basicStyle == null)
            {
                return;
            }
            var ptText = this.GetPlacement(key, drawArgs.StylingContext);
            var ptArea = this.GetDefaultPlacement(key, drawArgs.StylingContext);
            // No arrow is drawn when the label sits at its default spot.
            if (object.Equals(ptText, ptArea))
            {
                return;
            }
            var gr = drawArgs.Graphics;
            // The element's own area is excluded from the clip while the line is drawn, and the
            // previous clip is restored afterwards even on error.
            var clipOld = gr.SaveClip();
            var region = gr.DrawingFactory.CreateRegion(((IRectBound)this.Elements[key]).ParentPlacement);
            try
            {
                gr.ExcludeClip(region);
                basicStyle.DrawLine(gr, drawArgs.StylingContext, ptText, ptArea);
            }
            finally
            {
                gr.RestoreClip(clipOld);
                (region as IDisposable)?.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Wird bei der Komponente aufgerufen, wenn die Projektion geändert
        /// wird. Der Textstil wird skaliert und die verschobenen Textpositionen
        /// werden in die neue Projektion umgerechnet.
        /// </summary>
        /// <param name="htFrom">Herkunftsgebietsprojektion, <b>null</b>, wenn keine Gebietsprojektion besteht.</param>
        /// <param name="htTo">Zielgebietsprojektion, die Einstellung erfolgt.</param>
        /// <param name="scaleX">X-Skalierung.</param>
        /// <param name="scaleY">Y-Skalierung.</param>
        protected override void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY)
        {
            base.OnProjectionChanged(htFrom, htTo, scaleX, scaleY);

            if (m_defStyle != null)
            {
                m_defStyle.Scale(scaleX, scaleY);
            }

            // Dragged positions are stored in world coordinates, so they have to be moved into the
            // new projection. The default placements are derived afresh and need no conversion.
            Projection.Projection projFromTo = ProjectionCache.Instance.Get(htFrom, htTo);
            if (!projFromTo.IsIdentity)
            {
                this.m_textPointManager.TransformAll(pt => projFromTo.Transform(pt));
            }
        }

        internal delegate bool FilterDrawTextFunc(object obj);
        internal delegate PointF DrawTextGetPositionFunc(object obj);
        internal delegate StringFormat StringFormatForKeyFunc(object key);
    }
    #endregion AggregationTextLayer
}
