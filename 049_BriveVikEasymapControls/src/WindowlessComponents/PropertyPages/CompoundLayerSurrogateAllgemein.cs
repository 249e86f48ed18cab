/*
 * Exposes a compound layer's settings to a property grid, reading most values from its main child
 * and writing many of them through to all child layers. Several properties build a temporary
 * GeographicLayerSurrogateAllgemein per child: the first child whose surrogate shows a setting
 * supplies the displayed value, and setters apply to every child that shows it. Construction wraps
 * the main child's display-range settings and refreshes the replace-logical-layer command. Commit
 * then assigns the main child's scaling and visibility controllers to the other children, and
 * HasModifications reports when they differ. Helper types expand child properties by name and
 * limit descriptors to properties marked for content legend usage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Utilities;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands.Internal;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using BriveVik.Common.TypeConverter;
using GeographicLayerCommands = BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands;
using Predefined = BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
  /// <summary>
  /// Summary description for SurrogateFuerCompoundLayerAllgemein.
  /// Alternativ getypt zu CompoundLayerAllgemein
  /// </summary>
  [LTHelpAttribute("PageAllgemein"),DefaultResourceClass(typeof(PropertyPages_Resources))]
  [ToolboxItem(false)]
  public class CompoundLayerSurrogateAllgemein : VerbHost,ICommitablePage,IWindowlessComponentSurrogate
  {
    /// <summary>
    /// The display-range wrapper is only created when a main child exists at construction time.
    /// Otherwise CustomVisibilityController returns null for the lifetime of this surrogate. The
    /// command refresh runs last, once m_cl is set.
    /// </summary>
    public CompoundLayerSurrogateAllgemein(CompoundLayer cl)
    {
      m_cl = cl;
      if (m_cl != null && m_cl.MainChild != null)
      {
        m_drs = new DisplayRangeSettingsSurrogate(m_cl.MainChild);
      }
      UpdateCommandReplaceCompoundLogicalLayer();
    }

    private CompoundLayer m_cl;
    private DisplayRangeSettingsSurrogate m_drs;

    static CompoundLayerSurrogateAllgemein()
    {
      // Runs once per type before the first instance is created, so the registration is in place
      // before any instance is described.
      LtPropertySpecTypeDescriptionProvider.Register(typeof(CompoundLayerSurrogateAllgemein));
    }

    public CompoundLayer CompoundLayer { get { return m_cl; } }

    #region Beezeichnung und Editierbarkeit
    [CategoryBezeichnungUndEditierbarkeit]
    [LTPropertyResAttribute("BezeichnungDerEbene", Order = 10)]
    public string Caption
    {
      get { return m_cl.Caption; }
      set { m_cl.Caption = value; }
    }
    #endregion
    #region Quelle
    /// <summary>
    /// Scans Childs in order and returns the first GeographicLayer whose logical layer type matches
    /// t through MatchType. Child order decides the result when several children match, and the
    /// method returns null when none match.
    /// </summary>
    private GeographicLayer FindFirstLayerOfType(Type t)
    {
      foreach (WindowlessComponent wc in m_cl.Childs)
      {
        GeographicLayer g = wc as GeographicLayer;
        if (g != null && g.LogicalLayer.GetType().MatchType(t))
          return g;
      }
      return null;
    }

    /// <summary>
    /// None of these are cached: every access rescans Childs, so results follow changes to the
    /// child list.
    /// </summary>
    GeographicLayer BorderLayer { get { return FindFirstLayerOfType(typeof(ILogicalBorderLayer)); } }
    GeographicLayer PointLayer { get { return FindFirstLayerOfType(typeof(ILogicalPointLayer)); } }
    GeographicLayer BordertextLayer { get { return FindFirstLayerOfType(typeof(ILogicalBordertextLayer)); } }
    protected GeographicArea GeographicAreaParent { get { return m_cl.FindTypedParent<GeographicArea>(); } }

    #endregion
    #region Sichtbarkeit
    #region common
    [CategorySichtbarkeit]
    [LTPropertyResAttribute("CustomVisibility", Condition = "ShowSichtbarkeit", Order = 0)]
    [TypeConverter(typeof(VisibilityConverter))]
    public bool Visible
    {
      get
      {
        return m_cl.Visible;
      }
      set
      {
        m_cl.Visible = value;
      }
    }
    /// <summary>
    /// Shows the plain flag when the compound layer has no custom controller of its own, or when it
    /// has no GeographicArea parent. This tests m_cl, while ShowCustomVisibility tests the main
    /// child.
    /// </summary>
    public virtual bool ShowSichtbarkeit
    {
      get
      {
        return m_cl.CustomVisibilityController == null ||
          GeographicAreaParent == null;
      }
    }
    #endregion
    #region custom visibility
    /// <summary>
    /// Shows the three-state choice only when a main child with a custom visibility controller
    /// exists and a GeographicArea parent is found.
    /// </summary>
    protected virtual bool ShowCustomVisibility
    {
      get
      {
        return !(m_cl.MainChild == null ||
          m_cl.MainChild.CustomVisibilityController == null ||
          GeographicAreaParent == null);
      }
    }
    [CategorySichtbarkeit]
    [LTPropertyResAttribute("CustomVisibility", Condition = "ShowCustomVisibility", Order = 0)]
    [TypeConverter(typeof(CustomVisibilityConverter))]
    public CustomVisibility CustomVisibility
    {
      // Hidden wins over everything else. For example, if Visible is false and the main child's
      // controller is enabled, the result is still NotVisible. If Visible is true, an enabled
      // controller gives ScaleDependent and a disabled or missing one gives AlwaysVisible.
      get
      {
        if (!Visible)
          return CustomVisibility.NotVisible;
        if (m_cl?.MainChild?.CustomVisibilityController?.Enabled ?? false)
          return CustomVisibility.ScaleDependent;
        return CustomVisibility.AlwaysVisible;
      }
      set
      {
        // Values outside the three cases are ignored. NotVisible only clears Visible and leaves
        // the children's controllers' Enabled flag unchanged.
        switch (value)
        {
          default:
            return;
          case CustomVisibility.AlwaysVisible:
            EnableChildsVisibilityController(false);
            Visible = true;
            break;
          case CustomVisibility.NotVisible:
            Visible = false;
            break;
          case CustomVisibility.ScaleDependent:
            EnableChildsVisibilityController(true);
            Visible = true;
            break;
        }
      }
    }
    #endregion
    #region scale visibility
    /// <summary>
    /// Only children whose controller is a DefaultScaleVisibilityController are changed. Other
    /// controller types, and the compound layer's own controller, are left alone.
    /// </summary>
    private void EnableChildsVisibilityController(bool bEnabled)
    {
      foreach (WindowlessComponent wc in m_cl.Childs)
      {
        var vc = wc.CustomVisibilityController as DefaultScaleVisibilityController;
        if (vc != null)
          vc.Enabled = bEnabled;
      }
    }
    #endregion
    #region group visibility
    [CategorySichtbarkeit]
    [LTPropertyResAttribute("GroupExclusive", Order = 30)]
    [TypeConverter(typeof(GroupExclusiveConverter))]
    public string GroupExclusive
    {
      // Null when the compound layer does not implement IVisibilityGroup, and the setter then does
      // nothing.
      get
      {
        return (m_cl as Interfaces.IVisibilityGroup)?.GroupExclusive;
      }
      set
      {
        if (m_cl is Interfaces.IVisibilityGroup)
          ((Interfaces.IVisibilityGroup)m_cl).GroupExclusive = value;
      }
    }
    [CategorySichtbarkeit]
    [LTPropertyResAttribute("GroupUniform", Order = 31)]
    [TypeConverter(typeof(GroupUniformConverter))]
    public string GroupUniform
    {
      get
      {
        return (m_cl as Interfaces.IVisibilityGroup)?.GroupUniform;
      }
      set
      {
        if (m_cl is Interfaces.IVisibilityGroup)
          ((Interfaces.IVisibilityGroup)m_cl).GroupUniform = value;
      }
    }
    #endregion
    #region CanSelectChilds
    [CategoryBezeichnungUndEditierbarkeit]
    [LTPropertyResAttribute("UnterelementeAuswaehlbar", Condition = "ShowCanSelectChilds", Order = 12)]
    [TypeConverter(typeof(BoolDefaultTypeConverter))]
    [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public bool CanSelectChilds
    {
      // Uses the first EMGeographicLayer child whose surrogate shows the option. It defaults to
      // true when no child shows it.
      get
      {
        foreach (WindowlessComponent wc in m_cl.Childs)
        {
          var gl = wc as EMGeographicLayer;
          if (gl != null)
          {
            var gls = new GeographicLayerSurrogateAllgemein(gl);
            if (gls.ShowCanSelectChilds)
              return gls.CanSelectChilds;
          }
        }
        return true;
      }
      // Writes the value to every EMGeographicLayer child whose surrogate shows the option, not
      // only to the first one.
      set
      {
        foreach (WindowlessComponent wc in m_cl.Childs)
        {
          var gl = wc as EMGeographicLayer;
          if (gl != null)
          {
            var gls = new GeographicLayerSurrogateAllgemein(gl);
            if (gls.ShowCanSelectChilds)
              gls.CanSelectChilds = value;
          }
        }
      }
    }
    public virtual bool ShowCanSelectChilds
    {
      get
      {
        // True as soon as any EMGeographicLayer child's surrogate shows the option, so the row
        // appears only if the setter has a target.
        foreach (WindowlessComponent wc in m_cl.Childs)
        {
          var gl = wc as EMGeographicLayer;
          if (gl != null)
          {
            var gls = new GeographicLayerSurrogateAllgemein(gl);
            if (gls.ShowCanSelectChilds)
              return true;
          }
        }
        return false;
      }
    }
    #endregion
    #region LockChilds
    /// <summary>
    /// Depends on CanSelectChilds. Its RefreshProperties.All makes the grid re-evaluate this
    /// condition when selectability is toggled.
    /// </summary>
    public bool ShowLockChilds { get { return CanSelectChilds; } }
    [CategoryBezeichnungUndEditierbarkeit]
    [LTPropertyResAttribute("VerschiebenDerElemente", Order = 13, Condition = "ShowLockChilds")]
    [TypeConverter(typeof(BoolInvertingTypeConverter))]
    public bool LockChilds
    {
      // Same first-match pattern as CanSelectChilds, defaulting to true. The inverting converter
      // shows the opposite of the stored value.
      get
      {
        foreach (WindowlessComponent wc in m_cl.Childs)
        {
          var gl = wc as EMGeographicLayer;
          if (gl != null)
          {
            var gls = new GeographicLayerSurrogateAllgemein(gl);
            if (gls.ShowLockChilds)
              return gls.LockChilds;
          }
        }
        return true;
      }
      set
      {
        foreach (WindowlessComponent wc in m_cl.Childs)
        {
          var gl = wc as EMGeographicLayer;
          if (gl != null)
          {
            var gls = new GeographicLayerSurrogateAllgemein(gl);
            if (gls.ShowLockChilds)
              gls.LockChilds = value;
          }
        }
      }
    }
    #endregion
    #region Reportvisibility
    [CategorySichtbarkeit]
    [LTPropertyResAttribute("ShowInReportumgebung", Order = 15)]
    [TypeConverter(typeof(ShowInReportUmgebungConverter))]
    public bool ShowIfPartialReportUmgebung
    {
      // Read from the main child only. True when the main child is missing or does not implement
      // IReportVisibilityEx.
      get
      {
        IReportVisibilityEx rv = m_cl.MainChild as IReportVisibilityEx;
        return (rv == null) || rv.ShowIfPartialReportUmgebung;
      }
      // Writes to every child that implements the interface, including the main child, so the
      // getter then reflects the new value.
      set
      {
        foreach (WindowlessComponent wc in m_cl.Childs)
        {
          IReportVisibilityEx rv = wc as IReportVisibilityEx;
          if (rv != null)
          {
            rv.ShowIfPartialReportUmgebung = value;
          }
        }
      }
    }
    #endregion
    #endregion Sichtbarkeit
    #region Kartengrundlage
    /// <summary>
    /// Used as a grid condition, where 1 shows and 0 hides the row, based on whether the replace
    /// command is available.
    /// </summary>
    public int ShowLogicalLayerInfo { get { return GeographicLayerCommands.CommandReplaceLogicalLayer.IsAvailable() ? 1 : 0; } }

    [CategoryQuelle]
    [LTPropertyResAttribute("Kartengrundlage", Condition = "ShowLogicalLayerInfo", Order = 20)]
    [Editor(typeof(ReplaceLogicalLayerTypeEditor), typeof(Drawing.Design.LTTypeEditor))]
    [TypeConverter(typeof(ReplaceLogicalLayerTypeConverter))]
    [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    [MergableProperty(false)]
    public ILogicalLayer LogicalLayerInfo
    {
      get
      {
        // Null when the main child is not a GeographicLayer.
        return (m_cl.MainChild as GeographicLayer)?.LogicalLayer;
      }
      set
      {
        // Picking the current layer again does nothing. The command also gives up silently if it
        // is not found for this compound layer, or if it reports itself disabled after Update.
        if (LogicalLayerInfo == value)
          return;
        var command = GeographicLayerCommands.CommandReplaceCompoundLogicalLayer.Find(m_cl);
        if (command == null)
          return;
        var ec = new WinformsExecutionContext(m_cl.Control as Control);
        command.FillNewLogicalLayers(value);
        command.Update(ec);
        if (!command.Enabled)
          return;
        // Waits on the task, so the setter returns only after the replacement has finished and
        // blocks the calling thread until then.
        command.ExecuteAsync(ec).Wait();
        command.NewLogicalLayers = null; // nicht im MRU behalten
      }
    }

    /// <summary>
    /// Alle unterliegenden Layer aktualisieren
    /// </summary>
    private void UpdateCommandReplaceCompoundLogicalLayer()
    {
      // Appending m_cl refreshes the command on every child and then on the compound layer itself.
      // Update receives no execution context here.
      foreach (WindowlessComponent wc in m_cl.Childs.Cast<WindowlessComponent>().Append(m_cl))
      {
        var command = GeographicLayerCommands.CommandReplaceCompoundLogicalLayer.Find(wc);
        command?.Update(null);
      }
    }
    #endregion
    #region Kartengrundlagendatei
    private int ShowPhysicalFileMapSource
    {
      get
      {
        // When layer replacement is available, the file row shows (2) only for file-based map
        // sources and hides (0) otherwise. Without replacement it falls back to ShowMapSource,
        // which is always 2.
        if (ShowLogicalLayerInfo != 0)
        {
          if (!GeographicLayerSurrogateAllgemein.IsMapSourceFileBased(MapSourceLayer))
            return 0;

          return 2;
        }
        return ShowMapSource;
      }
    }
    private string PhysicalFileMapSourceCaption
    {
      get
      {
        // Uses the same test as ShowPhysicalFileMapSource, so the label matches the branch that
        // decided to show the row.
        if (ShowLogicalLayerInfo != 0)
        {
          return PropertyPages_Resources.Kartengrundlagendatei;
        }
        else
        {
          return PropertyPages_Resources.Kartengrundlage;
        }
      }
    }

    private ILogicalLayer MapSourceLayer
    {
      get
      {
        /* Zuerst den Borderlayer und dann den PointLayer konsultieren.
            */
        ILogicalLayer lm = null;
        // Each BorderLayer or PointLayer access rescans the children. The point layer is used only
        // when there is no border layer or its logical layer is null.
        if (BorderLayer != null)
          lm = BorderLayer.LogicalLayer;
        if (lm == null && PointLayer != null)
          lm = PointLayer.LogicalLayer;
        if (lm == null)
          return null;

        return lm;
      }
    }
    [CategoryQuelle]
    [LTProperty("Callback****Kartengrundlage", Condition = "ShowPhysicalFileMapSource", Order = 20, CallbackUserDisplayName = nameof(PhysicalFileMapSourceCaption))]
    public string PhysicalFileMapSource
    {
      get
      {
        {
          // Any missing link in the chain yields null. There is no setter, so the row is
          // read-only.
          var ll = MapSourceLayer;
          return ll?.PhysicalLayer?.PhysicalMap?.Description;
        }
      }
    }
    #endregion
    #region Ebene
    public int ShowMapSource { get { return 2; } }
    public int ShowMapLayer
    {
      get
      {
        // Hidden (0) without a border layer. Otherwise the border layer's own surrogate decides.
        if (BorderLayer == null)
          return 0;
        var gs = new GeographicLayerSurrogateAllgemein(BorderLayer);
        return gs.ShowMapLayer;
      }
    }
    [CategoryBezug]
    [LTPropertyResAttribute("Ebenennummer", Condition = "ShowMapLayer")]
    [TypeConverter(typeof(EbenenConverter))]
    public string PhysicalMapLayerID
    {
      get
      {
        // Taken only from the border layer, so point or bordertext children never supply a layer
        // number.
        if (BorderLayer == null)
          return null;
        var gs = new GeographicLayerSurrogateAllgemein(BorderLayer);
        return gs.PhysicalMapLayerID;
      }
    }

    #endregion
    #region Untergeordnete Layer

    /// <summary>
    /// Indexes Childs directly. For example, with a single child, GetLogicalLayer(1) returns null.
    /// A non-geographic child at index n also yields null.
    /// </summary>
    ILogicalLayer GetLogicalLayer(int n)
    {
      if (n >= m_cl.Childs.Count)
        return null;
      var g = m_cl.Childs[n] as GeographicLayer;
      if (g == null)
        return null;
      return g.LogicalLayer;
    }
    [LtNestedObject]
    public ILogicalLayer LogicalLayer1 { get { return GetLogicalLayer(0); } }
    [LtNestedObject]
    public ILogicalLayer LogicalLayer2 { get { return GetLogicalLayer(1); } }
    #endregion

    #region Nested Objects
    /// <summary>
    /// Belongs to the main child. Commit assigns it to the other children.
    /// </summary>
    [CategorySichtbarkeit]
    [LtNestedObject]
    public ICustomSignatureScalingController CustomSignatureScalingController { get { return m_cl.MainChild?.CustomSignatureScalingController; } }
    [CategorySichtbarkeit]
    [LtNestedObject]
    public object CustomVisibilityController { get { return m_drs; } }
    #endregion
    #region ICommitablePage Members

    /// <summary>
    /// Without a main child nothing is assigned and the commit still succeeds. Otherwise each other
    /// child gets the main child's scaling and visibility controllers. The result is always true.
    /// </summary>
    public bool Commit()
    {
      if (m_cl.MainChild == null)
        return true;
      var cssc = m_cl.MainChild.CustomSignatureScalingController;
      foreach (WindowlessComponent wc in m_cl.Childs)
      {
        if (wc != m_cl.MainChild)
        {
          wc.CustomSignatureScalingController = cssc;
          wc.CustomVisibilityController = m_cl.MainChild.CustomVisibilityController;
        }
      }

      return true;
    }

    public bool HasModifications()
    {
      // Compares each child's controllers with the main child's using !=. The main child always
      // matches itself, and right after Commit every child matches.
      var cssc = m_cl?.MainChild?.CustomSignatureScalingController;
      foreach (WindowlessComponent wc in m_cl.Childs)
      {
        if (m_cl?.MainChild?.CustomSignatureScalingController != wc.CustomSignatureScalingController)
          return true;
        if (m_cl?.MainChild?.CustomVisibilityController != wc.CustomVisibilityController)
          return true;
      }

      return false;
    }

    public event EventHandler HasModificationsChanged;
    #endregion

    public WindowlessComponent GetWindowlessComponent()
    {
      return m_cl;
    }
  }


  /// <summary>
  /// Names the child property that a grid property stands for. ChildPropertyExpandableConverter
  /// reads it from the property being expanded.
  /// </summary>
  internal class WrapsChildPropertyAttribute : Attribute
  {
    public WrapsChildPropertyAttribute(string s)
    {
      m_s = s;
    }
    string m_s;
    public string ChildPropertyName { get { return m_s; } }
  }

  // ReSharper disable once InconsistentNaming
  internal class ChildPropertyExpandableConverter : GenericExpandableConverter
  {
    CompoundLayerSurrogateAllgemein GetFromContext(ITypeDescriptorContext context)
    {
      return context.Instance as CompoundLayerSurrogateAllgemein;
    }
    /// <summary>
    /// Applies only when the grid instance is this surrogate and a property is being expanded.
    /// </summary>
    protected override bool IsAllowedForContext(ITypeDescriptorContext context)
    {
      return GetFromContext(context) != null && context.PropertyDescriptor != null;
    }
    /// <summary>
    /// Yields a new surrogate for each EMGeographicLayer child in Childs order. Because this is
    /// lazy, each enumeration creates fresh surrogates.
    /// </summary>
    protected override IEnumerable<object> GetNestedObjects(ITypeDescriptorContext context)
    {
      // Alle Geographischen Ebenen auflisten
      var cl = GetFromContext(context);
      if (cl == null)
        yield break;
      foreach (WindowlessComponent wc in cl.CompoundLayer.Childs)
      {
        var gl = wc as EMGeographicLayer;
        if (gl != null)
          yield return new GeographicLayerSurrogateAllgemein(gl);
      }
    }
    /// <summary>
    /// Returns the first WrapsChildPropertyAttribute on the expanded property, or null if it has
    /// none.
    /// </summary>
    WrapsChildPropertyAttribute GetWrapAttribute(ITypeDescriptorContext context)
    {
      if (context.PropertyDescriptor == null)
        return null;
      foreach (var v in context.PropertyDescriptor.Attributes)
      {
        var wrap = v as WrapsChildPropertyAttribute;
        if (wrap != null)
          return wrap;
      }
      return null;
    }
    /// <summary>
    /// With a wrap attribute, only the child property with that exact name is kept. Without one,
    /// the final expression holds for every descriptor, so all child properties pass.
    /// </summary>
    protected override bool FilterProperty(ITypeDescriptorContext context, object owner, PropertyDescriptor pd)
    {
      if (context.PropertyDescriptor == null)
        return false;
      var wrap = GetWrapAttribute(context);
      if (wrap != null)
        return wrap.ChildPropertyName == pd.Name;

      return (context.PropertyDescriptor != null && pd.Name == pd.Name);
    }
    /// <summary>
    /// Labels each nested entry with the child's caption. If that caption equals the parent
    /// compound layer's caption, the logical layer's text is used instead. For example, a child
    /// captioned like its parent is shown by its logical layer.
    /// </summary>
    protected override void OnAfterPropertyDescriptorCreated(ITypeDescriptorContext context, object ownerInner, PropertyDescriptor pdInner, IEditablePropertyDescriptor epd)
    {
      base.OnAfterPropertyDescriptorCreated(context, ownerInner, pdInner, epd);
      var gls = ownerInner as GeographicLayerSurrogateAllgemein;
      if (gls != null && gls.SelectedObject != null)
      {
        string displayName = gls.SelectedObject.Caption;
        var parent = gls.SelectedObject.Parent as Predefined.CompoundLayer;
        if (parent != null && displayName == parent.Caption)
        {
          displayName = gls.SelectedObject.LogicalLayer.ToString();
        }
        epd.SetDisplayName(displayName);
      }
    }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
  public class ContentLegendUsageAttribute : Attribute
  {
    public ContentLegendUsageAttribute(ContentLegendUsages usage)
    {
      Usage = usage;
    }
    /// <summary>
    /// Without an argument, the attribute marks all properties as used in the content legend.
    /// </summary>
    public ContentLegendUsageAttribute()
      : this(ContentLegendUsages.AllProperties)
    { }

    public ContentLegendUsages Usage { get; private set; }
  }

  public static class ContentLegendUsageExtensions
  {
    /// <summary>
    /// Adds the filtering provider to this one object only, so other instances of the same type
    /// keep their full property list.
    /// </summary>
    public static void ShowOnlyPropertiesWithContentLegendUsageAttribute(object surrogateObject)
    {
      System.ComponentModel.TypeDescriptor.AddProvider(new FilterContentLegendTypeDescrionProvider(), surrogateObject);
    }
    public static ContentLegendUsages GetContentLegendUsages(object instance)
    {
      // Reads the class-level attribute. The result is None when the attribute is absent.
      var attribute = instance.GetType().GetCustomAttribute<ContentLegendUsageAttribute>();
      return attribute?.Usage ?? ContentLegendUsages.None;
    }
    public static ContentLegendUsages GetContentLegendUsages(PropertyDescriptor pd)
    {
      foreach (var v in pd.Attributes)
      {
        var a = v as ContentLegendUsageAttribute;
        if (a != null)
          return a.Usage;
      }
      return ContentLegendUsages.None;
    }
  }
  class FilterContentLegendTypeDescriptor : LtPropertySpecTypeDescriptor
  {
    public FilterContentLegendTypeDescriptor(LtPropertySpecTypeDescriptionProvider provider, System.ComponentModel.ICustomTypeDescriptor descriptor, Type objectType)
      : base(provider, descriptor, objectType)
    {
    }
    /// <summary>
    /// A property must pass the base check and also carry a usage other than None.
    /// </summary>
    protected override bool CheckShowProperty(PropertyDescriptor pd)
    {
      if (!base.CheckShowProperty(pd))
        return false;
      return ContentLegendUsageExtensions.GetContentLegendUsages(pd) != ContentLegendUsages.None;
    }
  }

  class FilterContentLegendTypeDescrionProvider : LtPropertySpecTypeDescriptionProvider
  {
    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
      // Wraps the descriptor from the type's registered provider, so the filter works on top of
      // the normal property list.
      var tdp = TypeDescriptor.GetProvider(objectType);
      return new FilterContentLegendTypeDescriptor(this, tdp.GetTypeDescriptor(objectType, instance), objectType);
    }
  }

}
