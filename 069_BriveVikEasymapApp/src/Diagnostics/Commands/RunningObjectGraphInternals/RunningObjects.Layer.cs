/*
 * Shows the document's running object table as a map layer, with one RunningObjectElement created
 * on demand for each component. The canvas is 800 units wide, and its height follows the aspect
 * ratio of the primary screen's working area. Each component is placed lazily: it is sorted by
 * interface type into one cell of a 3x3 grid of areas and then put in the next free slot of that
 * area. Positions are kept in static dictionaries keyed by component name, so they are shared by
 * every layer instance and stay until SetMidpoint overwrites them. Draw and Pick enumerate fresh
 * elements and skip those rejected by Filter.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using static BriveVik.Easymap.App.Doc.RunningObjectTable;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace BriveVik.Easymap.App.Diagnostics.Commands.RunningObjectGraphInternals
{
  /// <summary>
  /// Stellt ein Layer dar, welches alleinig dazu dient, die RunningObjectTable
  /// auf der Karte darzustellen
  /// </summary>
  class RunningObjectsLayer : ILogicalLayer, ILayerElements, ISimpleMaskable, IPickSupport, IDisposable
  {
    /// <summary>
    /// Evaluated once when the type initializes, using integer arithmetic before the conversion to
    /// float: a 1920x1040 working area gives a height of 600*1040/1920 = 325.
    /// </summary>
    static RectangleF DefaultParentPlacement = new RectangleF(0, 0, 800, 600 * Screen.PrimaryScreen.WorkingArea.Height / Screen.PrimaryScreen.WorkingArea.Width);
    /// <summary>
    /// Cached positions keyed by component Name, shared across all layers and documents; components
    /// with equal names share one point.
    /// </summary>
    static Dictionary<String, PointF> s_midpoints = new Dictionary<string, PointF>();
    /// <summary>
    /// Number of slots already handed out per area, keyed by the area rectangle's hash code.
    /// </summary>
    static Dictionary<Int32, Int32> s_offsets = new Dictionary<Int32, Int32>();
    static int Steps = 4; // Anzahl an Objekten für jede Gitterposition
    static float Step = DefaultParentPlacement.Width / Steps;

    /// <summary>
    /// Filtert, welche Objekte zu sehen sind.
    /// Predicate, gibt true wenn dieses ILTComponent DARGESTELLT WERDEN SOLL
    /// </summary>
    public Predicate<ILTComponent> Filter { get; set; }

    /// <summary>
    /// A null Filter shows every component.
    /// </summary>
    bool IsVisible(ILTComponent c)
    {
      if (this.Filter == null)
        return true;

      return this.Filter(c);
    }

    bool m_bDetailedLabels = false;
    public bool DetailedLabels
    {
      get { return m_bDetailedLabels; }
      set { m_bDetailedLabels = value; }
    }

    private EMDocument m_doc;

    public RunningObjectsLayer(EMDocument document)
    {
      this.Document = document;
    }

    public event InvalidationHandler Invalidated;
    public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ComponentPropertyChanged;
    public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

    #region IPickSupport
    /// <summary>
    /// Returns new element instances for every visible component whose 20x20 box contains the
    /// clicked point.
    /// </summary>
    public ILayerElements Pick(PickArgs pickArgs)
    {
      // in welches Element bin ich geklickt?
      BriveVik.Maps.Providers.Collections.ElementList result = new BriveVik.Maps.Providers.Collections.ElementList();

      foreach (RunningObjectElement element in this.Elements)
      {
        if (!IsVisible(element.Component))
          continue;

        if (element.ParentPlacement.Contains(pickArgs.Point))
        {
          result.Add(element);
        }
      }

      return result;
    }
    #endregion

    #region IGeographicStructure
    public SpatialReference ProjectionSettings { get { return null; } }

    public double CoordinatesPerMeter { get { return 1; } }
    #endregion

    #region ILogicalLayer
    public EMDocument Document { get { return m_doc; } set { m_doc = value; } }
    public bool UseZoomdependentDetails { get; set; }
    #endregion

    #region ILayerElements
    public Type ElementType { get { return typeof(RunningObjectElement); } }

    public Guid UniqueID { get { return Guid.Empty; } }

    public Guid FamilyID { get; set; }

    public int PreferredZOrderBlock { get; set; }

    /// <summary>
    /// The layer serves as its own element collection, so Elements, the indexers and GetEnumerator
    /// all read the running object table live.
    /// </summary>
    public ILayerElements Elements { get { return this; } }

    public IPhysicalLayer PhysicalLayer { get { return null; } }

    public Type KeyType { get { return typeof(String); } }

    public string GetEntityName(EntityNameArgs args)
    {
      return "Komponenten";
    }

    /// <summary>
    /// Bereiche, innerhalb derer der Name des Objekts dargestellt werden sollen
    /// </summary>
    private static RectangleF GetBereich(int n, int m)
    {
      // Splits the canvas into thirds, with n as the column and m as the row: on an 800x325
      // canvas, (1,0) gives x=266.67, y=0 and a size of 266.67x108.33.
      SizeF s = new SizeF(DefaultParentPlacement.Width / 3,
        DefaultParentPlacement.Height / 3);

      return new RectangleF(n * s.Width, m * s.Height, s.Width, s.Height);
    }

    /// <summary>
    /// Welchem Bereich ist diese Komponente zugeordnet?
    /// </summary>
    private static RectangleF GetBereich(ILTComponent component)
    {
      // The first matching test wins, so a component that is both IAnalysis and IDataSource goes
      // top-middle. Data bindings and control UIs throw here; GetPointFor handles them before it
      // calls this.
      if (component is IAnalysis)
        return GetBereich(1, 0); // mitte, oben
      if (component is IDataBinding)
        throw new ArgumentException();
      if (component is IControlUI)
        throw new ArgumentException();

      if (component is IDynamicGeographicStructure)
        return GetBereich(0, 0); // links, oben
      if (component is IDataSource)
        return GetBereich(0, 1); // links, mitte
      if (component is IView)
        return GetBereich(0, 2); // links, unten

      if (component is BriveVik.WindowlessComponents.WindowlessComponent)
        return GetBereich(2, 1); // rechts, mitte
      if (component is Control)
        return GetBereich(1, 2); // mitte, unten

      // Any other component goes to the bottom-right cell.
      return GetBereich(2, 2);
    }

    /// <summary>
    /// Computes a point only on the first request for a name, so each name uses up at most one grid
    /// slot until its cache entry is replaced.
    /// </summary>
    internal static PointF GetMidpoint(ILTComponent c)
    {
      PointF fpt;
      if (!s_midpoints.TryGetValue(c.Name, out fpt))
      {
        fpt = GetPointFor(c);
        s_midpoints[c.Name] = fpt;
      }
      return fpt;
    }

    /// <summary>
    /// Overwrites the cached point and is used when an element is moved.
    /// </summary>
    internal static void SetMidpoint(ILTComponent c, PointF fpt)
    {
      s_midpoints[c.Name] = fpt;
    }

    /// <summary>
    /// The counter is incremented before use, so the first component in an area gets offset 1. For
    /// an area 266.67 wide, offset 1 gives x=left+66.67, y=top, and offset 4 wraps to x=left,
    /// y=top+40, where yStep is 266.67/4*0.6 = 40.
    /// </summary>
    private static PointF GetNextOffset(ref RectangleF bereich)
    {
      // nächste verfügbare Gitterposition im Bereich bestimmen
      int nOffset;
      s_offsets.TryGetValue(bereich.GetHashCode(), out nOffset);
      nOffset++;
      s_offsets[bereich.GetHashCode()] = nOffset;

      float yStep = bereich.Width / Steps * 0.6f; //Steps: x Objekte, für y-Abstand: mehr Objekte da kleine Schrift
      float x = bereich.Left + (nOffset % Steps) * bereich.Width / Steps;
      float y = bereich.Top + (float)Math.Floor((float)nOffset / (float)Steps) * yStep;
      return new PointF(x, y);
    }

    /// <summary>
    /// Bindings sit at the origin. A control UI sits 25 units below its control's point, and that
    /// point may itself be computed and cached during this call.
    /// </summary>
    private static PointF GetPointFor(ILTComponent c)
    {
      if (c is IDataBinding)
        return PointF.Empty;

      if (c is BriveVik.Easymap.App.ControlUI.BaseControlUI)
      {
        PointF pt = GetMidpoint((c as BriveVik.Easymap.App.ControlUI.BaseControlUI).Control);
        pt.Y += 25;
        return pt;
      }

      RectangleF bereich = GetBereich(c);
      return GetNextOffset(ref bereich);
    }

    /// <summary>
    /// Finds the component by its position in the table, which walks the sequence on each access.
    /// </summary>
    public BriveVik.Maps.Providers.ILayerElement this[UInt32 n]
    {
      get
      {
        var component = Components.ElementAt((int)n);
        return new RunningObjectElement((int)n, component, this);
      }
    }

    /// <summary>
    /// Looks the component up by name, then finds its index with a linear search over a copied
    /// list.
    /// </summary>
    public BriveVik.Maps.Providers.ILayerElement this[object key]
    {
      get { 
        var component = this.Document.RunningObjectTable[key.ToString()];
        int n = Components.ToList().IndexOf(component);
        return new RunningObjectElement(n, component, this);
      }
    }

    #endregion

    #region ILayerElements Member
    /// <summary>
    /// Counts every component in the table, including those the Filter hides.
    /// </summary>
    public uint Count { get { return (uint)this.Document.RunningObjectTable.Count; } }

    public object IndexToKey(uint n)
    {
      return this.Document.RunningObjectTable.ElementAt((int)n).Name;
    }

    IEnumerable<ILTComponent> Components { get { return this.Document.RunningObjectTable; } }

    /// <summary>
    /// Indices follow the enumeration order of the running object table.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      int n = 0;
      foreach (var c in this.Document.RunningObjectTable)
      {
        yield return new RunningObjectElement(n, c, this);
        n++;
      }
    }

    LayerElementsRanges ILayerElements.Range
    {
      get { return default(LayerElementsRanges); }
    }
    #endregion

    /// <summary>
    /// Invalidates the whole canvas rather than a single element.
    /// </summary>
    public void RaiseInvalidateAll()
    {
      if (this.Invalidated != null)
      {
        this.Invalidated(this, new InvalidationEventArgs(this.ParentPlacement));
      }
    }

    #region IElement Member
    public RectangleF ParentPlacement
    {
      get { return DefaultParentPlacement; }
    }

    /// <summary>
    /// Zeichnet die sichtbaren RunningObjects
    /// </summary>
    public void Draw(DrawArgs dh)
    {
      IGraphics g = dh.Graphics;

      // Dividing 8 by the current x scale keeps labels at about 8 device units, so a scale of 2
      // gives a font size of 4. The font is static, so the last Draw call sets it for all
      // elements.
      float fScaling = 8 / g.Transform.Elements[0];
      RunningObjectElement.Font = new Drawing.Font(RunningObjectElement.Font.FontFamily, fScaling);
      foreach (RunningObjectElement elm in this.Elements)
      {
        if (!IsVisible(elm.Component))
          continue;

        elm.Draw(g);
      }
    }

    #endregion

    #region IXmlSerializable Member

    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      // The layer cannot be persisted: both reading and writing throw.
      throw new NotSupportedException();
    }

    public void WriteXml(XmlWriter writer)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region ICloneable Member
    /// <summary>
    /// Only the document is carried over; Filter, DetailedLabels and Mask start fresh. Positions
    /// live in static dictionaries, so the copy shows the same layout.
    /// </summary>
    public object Clone()
    {
      RunningObjectsLayer rol = new RunningObjectsLayer(Document);
      return rol;
    }
    #endregion

    #region IGeographicLayer Member
    public IMask Mask { get; set; }
    #endregion

    /// <summary>
    /// Detaches all subscribers from the three events.
    /// </summary>
    virtual public void Dispose()
    {
      ChildComponentPropertyChanged = null;
      ComponentPropertyChanged = null;
      Invalidated = null;
    }
  }
}
