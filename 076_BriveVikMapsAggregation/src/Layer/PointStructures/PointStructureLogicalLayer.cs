/*
 * Presents the elements of a physical point structure as a map layer, optionally reprojected into
 * the layer's own ProjectionSettings, and exposes them to picking, masking, styling, macros,
 * scripting and XML persistence. Assigning PointStructure detaches handlers from the previous
 * structure, attaches to the new one, rebuilds macro support and raises ready and physical-map
 * events; Ready simply means a structure is assigned. The projection object and the
 * coordinates-per-meter factor are cached lazily and cleared whenever the structure or
 * ProjectionSettings changes. Derived classes supply picking, element creation, drawing and the
 * default style through the abstract and virtual members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Collections;
using BriveVik.Maps.Aggregation.Elements.PointStructures;
using BriveVik.Maps.Aggregation.Layer.MacroSupport;
using BriveVik.Maps.Aggregation.Layer.MacroSupport.ScriptingContexts;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures.Masks;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Scaling;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Collections;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Layer.PointStructures;

/// <summary>
/// Most members tolerate a missing PointStructure by returning null, empty or doing nothing, but
/// the internal per-key helpers dereference it directly and expect the layer to be Ready.
/// </summary>
public abstract class PointStructureLogicalLayer : ILogicalLayer, IGeographicStructure, IRectBound, IXmlSerializable, ICloneable,
    ISimpleMaskable, IPickSupport, IDisposable, IKeyChangePossible, IAreaBasedMacroSupport, IMacroSupport, ITagExpander,
    ILocalizableMacroSupport, IListSource, IPhysicalMapBound, IExternalResourceDependent, IHasStyle, IMetricStyleSupport,
    IGeoProjectionSupport, ISupportsScaleSignaturesSizes, IHasScaleDependentStyles, IZoomDependentPainter, IPhysicalKey,
    IServiceProvider, IServiceProviderSite, IScriptingContextProviderProperty, IElementScriptingProvider
{
    private PointStructureBase m_pointStructure; // the physical parent
    /// <summary>
    /// Created on the first read of Elements while Ready and reused after that.
    /// </summary>
    private ILayerElements m_elems; // the visible layer elements
    private IMask m_mask;
    /// <summary>
    /// Derived from Mask on each non-null assignment and preferred over Mask when visibility is
    /// tested.
    /// </summary>
    private IMask m_alternativeMask;
    private PointStructureMacroSupport m_macroSupport;

    private Projection.Projection m_proj;
    private SpatialReference m_projectionSettings;
    /// <summary>
    /// Null means not yet computed; cleared together with m_proj by InvalidateProjectionObject.
    /// </summary>
    private double? _coordinatesPerMeter;
    /// <summary>
    /// Snapshot of the default style taken just before a scale-dependent style edit, reported as
    /// the old value once the edit finishes, then cleared.
    /// </summary>
    private object m_curStyle;
    /// <summary>
    /// Stays null until ScriptingContextProvider is first read or explicitly set.
    /// </summary>
    private IScriptingContextProvider _contextProvider;

    protected abstract IEnumerable<object> GetPickedKeys(PickArgs pickArgs);

    protected abstract ILayerElement CreateElement(object key);

    public abstract Type ElementType { get; }

    public abstract void Draw(DrawArgs e);

    public string ProjectionString = "";

    /// <summary>
    /// Starts as a dummy context so readers get an object even before a derived class assigns a
    /// real one.
    /// </summary>
    public IStylingContext LastStylingContext { get; protected set; } = StylingContextExtensions.CreateDummyContext();

    public PointStructureLogicalLayer()
    {
        // Gives each instance its own FamilyID; ReadXml or the FamilyID setter may replace it
        // later.
        FamilyID = Guid.NewGuid();
    }

    public void Dispose()
    {
        // Subscribers are dropped first, so the ready-state change caused by clearing
        // PointStructure below reaches no one.
        ChildComponentPropertyChanged = null;
        ComponentPropertyChanged = null;
        Invalidated = null;
        PhysicalMapChanged = null;
        ReadyStateChanged = null;
        if (PersistanceSupport is not null && PersistanceSupport is IDisposable disableabysi)
        {
            disableabysi.Dispose();
        }

        PersistanceSupport = null;
        // Goes through the property setter, which also unsubscribes this layer from the old
        // structure's events.
        PointStructure = null;
    }

    public BriveVik.Maps.Aggregation.Physical.PointStructures.PointStructureBase PointStructure
    {
        get { return m_pointStructure; }
        set
        {
            // Readiness is captured before the swap so the events below fire only when it flips:
            // null to A raises both events, A to B raises neither.
            bool bOldReady = Ready;
            // Handlers must come off the old structure before the reference is replaced, or it
            // would keep calling into this layer.
            DetachPointStructure();
            m_pointStructure = value;
            // The cached projection was built from the old structure's native settings, so it has
            // to be rebuilt.
            InvalidateProjectionObject();
            AttachPointStructure();
            RaiseReadyStateChanged(bOldReady);
            if (bOldReady != Ready)
            {
                RaisePhysicalMapChanged();
            }
        }
    }

    private void AttachPointStructure()
    {
        // Nothing to subscribe to when the structure is cleared.
        if (PointStructure == null)
        {
            return;
        }

        PointStructure.ReadyStateChanged += PointStructure_ReadyStateChanged;
        PointStructure.PhysicalMapChanged += PointStructure_PhysicalMapChanged;
        // Key events are forwarded only for structures that can change keys.
        if (PointStructure is IKeyChangePossible cPossible)
        {
            cPossible.KeyChanging += PointStructure_KeyChanging;
            cPossible.KeyChanged += PointStructure_KeyChanged;
        }

        // Macro support is bound to this specific structure, so it is rebuilt on every attach and
        // dropped on detach.
        m_macroSupport = new PointStructureMacroSupport(PointStructure);
    }

    private void DetachPointStructure()
    {
        if (PointStructure == null)
        {
            return;
        }

        PointStructure.ReadyStateChanged -= PointStructure_ReadyStateChanged;
        PointStructure.PhysicalMapChanged -= PointStructure_PhysicalMapChanged;
        if (PointStructure is IKeyChangePossible cPossible)
        {
            cPossible.KeyChanging -= PointStructure_KeyChanging;
            cPossible.KeyChanged -= PointStructure_KeyChanged;
        }

        m_macroSupport = null;
    }

    #region IReadyStateful

    public bool Ready
    {
        get { return PointStructure != null; }
    }

    public event EventHandler ReadyStateChanged;

    /// <summary>
    /// The event fires only on a real change of readiness; the assertion checks that a ready layer
    /// has a non-empty placement.
    /// </summary>
    protected virtual void RaiseReadyStateChanged(bool bOldReady)
    {
        if (bOldReady != Ready)
        {
            ReadyStateChanged?.Invoke(this, EventArgs.Empty);
        }

        TraceHelper.Assert(!Ready || ParentPlacement != RectangleF.Empty);
    }

    private void PointStructure_ReadyStateChanged(object sender, EventArgs e)
    {
        // Passing the negation of the current state makes the comparison in RaiseReadyStateChanged
        // always differ, so every structure notification is forwarded.
        RaiseReadyStateChanged(!Ready);
    }

    #endregion

    #region PointStructure

    private void PointStructure_PhysicalMapChanged(object sender, EventArgs e)
    {
        // A physical change is also redrawn: the whole layer placement is invalidated after the
        // event is forwarded.
        RaisePhysicalMapChanged();
        RaiseInvalidated();
    }

    private void PointStructure_KeyChanged(object sender, KeyChangedEventArgs e)
    {
        RaiseKeyChanged(e);
    }

    private void PointStructure_KeyChanging(object sender, KeyChangingEventArgs e)
    {
        RaiseKeyChanging(e);
    }

    #endregion

    /// <summary>
    /// Looks the key up in the structure's element collection; uint.MaxValue is the sentinel for an
    /// unknown key.
    /// </summary>
    internal uint KeyToIndex(object key)
    {
        ILayerElement le = PointStructure.Elements[key];
        if (le != null)
        {
            return le.Index;
        }

        return uint.MaxValue;
    }

    internal IGeoCoordinate GetRepresentativePoint(object key)
    {
        // The coordinate is tagged with the structure's native projection, not the layer's
        // ProjectionSettings; unknown keys and other element types give null.
        if (PointStructure.Elements[key] is PointStructureElement structureElement)
        {
            return new GeoCoordinate(structureElement.RepresentativePoint, PointStructure.ProjectionSettings);
        }

        return null;
    }

    internal bool SetRepresentativePoint(object key, IGeoCoordinate c)
    {
        // Both the element and a data writer are needed; if either is missing nothing is written
        // and false is returned.
        PointStructureElement structureElement = PointStructure.Elements[key] as PointStructureElement;
        PointStructureBase.IElementDataWriter w = PointStructure.GetDataWriter();
        if (structureElement == null || w == null)
        {
            return false;
        }

        // Positions are stored as WGS84 lat/lon, and a null coordinate is written as PointF.Empty.
        w.SetElementLatLonParentPlacement(key, c != null ? c.ToPoint(SpatialReference.LatLonWGS84) : PointF.Empty);
        return true;
    }

    /// <summary>
    /// Indicates whether the element is at least partially visible
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    internal bool GetPartiallyVisible(object key)
    {
        // Without a mask every element counts as visible, whatever m_alternativeMask still holds.
        if (Mask == null)
        {
            return true;
        }

        IMask activeMask = this.Mask;
        if (m_alternativeMask != null)
        {
            activeMask = m_alternativeMask;
        }

        return PointStructureDefinedMask.Contains(activeMask, PointStructure, key);
    }

    /// <summary>
    /// Builds a small square around the representative point, expressed in the layer's projection
    /// when one is set.
    /// </summary>
    internal RectangleF GetParentPlacement(object key)
    {
        IGeoCoordinate gc = GetRepresentativePoint(key);
        if (gc == null)
        {
            return RectangleF.Empty;
        }

        // Falls back to the structure's native projection when the layer has none of its own.
        PointF p = gc.ToPoint(ProjectionSettings ?? PointStructure.ProjectionSettings);
        RectangleF r = new RectangleF(p, SizeF.Empty);
        float def = GetDefaultWidth();
        // Inflate grows each side by def, so with a placement width of 20000, def is 2 and the
        // square is 4 by 4 centred on the point.
        r.Inflate(def, def);
        return r;
    }

    internal PolyPolygonF GetParentShape(object key)
    {
        // An unknown key yields a polygon built from an empty rectangle.
        return new PolyPolygonF(GetParentPlacement(key));
    }

    internal string GetElementCaption(object key)
    {
        if (PointStructure == null)
        {
            return null;
        }

        // Data is fetched by index, so the key is first translated through the structure's own
        // KeyToIndex.
        var pointStructureElementData = PointStructure.GetElementData(PointStructure.KeyToIndex(key));
        if (pointStructureElementData == null)
        {
            return null;
        }

        return pointStructureElementData.Name;
    }

    #region ILogicalLayer

    /// <summary>
    /// Is raised when one of the visible layer Elements is invalid and needs to be redrawn.
    /// </summary>
    public event InvalidationHandler Invalidated;

    /// <summary>
    /// Is raised when a property of the component changes.
    /// </summary>
    public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

    /// <summary>
    /// Is raised when a property of a child component changes.
    /// </summary>
    public event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

    protected void RaiseComponentPropertyChanged(string property, object oldVal, object newVal)
    {
        ComponentPropertyChanged?.Invoke(this, property, oldVal, newVal);
    }

    /// <summary>
    /// Lets code elsewhere in this assembly reach the protected element factory.
    /// </summary>
    internal ILayerElement _CreateElement(object key)
    {
        return CreateElement(key);
    }

    /// <summary>
    /// Creates a fresh element per picked key in the order GetPickedKeys yields them; an empty key
    /// sequence gives an empty list rather than the cached Elements.
    /// </summary>
    public ILayerElements Pick(PickArgs pickArgs)
    {
        ElementList res = new ElementList();
        foreach (object key in GetPickedKeys(pickArgs))
        {
            res.Add(CreateElement(key));
        }

        return res;
    }

    [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
    public bool UseZoomdependentDetails { get; set; }

    private Guid m_uniqueID = Guid.NewGuid();
    private Guid m_familyID = Guid.NewGuid();
    public Guid UniqueID
    {
        get { return m_uniqueID; }
    }

    public Guid FamilyID
    {
        get { return m_familyID; }
        set { m_familyID = value; }
    }

    /// <summary>
    /// Gets the preferred Z ordering block.
    /// </summary>
    /// <value></value>
    public virtual int PreferredZOrderBlock
    {
        get { return DefaultZOrderBlocks.GetDefaultValue(this); }
    }

    /// <summary>
    /// While not Ready every read returns a new empty list; once ready, one shared collection is
    /// created and reused.
    /// </summary>
    public ILayerElements Elements
    {
        get
        {
            if (!Ready)
            {
                return new ElementList();
            }

            if (m_elems == null)
            {
                m_elems = new PointStructureLogicalLayerElements(this);
            }

            return m_elems;
        }
    }

    /// <summary>
    /// Gets the Associated physical layer.
    /// </summary>
    /// <value></value>
    public IPhysicalLayer PhysicalLayer
    {
        get
        {
            if (PointStructure != null)
            {
                return PointStructure.PhysicalLayer;
            }

            return null;
        }
    }

    public Type KeyType
    {
        get
        {
            return typeof(string);
        }
    }

    public string GetEntityName(EntityNameArgs args)
    {
        if (PointStructure != null)
        {
            return PointStructure.GetEntityName(args);
        }

        return null;
    }

    /// <summary>
    /// Resets the persistent projection state to the original projection state
    /// </summary>
    public void SetDefaultProjectionSettings()
    {
        ProjectionSettings = PointStructure.ProjectionSettings;
    }
    #endregion

    /// <summary>
    /// Bounds of the whole structure in layer coordinates: empty without a structure, native bounds
    /// when the projection is the identity, otherwise the native bounds transformed.
    /// </summary>
    public RectangleF ParentPlacement
    {
        get
        {
            if (PointStructure == null)
            {
                return RectangleF.Empty;
            }

            // Reading IsProjectionIdentity also builds ProjectionObject, so the transform below
            // uses an up-to-date object.
            if (IsProjectionIdentity)
            {
                return PointStructure.ParentPlacement;
            }

            return ProjectionObject.TransformBounds(PointStructure.ParentPlacement);
        }
    }

    /// <summary>
    /// One ten-thousandth of the layer width, for example 5 for a width of 50000; an empty
    /// placement gives 0.
    /// </summary>
    public float GetDefaultWidth()
    {
        return ParentPlacement.Width / 10000;
    }

    #region XML Serialization

    /// <summary>
    /// IXmlSerializable convention: no schema is provided.
    /// </summary>
    public XmlSchema GetSchema() { return null; }

    public virtual void ReadXml(XmlReader reader)
    {
        LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
        // The current ids are passed in as the fallback for absent attributes.
        m_uniqueID = h.GetAttribute("UniqueID", m_uniqueID);
        m_familyID = h.GetAttribute("FamilyID", m_familyID);
        // Goes through the property setter, so the projection cache is cleared as well.
        ProjectionSettings = h.ReadSpatialReference("Proj4Settings");
        h.ReadElements(null);
        // The existing controller is handed to the reader, and the result is cast back to the
        // controller interface.
        PersistanceSupport = (IPointStructureLogicalLayerPersistanceController)h.Read("PersistanceSupport", (IXmlSerializable)PersistanceSupport);
        if (PersistanceSupport != null)
        {
            // Runs after the rest of the layer has been read so the controller sees the complete
            // state.
            PersistanceSupport.OnAfterRead(this);
        }
    }

    public virtual void WriteXml(XmlWriter writer)
    {
        LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
        // Attribute names must match those read in ReadXml.
        h.WriteAttributeString("UniqueID", m_uniqueID);
        h.WriteAttributeString("FamilyID", m_familyID);
        h.WriteSpatialReference("Proj4Settings", ProjectionSettings);
        if (PersistanceSupport != null)
        {
            // The controller is prepared before it is serialized; when there is none, its element
            // is simply left out.
            PersistanceSupport.OnBeforeWrite(this);
            h.Write("PersistanceSupport", PersistanceSupport);
        }
    }

    #endregion

    #region ICloneable

    public object Clone()
    {
        // Derived types need a public parameterless constructor; the clone keeps its own freshly
        // generated UniqueID and FamilyID because CopyProperties copies neither.
        var clone = Activator.CreateInstance(this.GetType()) as PointStructureLogicalLayer;
        CopyProperties(clone);
        return clone;
    }

    protected virtual void CopyProperties(PointStructureLogicalLayer layerCopyTo)
    {
        // The structure is shared by reference, and the setter subscribes the copy to that
        // structure's events as well.
        layerCopyTo.PointStructure = PointStructure;
        layerCopyTo.ProjectionSettings = ProjectionSettings.CloneTyped();
        layerCopyTo.PersistanceSupport = PersistanceSupport;
        // A cloneable controller is duplicated; otherwise both layers share the same instance.
        if (layerCopyTo.PersistanceSupport is ICloneable cnable)
        {
            layerCopyTo.PersistanceSupport = (IPointStructureLogicalLayerPersistanceController)cnable.Clone();
        }
    }
    #endregion

    #region ISimpleMaskable

    public BriveVik.Maps.Providers.Masks.IMask Mask
    {
        get { return m_mask; }
        set
        {
            m_mask = value;
            // Assigning null leaves m_alternativeMask unchanged, but GetPartiallyVisible checks
            // Mask first, so the leftover value is ignored.
            if (m_mask != null)
            {
                m_alternativeMask = m_mask.GetAlternativeMask(this);
            }
        }
    }

    #endregion

    #region IHasStyle

    protected virtual IStyle GetDefaultStyle()
    {
        // A null default style disables the styles editor, style scaling and scale-dependent
        // descriptions, and GetPageCaption falls back to its generic caption.
        return null;
    }

    protected virtual void SetDefaultStyle(IStyle st)
    {
    }

    /// <summary>
    /// Lets the style resolve services through this layer, which forwards them to ServiceProvider.
    /// </summary>
    protected virtual void InitStyle(IStyle style)
    {
        if (style != null)
        {
            style.ServiceProvider = this;
        }

        BasicStyle canScale = style as BasicStyle;
        if (canScale != null)
        {
            canScale.AllowUserEditUnit = 1;
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0")]
    protected void MakeStyleScaleDependent(IStyle st)
    {
        // HasScaleDependentStyles reads this flag, so setting it is what makes the layer report
        // scale-dependent styles.
        if (st is BasicStyle canScale)
        {
            canScale.AllowUserEditMassstabszahlen = true;
        }
    }

    protected void MakeStyleScaleDependent()
    {
        // Acts on whatever object GetDefaultStyle returns.
        MakeStyleScaleDependent(GetDefaultStyle());
    }

    protected string GetPageCaption()
    {
        IStyle st = GetDefaultStyle();
        // The checks run in this order and the first match wins, so a style implementing several
        // interfaces gets the earliest caption.
        if (st is ILinearStyle)
        {
            return Layer_Resources.Linie;
        }

        if (st is IPunctiformStyle)
        {
            return Layer_Resources.Symbol;
        }

        if (st is ITextualStyle)
        {
            return Layer_Resources.Beschriftung;
        }

        if (st is IArealStyle)
        {
            return Layer_Resources.Flaeche;
        }

        return Layer_Resources.Darstellung;
    }

    protected virtual Control GetStylesEditor()
    {
        IStyle myDefStyle = GetDefaultStyle();
        if (myDefStyle != null)
        {
            var editor = StylesEditor.CreateStylesEditor(this);
            TraceHelper.Assert(editor.EditServiceProvider == this);
            List<IStyle> l = new List<IStyle>();
            // The default style object itself is renamed, and then a clone is put into the editor
            // so edits stay on the copy until they are committed.
            myDefStyle.Name = Layer_Resources.Standarddarstellung;
            l.Add(myDefStyle.CloneTyped());
            editor.Name = GetPageCaption();
            editor.EditedStyles = l;
            // On commit the edited copy is written back through SetDefaultStyle.
            editor.CommitChanges += DefStylesEditorCommitHandler;
            return editor;
        }

        return null;
    }

    /// <summary>
    /// Internal implementation without default behaviour.
    /// </summary>
    /// <param name="basePages"></param>
    /// <param name="pageName"></param>
    /// <returns></returns>
    internal Control[] GetPropertyPages(Control[] basePages, string pageName)
    {
        // Base pages come first and the styles page is appended; a null basePages is treated as
        // empty.
        List<Control> c = new List<Control>();
        if (basePages != null)
        {
            c.AddRange(basePages);
        }

        Control sEd = GetStylesEditor();
        if (sEd != null)
        {
            c.Add(sEd);
        }

        return c.ToArray();
    }

    protected void DefStylesEditorCommitHandler(object sender, EventArgs e)
    {
        StylesEditor sEdit = (StylesEditor)sender;
        // Only the first edited style is taken, cloned when it is clonable.
        IStyle myDefStyle = sEdit.GetTypedEditedStyles<IStyle>().FirstOrDefault().CloneIfClonable();
        SetDefaultStyle(myDefStyle);
        // Listeners of scale-dependent styles and the map are notified after the new style has
        // been stored.
        RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.None);
        RaiseInvalidated();
    }

    IStyle IHasStyle.GetStyle()
    {
        return GetDefaultStyle();
    }

    #endregion

    #region ILayerElement

    public void RaiseInvalidated(object obj, RectangleF rect)
    {
        // Invalidation is suppressed while the layer has no structure; the given obj, not this
        // layer, is reported as the sender.
        if (PointStructure == null)
        {
            return;
        }

        if (Invalidated != null)
        {
            Invalidated(obj, new InvalidationEventArgs(rect));
        }
    }

    public void RaiseInvalidated()
    {
        if (PointStructure == null)
        {
            return;
        }

        // Invalidates the layer's whole placement in layer coordinates.
        RectangleF rect = ParentPlacement;
        RaiseInvalidated(this, rect);
    }

    #endregion

    #region IListSource

    bool IListSource.ContainsListCollection
    {
        // GetList returns one flat list, not a list of lists.
        get { return false; }
    }

    IList IListSource.GetList()
    {
        if (PointStructure != null)
        {
            // Delegates to the structure, which must implement IListSource.
            return ((IListSource)PointStructure).GetList();
        }

        return null;
    }

    #endregion

    #region IPhysicalMapBound Mitglieder

    public IPhysicalMap PhysicalMap
    {
        get
        {
            // The map is reached through the structure's physical layer, so it is null without a
            // structure.
            var layer = PhysicalLayer;
            if (layer != null)
            {
                return layer.PhysicalMap;
            }

            return null;
        }
        set
        {
            if (PersistanceSupport != null)
            {
                // Only the persistence controller can accept a new map; if it is missing or
                // declines, the setter throws NotImplementedException.
                if (PersistanceSupport.UseNewPhysicalMap(this, value))
                {
                    return;
                }
            }

            throw new NotImplementedException();
        }
    }

    public event EventHandler PhysicalMapChanged;

    protected void RaisePhysicalMapChanged()
    {
        if (PhysicalMapChanged != null)
        {
            PhysicalMapChanged(this, EventArgs.Empty);
        }
    }
    #endregion

    #region IMacroSupport Members

    IMacroTranslation ILocalizableMacroSupport.GetMacroTranslation()
    {
        // Null while no structure is attached.
        return m_macroSupport;
    }

    IEnumerable<string> IMacroSupport.PredefinedMacros
    {
        get
        {
            // Without a structure an empty sequence is returned instead of null.
            if (m_macroSupport != null)
            {
                return m_macroSupport.GetPredefinedMacros();
            }

            var x = new string[0];
            return x;
        }
    }

    #endregion

    #region IAreaBasedMacroSupport

    string IMacroSupport.DefaultMacro
    {
        get
        {
            // Uses the shared defaults, independent of the attached structure.
            return BaseMacroSupport.DefaultMacro;
        }
    }

    string IAreaBasedMacroSupport.GetPredefinedMacro(PredefinedMacroTypes pm)
    {
        return BaseMacroSupport.GetPredefinedMacro(pm);
    }

    #endregion

    IEnumerable<TagValuePair> ITagExpander.ExpandTags(object key, IEnumerable<Tag> tags)
    {
        // Without macro support the tags are expanded with empty defaults.
        if (m_macroSupport != null)
        {
            return m_macroSupport.ExpandTags(this, key, tags);
        }

        return TagExpanderDefaults.ExpandEmptyTags(tags);
    }

    #region ILogicalLayer Members

    /// <summary>
    /// Optional controller that takes part in XML persistence, cloning, physical-map replacement,
    /// external resources and disposal.
    /// </summary>
    public IPointStructureLogicalLayerPersistanceController PersistanceSupport { get; set; }

    private void AddExternalResources(List<IExternalResource> l, IExternalResourceDependent erd)
    {
        // Null sources or targets are skipped silently.
        if (erd == null || l == null)
        {
            return;
        }

        foreach (var res in erd.GetExternalResources())
        {
            l.Add(res);
        }
    }

    IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
    {
        List<IExternalResource> l = new List<IExternalResource>();
        // Resources are collected from the structure, then the controller, then the default style;
        // duplicates are not removed.
        AddExternalResources(l, PointStructure as IExternalResourceDependent);
        AddExternalResources(l, PersistanceSupport as IExternalResourceDependent);
        if (GetDefaultStyle() is IExternalResourceDependent style)
        {
            l.AddRange(style.GetExternalResources());
        }

        return l;
    }

    #endregion

    #region IServiceProviderSite Members

    public IServiceProvider ServiceProvider { get; set; }
    public object GetService(Type serviceType)
    {
        // The assertion flags a missing provider in checked builds; at run time the call then
        // returns null.
        TraceHelper.Assert(ServiceProvider != null);
        return ServiceProvider?.GetService(serviceType);
    }

    #endregion

    #region IKeyChangePossible Members

    protected void RaiseKeyChanging(KeyChangingEventArgs e)
    {
        // Events forwarded from the structure are re-raised with this layer as the sender.
        if (KeyChanging != null)
        {
            KeyChanging(this, e);
        }
    }

    public event KeyChangingEventHandler KeyChanging;

    protected void RaiseKeyChanged(KeyChangedEventArgs e)
    {
        if (KeyChanged != null)
        {
            KeyChanged(this, e);
        }
    }
    public event KeyChangedEventHandler KeyChanged;

    #endregion

    #region IGeoProjectionSupport Members

    /// <summary>
    /// Null means the layer shows the structure in its native projection.
    /// </summary>
    public SpatialReference ProjectionSettings
    {
        get { return m_projectionSettings; }
        set
        {
            // Caches are cleared on every assignment, even when the same value is set again.
            m_projectionSettings = value;
            InvalidateProjectionObject();
        }
    }

    private void InvalidateProjectionObject()
    {
        // m_projIsIdentity is left alone here; it is recomputed when ProjectionObject is next
        // built.
        m_proj = null;
        _coordinatesPerMeter = null;
    }

    public Projection.Projection ProjectionObject
    {
        get
        {
            // Cached until InvalidateProjectionObject runs.
            if (m_proj != null)
                return m_proj;

            // Nothing is cached in this case, so later calls try again once the structure is
            // ready.
            if (PointStructure == null || !PointStructure.Ready || PointStructure.ProjectionSettings == null)
            {
                return null;
            }

            if (ProjectionSettings == null)
            {
                // Without layer settings a native-to-native projection is taken and marked as the
                // identity.
                m_proj = global::BriveVik.Projection.ProjectionCache.Instance.Get(PointStructure.ProjectionSettings, PointStructure.ProjectionSettings);
                m_projIsIdentity = true;
            }
            else
            {
                m_proj = global::BriveVik.Projection.ProjectionCache.Instance.Get(PointStructure.ProjectionSettings, ProjectionSettings);
                // With layer settings the identity flag comes from the projection's own
                // equivalence check.
                m_projIsIdentity = m_proj.IsEquivalentTransformation;
            }

            return m_proj;
        }
    }

    /// <summary>
    /// Meaningful only after ProjectionObject has been built; defaults to true.
    /// </summary>
    private bool m_projIsIdentity = true;

    public bool IsProjectionIdentity
    {
        get
        {
            // The read is made only for its side effect of building the projection and refreshing
            // m_projIsIdentity.
            var proj = ProjectionObject;
            return m_projIsIdentity;
        }
    }

    public double CoordinatesPerMeter
    {
        get
        {
            // Cached until the structure or ProjectionSettings changes.
            if (_coordinatesPerMeter != null)
            {
                return _coordinatesPerMeter.Value;
            }
            else if (ProjectionSettings == null)
            {
                // Without layer settings the physical map's uniform factor is used, so a
                // PhysicalMap must be available.
                _coordinatesPerMeter = PhysicalMap.GetUniformCoordinatesPerMeterFactor();
            }
            else
            {
                // With layer settings the factor is measured at the centre of the projected
                // placement and averaged.
                _coordinatesPerMeter = DistanceCalculation.GetCenterpointCoordinatesPerMeter(ParentPlacement, ProjectionSettings).Average;
            }

            return _coordinatesPerMeter.Value;
        }
    }

    public bool SupportsProjecting
    {
        get
        {
            return ProjectionObject != null;
        }
    }

    public void ProjectTo(GeoProjectionArgs e)
    {
        // A layer with no own projection settings is left unchanged.
        if (ProjectionSettings == null)
        {
            return;
        }

        SpatialReference htFrom = this.ProjectionSettings;
        var original = ParentPlacement;
        float scaleX = 1, scaleY = 1, deltaScaleX = 1, deltaScaleY = 1;
        // The two ratios multiply to new size over old size: a width of 200 that is 100 natively
        // gives 0.5, and 100 natively becoming 300 in the destination gives 3, so 1.5 is passed
        // on.
        if (!original.IsEmpty)
        {
            // Maps the placement back to native coordinates, using the old settings because they
            // are switched only afterwards.
            RectangleF _new = ProjectionObject.RetransformBounds(original);
            scaleX = _new.Width / original.Width;
            scaleY = _new.Height / original.Height;
            // Switching settings clears the cache, so the ProjectionObject read below is the new
            // projection.
            ProjectionSettings = e.Destination;
            original = _new;
            _new = ProjectionObject.TransformBounds(original);
            deltaScaleX = _new.Width / original.Width;
            deltaScaleY = _new.Height / original.Height;
        }
        else
        {
            // With an empty placement both scale factors stay at 1.
            ProjectionSettings = e.Destination;
        }

        OnProjectionChanged(htFrom, this.ProjectionSettings, deltaScaleX * scaleX, deltaScaleY * scaleY);
        if (Ready)
        {
            // The physical-map event is raised only while a structure is attached.
            RaisePhysicalMapChanged();
        }
    }

    /// <summary>
    /// Hook for derived classes to adjust their state; receives the combined size ratios computed
    /// in ProjectTo.
    /// </summary>
    protected virtual void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY)
    {
    }

    #endregion

    #region ISupportsScaleSignaturesSizes Members

    protected virtual void OnScaleSignaturesSizes(float faktor)
    {
        IStyle st = GetDefaultStyle();
        if (st == null)
        {
            return;
        }

        // The existing style is cloned and scaled uniformly on both axes, for example a faktor of
        // 2 doubles its sizes, then stored back; nothing happens without a default style.
        var newSt = (IStyle)st.Clone();
        newSt.Scale(faktor, faktor);
        SetDefaultStyle(newSt);
    }

    void ISupportsScaleSignaturesSizes.ScaleSignaturesSizes(float faktor)
    {
        OnScaleSignaturesSizes(faktor);
    }

    #endregion

    #region IHasScaleDependentStyles Members

    /// <summary>
    /// Private backing delegate for the explicitly implemented interface event below.
    /// </summary>
    private event EventHandler<ScaleDependentStylesChangedArgs> m_scaleDependentStylesChanged;
    event EventHandler<ScaleDependentStylesChangedArgs> IHasScaleDependentStyles.ScaleDependentStylesChanged
    {
        add
        {
            m_scaleDependentStylesChanged += value;
        }
        remove
        {
            m_scaleDependentStylesChanged -= value;
        }
    }

    protected void RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason reason)
    {
        if (m_scaleDependentStylesChanged != null)
        {
            m_scaleDependentStylesChanged(this, new ScaleDependentStylesChangedArgs(reason));
        }
    }

    bool IHasScaleDependentStyles.HasScaleDependentStyles()
    {
        // True only for a BasicStyle whose scale-dependent editing flag has been switched on, for
        // example by MakeStyleScaleDependent.
        return GetDefaultStyle() is BasicStyle cs && cs.AllowUserEditMassstabszahlen;
    }

    private void OnGetScaleDependentStyleDescriptionChanging(ScaleDependentStyleDescription sender, EventArgs e)
    {
        IStyle st = GetDefaultStyle();
        if (st != null)
        {
            // A clone is kept so the old state survives the in-place edit.
            m_curStyle = st.Clone();
        }
    }

    private void OnGetScaleDependentStyleDescriptionChanged(ScaleDependentStyleDescription sender, EventArgs e)
    {
        RaiseInvalidated();
        if (m_curStyle != null)
        {
            // Reported only if a snapshot was taken, with the snapshot as the old value and the
            // current default style as the new one.
            RaiseComponentPropertyChanged("DefaultStyle", m_curStyle, GetDefaultStyle());
        }

        m_curStyle = null;
    }

    IEnumerable<IScaleDependentStyleDescription> IHasScaleDependentStyles.GetScaleDependentStyleDescriptions()
    {
        // Deferred iterator: the body runs only when enumerated and yields at most one
        // description.
        if (GetDefaultStyle() is IScaleDependentStyle sds)
        {
            // The rename applies to the object returned by this second call to GetDefaultStyle.
            GetDefaultStyle().Name = Layer_Resources.Standarddarstellung;
            yield return new ScaleDependentStyleDescription(sds, OnGetScaleDependentStyleDescriptionChanging, OnGetScaleDependentStyleDescriptionChanged);
        }
    }

    public event EventHandler<VisibilityRequestEventArgs> CurrentVisibilityRequested;

    protected internal bool IsVisibleScaleDependent(IStylingContext displayContext, IStyle s)
    {
        // With zoom-dependent details off, every style counts as visible at any scale.
        if (!UseZoomdependentDetails)
        {
            return true;
        }
        else
        {
            // Otherwise the style decides from the scale denominator reported by the display
            // context.
            double mapScaleDenom = displayContext.GetMapScale();
            return (s.IsVisibleScaleDependent(mapScaleDenom));
        }
    }

    #endregion

    #region IPhysicalKey Members

    string IPhysicalKey.GetPhysicalKey()
    {
        if (PointStructure == null)
        {
            return null;
        }

        // The structure is passed as IPhysicalKey, which gives null if it doesn't implement that
        // interface.
        string physicalKey = PhysicalKeyHelper.GetPhysicalKey(this, PointStructure as IPhysicalKey);

        return physicalKey;
    }

    #endregion

    #region IMetricStyleSupport Members

    bool IMetricStyleSupport.SupportsMetricStyles()
    {
        return true;
    }
    #endregion

    #region IElementScriptingProvider

    private static IScriptingContextProvider CreateDefaultContextProvider(PointStructureLogicalLayer l)
    {
        // The delegate creates a new layer context on each request.
        return new DefaultScriptingContextProvider(l.CreateScriptingContext);
    }

    /// <inheritdoc/>
    public IScriptingContextProvider ScriptingContextProvider
    {
        get
        {
            // The default provider is created lazily and kept until replaced through the setter.
            _contextProvider ??= CreateDefaultContextProvider(this);
            return _contextProvider;
        }
        set
        {
            _contextProvider = value;
        }
    }

    private IScriptingContext CreateScriptingContext()
    {
        return new PointStructureLogicalLayerContext(this);
    }

    /// <inheritdoc/>
    IScriptingContextProvider IElementScriptingProvider.GetElementScriptingContextProvider(object key)
    {
        // The key is captured, and a new element context is created each time the provider is
        // asked for one.
        var p = new DefaultScriptingContextProvider(() =>
        {
            return this.CreateElementScriptingContext(key);
        });
        return p;
    }

    /// <summary>
    /// Called by <see cref="IElementScriptingProvider.GetElementScriptingContextProvider"/> to create a scripting context for an element.
    /// </summary>
    /// <param name="key">the element's key</param>
    /// <returns>a scripting context, if a key has been passed. Creates a <see cref="CommonElementContext"/>.</returns>
    protected virtual IScriptingContext InternalCreateElementScriptingContext(object key)
    {
        // Elements is an empty list while not Ready, so no context is created in that state.
        var element = Elements[key];
        if (element != null)
        {
            return new CommonElementContext(element);
        }

        return null;
    }

    private IScriptingContext CreateElementScriptingContext(object key)
    {
        // Routes the private call through the virtual hook so derived layers can supply their own
        // element context.
        return InternalCreateElementScriptingContext(key);
    }


    #endregion
}
