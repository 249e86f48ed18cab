/*
 * Keeps an ordered list of style templates and turns them into concrete styles for a layer, a
 * style type, a map scale and a scripting context. The factories build the list through a
 * Reconverter and copy its errors. The constructors, the factories and ReadXml finish by numbering
 * the templates in reverse list order. Lookup runs in two stages: a static filter on layer, type,
 * visibility and scale range, then each template's filter expression and its break behaviour,
 * after which GetStyles creates the styles. For editing, each template gets one change handler
 * that forwards property changes as events, and replacing the list raises the list, legend and
 * scale-dependent-style events.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

using BriveVik.Data.Common.Scripting;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Styles.StyleSet.Conversion;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using PropertyChangeArgs = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
  /// <summary>
  /// Gibt die Tabelle der Stylevorlagen an, von der benötigte Definitionsobjekte abgefragt werden können.
  /// </summary>
  [Serializable, XmlRoot("StyleGenerator"), XmlInclude(typeof(PunctiformStyleTemplate)), XmlInclude(typeof(LineStyleTemplate)), XmlInclude(typeof(AreaStyleTemplate))]
  public partial class TemplateStyleGenerator : IStyleGenerator, IStyleGeneratorPretest, IExternalResourceDependent, IIconProvider, IXmlSerializable, ICloneable, IErrorState, IEditSupport, IHasScaleDependentStyles
  {
    /// <summary>
    /// Only stored here and written and read back as an XML attribute; the style lookup does not
    /// read it.
    /// </summary>
    public int LayerCount { get; set; }

    /// <summary>
    /// Dieses Element kann in GetStaticMatchingStyleTemplates übergeben werden, um bei der Suche nach
    /// passenden Stilen eine Skalierungsprüfung zu ignorieren.
    /// </summary>
    public const double IgnoreScale = Double.MaxValue;

    /// <summary>
    /// List order matters: lookups walk it from first to last, so a Break template hides the ones
    /// after it, and the last BaseStyleTemplate gets InverseRank 0. The setter is private so that
    /// ReadXml can swap in the loaded list.
    /// </summary>
    public SerializableList<IStyleTemplate> StyleTemplates { get; private set; } = new SerializableList<IStyleTemplate>();

    /// <summary>
    /// Filled only from Reconverter errors in the factory methods; nothing in this class clears it.
    /// </summary>
    List<ErrorStateItem> _occuredErrors = new List<ErrorStateItem>();

    /// <summary>
    /// Marks templates that already carry a change handler so that they are not subscribed twice.
    /// Only the presence of a key matters, and the value is null. Keys are held weakly, so this
    /// tracking does not keep a dropped template alive.
    /// </summary>
    ConditionalWeakTable<IStyleTemplate, object> _connectedTemplates = new ConditionalWeakTable<IStyleTemplate, object>();
    

    static TemplateStyleGenerator()
    {
      // A static constructor runs once, before the first instance is created or a static member is
      // used.
      Initializer.Initialize();
    }

    /// <summary>
    /// Leerer Konstruktor (wird von XmlSerializer und internen Methoden verwendet).
    /// </summary>
    public TemplateStyleGenerator()
    {
    }

    public static TemplateStyleGenerator FromDefaults(StyleGeneratorDefaults defaults, StyleTypes styleTypes, GeometricDimension layerFeatureDimension)
    {
      // The new generator keeps LayerCount at 0, and the dimension argument does not reach the
      // conversion.
      TemplateStyleGenerator csg = new TemplateStyleGenerator();

      var converter = new Reconverter();

      var gs = converter.ToSldStyles(defaults, styleTypes);

      csg.StyleTemplates.AddRange(gs);

      // Ranks are assigned after the templates are added because AssignBasePriorities numbers
      // whatever the list holds at that moment.
      csg.AssignBasePriorities();

      // Fehler einkopieren
      foreach (var err in converter.GetErrors())
      {
        // Conversion errors do not stop creation; they are kept so that callers can query
        // HasErrors or GetErrors afterwards.
        csg.AddError(err);
      }

      return csg;
    }

    public static TemplateStyleGenerator FromStyle(IStyle ltStyle, double coordinatesPerMeter, StyleGeneratorDefaults missingValueTemplate = null)
    {
      TemplateStyleGenerator csg = new TemplateStyleGenerator();

      var converter = new Reconverter();

      // The scale factor and the optional defaults for missing values go straight to the
      // converter; this class does no checks of its own on them.
      var gs = converter.ToSldStyles(ltStyle, coordinatesPerMeter, missingValueTemplate);

      csg.StyleTemplates.AddRange(gs);

      csg.AssignBasePriorities();

      // Fehler einkopieren
      foreach (var err in converter.GetErrors())
      {
        csg.AddError(err);
      }

      return csg;
    }

    /// <summary>
    /// Konstruktor mit Angabe der Suchtabelle.
    /// </summary>
    /// <param name="styleTemplates">Zuordnungstabelle zu Stilvorlagen.</param>
    /// <param name="layerCount">Anzahl der Layer.</param>
    public TemplateStyleGenerator(IEnumerable<IStyleTemplate> styleTemplates, int layerCount)
    {
      StyleTemplates.AddRange(styleTemplates);
      this.LayerCount = layerCount;
      // Ranks must follow AddRange, or the new templates would have no InverseRank.
      AssignBasePriorities();
    }



    /// <summary>
    /// Ermittelt diejenigen Stilvorlagen aus der Zuordnungstabelle, die
    /// den angegebenen Kriterien entsprechen.
    /// </summary>
    /// <param name="layerName">Name des Layers, auf den gefiltert werden soll.
    /// Da die Liste nur nach Skalierung und Sichtbarkeit durchsucht wird, beschleunigt diese
    /// Angabe die Suche.</param>
    /// <param name="type">Typ (Fläche, Punkt, Linie), der gefiltert werden soll.</param>
    /// <param name="scale">Maßstab (Nenner), für die die Aufstellung der Stile ausgegeben werden soll. Als
    /// besonderer Wert wird <see cref="IgnoreScale"/> akzeptiert, um die Skalierungsprüfung zu ignorieren.</param>
    /// <returns>Aufstellung der passenden Stilvorlagen.</returns>
    private IEnumerable<BaseStyleTemplate> GetStaticMatchingStyleTemplates(string layerName /* optional, null zum Ignorieren */, StyleTypes type, double scale)
    {
      // With IgnoreScale the scale checks are switched off, so the NaN value is never compared.
      // Otherwise the scale denominator is tested against the template's denominator range.
      double mapScale = (scale == IgnoreScale) ? Double.NaN : scale;
      // With IgnoreScale both range checks are skipped, so the NaN placeholder in mapScale is
      // never compared.
      bool checkScale = (scale != IgnoreScale);
      // Always true here, so invisible templates never reach the lookup.
      bool checkVisible = true;

      // The method is lazy: the filter runs as the caller enumerates, and results come out in list
      // order.
      foreach (var _sg in StyleTemplates.Where(_t => type.Contains(_t.GetStyleType())))
      {
        BaseStyleTemplate sg = _sg as BaseStyleTemplate;

        if (sg == null)
        {
          // Entries that are not BaseStyleTemplate carry no layer, visibility or scale data, so
          // they are skipped after the assertion.
          TraceHelper.Assert(false);
          continue;
        }

        // Falls nicht alle Layer genutzt werden sollen, diejenigen herauspicken, die zum Layer passen.
        if (layerName != null && layerName != sg.LayerName)
          continue;

        if (checkVisible && !sg.Visible)
          continue;

        // Ist der Maßstab größer als die höchste Kartenmaßstabszahl-Angabe, so gilt die Vorlage nicht mehr.
        if (checkScale && mapScale < sg.ScaleDenominatorMin)
          continue;

        // Ist der Maßstab kleiner als die niedrigste Kartenmaßstabszahl-Angabe, so gilt die Vorlage auch nicht
        if (checkScale && mapScale > sg.ScaleDenominatorMax)
          continue;

        // Both bounds are inclusive. Example: with ScaleDenominatorMin 1000 and Max 25000, a scale
        // of 10000 or 25000 passes, while 50000 fails the upper check and 500 fails the lower one.
        yield return sg;
      }
    }

    /// <summary>
    /// Ermittelt diejenigen Stilvorlagen aus der Zuordnungstabelle, die den
    /// angegebenen Kriterien entsprechen.
    /// </summary>
    /// <param name="args">Auswahlkriterien.</param>
    /// <returns>Aufstellung der passenden Zuordnungstabelleneinträge.</returns>
    private IEnumerable<BaseStyleTemplate> GetMatchingStyleTemplates(StyleSelectorArgs args)
    {
      // This is an iterator, so the null check runs at the start of enumeration, not when the
      // method is called.
      if (args?.ScriptingContext == null) throw new ArgumentNullException(nameof(args.ScriptingContext));

      // IgnoreZoomRange maps to IgnoreScale, which switches off both range checks in the static
      // filter.
      double scale = args.IgnoreZoomRange ? IgnoreScale : args.ScriptingContext.Scale;

      foreach (var sg in GetStaticMatchingStyleTemplates(args.LayerName, args.StyleTypeFilter, scale))
      {
        ((IServiceProviderSite)sg).ServiceProvider = args.ServiceProvider;

        // The service provider is set on the shared template before its filter is evaluated, in
        // case the expression needs it. A template without an expression, or any template when
        // IgnoreFilters is set, passes; only a false result from the expression excludes it.
        if (!args.IgnoreFilters && sg.FilterExpressionObject?.Expression != null && sg.FilterExpressionObject.EvalOrDefault<Boolean>(args.ScriptingContext, true) == false)
          continue;

        // Überprüfung erfolgreich
        yield return sg;

        // Bei break hier aufhören, es kommen keine weiteren Stile mehr infrage (fertiger Stil).
        if (sg.MultiMatchBehaviour == MultiMatchBehaviour.Break && !args.IgnoreMultiMatchBehaviour)
          break;
      }
    }

    /// <summary>
    /// Gibt alle Styles zurück, die zu den Kriterien passen und mit CreateStyle erzeugt werden können.
    /// </summary>
    /// <param name="args">Auswahlkriterien, anhand denen der Style bestimmt werden kann.</param>
    /// <returns>Aufstellung der Styleobjekte.</returns>
    public IEnumerable<IStyle> GetStyles(StyleSelectorArgs args)
    {
      // Also an iterator, so both argument checks fire on first enumeration rather than at the
      // call.
      if (args == null) throw new ArgumentNullException(nameof(args));
      if (args?.ScriptingContext == null) throw new ArgumentNullException("args.ScriptingContext");

      foreach (var sg in GetMatchingStyleTemplates(args))
      {
        // The break decision is taken upstream on matching, so a Break template still ends the
        // search even when CreateStyle returns null for it and nothing is yielded.
        var sty = sg.CreateStyle(args.ScriptingContext);

        if (sty != null)
          yield return sty;
      }
    }

    /// <summary>
    /// <see cref="IStyleGeneratorPretest.HasStyles"/>
    /// </summary>
    /// <param name="e">Kriterien.</param>
    /// <returns>true, wenn Darstellungen möglich sind.</returns>
    public Boolean HasStyles(StyleGeneratorPretestArgs e)
    {
      if (e == null) throw new ArgumentNullException(nameof(e));

      // Converts the pretest args' own "ignore scale" marker into this class's IgnoreScale value.
      double m_Scale = e.Scale == StyleGeneratorPretestArgs.IgnoreScale ? IgnoreScale : e.Scale;

      // Checks every layer with the static filter only; filter expressions and break behaviour are
      // not evaluated, so true means a style may apply, not that one will.
      var sgs = GetStaticMatchingStyleTemplates(null, e.StyleTypeFilter, m_Scale);

      foreach (var sg in sgs)
      {
        // When the caller asks for it, templates that can never draw anything visible do not
        // count; the first remaining match returns true at once.
        if (e.IgnoreFullTransparentStyles && sg.IsAlwaysInvisible())
          continue;

        return true;
      }
      return false;
    }

    /// <summary>
    /// Flattens the resources of every template that implements IExternalResourceDependent; any
    /// other template contributes nothing, and a null list yields an empty sequence.
    /// </summary>
    public IEnumerable<IExternalResource> GetExternalResources()
    {
      if (StyleTemplates == null)
        yield break;

      foreach (var sty in StyleTemplates)
      {
        var extRes = sty as IExternalResourceDependent;

        if (extRes == null)
          continue;

        foreach (var ext in extRes.GetExternalResources())
        {
          yield return ext;
        }
      }
    }

    /// <summary>
    /// Bestimmt die <see cref="BaseStyleTemplate.InverseRank"/>-Angabe für alle Stilvorlagen.
    /// </summary>
    private void AssignBasePriorities()
    {
      int rank = 0;

      // Der untere Stil soll am niedrigsten skaliert sein, aber oben stehen, die List.
      // Wird hier also in umgekehrter Reihenfolge durchgelaufen und die Wertigkeiten ausgewiesen.
      foreach (var sg in StyleTemplates.OfType<BaseStyleTemplate>().Reverse())
      {
        // Example: for BaseStyleTemplates [A, B, C] the reverse walk gives C = 0, B = 1, A = 2.
        // Entries of any other type get no rank and use up no number.
        sg.InverseRank = rank++;
      }
    }


    #region IXmlSerializable-Members

    public XmlSchema GetSchema()
    {
      // Returning null is the usual IXmlSerializable answer when no schema is supplied.
      return null;
    }


    public virtual void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

      // Attributes go out before any child element, because XmlWriter accepts no attributes once
      // element content has started.
      helper.WriteAttributeString("LayerCount", this.LayerCount);
      helper.WriteAttributeString("HintTopographicIcons", this.HintTopographicIcons);

      helper.WriteBaseClass(null);

      // Siehe Klassendefinition
      helper.Write("StyleTemplates", StyleTemplates, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
    }


    /// <summary>
    /// Reads what WriteXml writes: the attributes, then the list of style templates; the ranks
    /// of the templates are assigned again afterwards.
    /// </summary>
    public virtual void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

      // The current values serve as defaults when an attribute is absent.
      this.LayerCount = helper.GetAttribute("LayerCount", this.LayerCount);
      this.HintTopographicIcons = helper.GetAttribute("HintTopographicIcons", this.HintTopographicIcons);

      // Reset first so that a missing StyleTemplates element leaves an empty list instead of the
      // templates held before the read.
      this.StyleTemplates = new SerializableList<IStyleTemplate>();
      // The callback replaces the list with the loaded one and turns a null result into an empty
      // list, so StyleTemplates never ends up null here.
      helper.ReadDelayed<SerializableList<IStyleTemplate>>("StyleTemplates", list => this.StyleTemplates = list ?? new SerializableList<IStyleTemplate>());

      helper.ReadElements(null);

      // Runs after ReadElements so that the ranks match the list that was actually loaded.
      AssignBasePriorities();
    }

    #endregion

    #region ICloneable

    public object Clone()
    {
      // The copy is made through serialization rather than member by member; a null result is
      // turned into a general Exception.
      var clone = SerializationBasedClone.CloneBySerialization(this);

      if (clone == null)
        throw new Exception("Clone failed");

      return clone;
    }

    #endregion

    #region IIconProvider

    public Boolean HintTopographicIcons { get; set; }

    IImage IIconProvider.GetIcon(IconProviderArgs args)
    {
      // The icon is chosen from the whole template list, with the topographic hint passed through.
      return StyleTemplateIconSupport.GetIcon(args, StyleTemplates, HintTopographicIcons);
    }

    #endregion

    #region IErrorState
    void AddError(ErrorStateItem errorStateItem)
    {
      _occuredErrors.Add(errorStateItem);
    }

    public Boolean HasErrors()
    {
      return _occuredErrors.Count > 0;
    }

    /// <summary>
    /// Returns the internal list itself, so later AddError calls show up through the same
    /// reference.
    /// </summary>
    public IEnumerable<ErrorStateItem> GetErrors()
    {
      return _occuredErrors;
    }

    #endregion

    #region IEditSupport
    public event StyleTemplatePropertyChangedEventHandler StyleTemplatePropertyChanged;

    public event EventHandler StyleTemplateListChanged;

    void OnStyleEdited(IStyleTemplate style, StyleTemplatePropertyChangedEventArgs e)
    {
      // The template that was edited is passed as the sender, not the generator.
      this.StyleTemplatePropertyChanged?.Invoke(style, e);
    }

    /// <summary>
    /// One instance is created per connected template. It keeps the generator only through a weak
    /// reference, so a template's subscriptions do not keep the generator alive. It remembers the
    /// old value between the Changing and the Changed event, so the two must come in that order for
    /// the pair to report the right old value.
    /// </summary>
    class StyleChangedHandler
    {
      System.WeakReference<TemplateStyleGenerator> wrStyleGenerator;
      Object oldValue;
      string propertyName;

      public StyleChangedHandler(TemplateStyleGenerator styleGenerator)
      {
        this.wrStyleGenerator = new WeakReference<TemplateStyleGenerator>(styleGenerator);
      }

      public void StylePropertyChanged(Object sender, PropertyChangedEventArgs e)
      {
        var iStyle = (IStyleTemplate)sender;

        // The object whose property changed is taken from the event args, and the new value is
        // read from it after the change.
        var target = PropertyChangeArgs.StylePropertyChangedEventArgs.GetTarget(e);

        TraceHelper.Assert(target != null);

        var newValue = (target == null) ? null : GetPropertyValue(target, e.PropertyName);

        var args = new StyleTemplatePropertyChangedEventArgs(e.PropertyName, target, this.oldValue, newValue);

        TemplateStyleGenerator tsg;

        // The change is forwarded only while the generator still exists; once it has been
        // collected, edits pass silently.
        if (sender is IStyleTemplate && this.wrStyleGenerator.TryGetTarget(out tsg))
          tsg.OnStyleEdited((IStyleTemplate)sender, args);
      }

      static object GetPropertyValue(object sender, string propertyName)
      {
        // propertyName must name a public property on the target's runtime type; otherwise
        // GetProperty returns null and the GetValue call throws.
        Type t = sender.GetType();

        // Ermittelt den aktuellen Wert der Property, von dem der Style abhängig ist.
        var value = t.GetProperty(propertyName).GetValue(sender, null);

        return value;
      }

      public void StylePropertyChanging(Object sender, PropertyChangingEventArgs e)
      {
        var iStyle = (IStyleTemplate)sender;

        var target = PropertyChangeArgs.StylePropertyChangingEventArgs.GetTarget(e);

        TraceHelper.Assert(target != null);

        // The value is captured before the change so that the following StylePropertyChanged can
        // report it as the old value.
        this.oldValue = (target == null) ? null : GetPropertyValue(target, e.PropertyName);
        this.propertyName = e.PropertyName;
      }
    }

    IEnumerable<IStyleTemplate> IEditSupport.GetEditableStyleTemplates(StyleTypes styleTypes, System.IServiceProvider serviceProvider)
    {
      // Lazy: each template is connected and given the provider only as the caller enumerates it.
      foreach (var templ in StyleTemplates.Where(_t => styleTypes.Contains(_t.GetStyleType())))
      {
        // A handler is attached only once per template, even when enumerated repeatedly.
        this.InternalConnectEditedStyleTemplate(templ);

        // Evtl. Provider reichen
        var _site = templ as IServiceProviderSite;

        if (_site != null)
          _site.ServiceProvider = serviceProvider;

        yield return templ;
      }
    }

    void IEditSupport.SetEditableStyleTemplates(IEnumerable<IStyleTemplate> styleTemplates)
    {
      foreach (var _templ in styleTemplates)
      {
        var templ = _templ as IStyleTemplate;

        // Templates not yet in the list are connected here, and those already present are left as
        // they are. A null entry is not found in the list, so it reaches the assertion and is
        // skipped.
        if (!this.StyleTemplates.Contains(templ))
        {
          if (templ == null)
          {
            TraceHelper.Assert(false, "Müsste ein IStyleTemplate sein...");
            continue;
          }

          this.InternalConnectEditedStyleTemplate(templ);
        }
      }

      // styleTemplates is enumerated a second time here, so callers should pass a collection that
      // can be enumerated again. Null entries are dropped by OfType.
      this.StyleTemplates.Clear();
      this.StyleTemplates.AddRange(styleTemplates.OfType<IStyleTemplate>());
      
      // The list event fires first, then the legend and scale-dependent events, all after the new
      // list is in place.
      this.StyleTemplateListChanged?.Invoke(this, EventArgs.Empty);
      
      this.RaiseLegendEntriesChanged();
    }

    private void InternalConnectEditedStyleTemplate(IStyleTemplate styleTemplate)
    {
      object connected;
      // ConditionalWeakTable.Add throws on a key that is already present, so this lookup both
      // prevents a duplicate subscription and avoids that exception.
      if (this._connectedTemplates.TryGetValue(styleTemplate, out connected))
        return;
      this._connectedTemplates.Add(styleTemplate, null);

      var changeHandler = new StyleChangedHandler(this);

      // Changing is subscribed before Changed, matching the order in which the handler expects the
      // events.
      styleTemplate.PropertyChanging += changeHandler.StylePropertyChanging;
      styleTemplate.PropertyChanged += changeHandler.StylePropertyChanged;
    }

    IStyleTemplate IEditSupport.CreateStyle(StyleTypes styleTypes)
    {
      var converter = new Reconverter();

      // A fresh StyleGeneratorDefaults supplies default settings, and the style types choose what
      // gets converted.
      var gs = converter.ToSldStyles(new StyleGeneratorDefaults(), styleTypes);

      // Exactly one template is required; zero results or several both throw.
      if (gs == null || !gs.Any() || gs.Count() != 1)
        throw new InvalidOperationException("26011457981: Es konnte kein einzelner Stil erzeugt werden.");

      if (converter.HasErrors())
        throw new InvalidOperationException("26011457982: Fehler beim Erzeugen des Stils.");

      var st = gs.First();

      // The new template is named and connected but not added to StyleTemplates; it joins the list
      // only when passed back through SetEditableStyleTemplates.
      st.Name = StyleSetResources.Neu;

      InternalConnectEditedStyleTemplate(st);

      return st;
    }

    #endregion
    #region IHasScaleDependentStyles

    public event System.EventHandler<ScaleDependentStylesChangedArgs> ScaleDependentStylesChanged;

    public String ID { get; }

    void RaiseScaleDependentStylesChanged()
    {
      // Always reports the reason Unknown, so listeners have to re-read the descriptions.
      this.ScaleDependentStylesChanged?.Invoke(this, new ScaleDependentStylesChangedArgs(ScaleDependentStylesChangedArgsReason.Unknown));
    }

    /// <summary>
    /// Returns true at the first BaseStyleTemplate that allows its scale range to be changed;
    /// GetScaleDependentStyleDescriptions yields exactly these templates.
    /// </summary>
    public bool HasScaleDependentStyles()
    {
      foreach (var _sty in this.StyleTemplates)
      {
        var sty = _sty as BaseStyleTemplate;

        if (sty == null)
        {
          TraceHelper.Assert(false);
          continue;
        }

        if (sty.AllowChangeScaleRange())
          return true;
      }

      return false;
    }

    /// <summary>
    /// Refers to its template by Guid and looks it up on each access, so it follows changes to the
    /// list. Once the template is gone, the setters do nothing, Caption is null and Category falls
    /// back to the not-specified value.
    /// </summary>
    class ScaleDependentStyleDescription : IScaleDependentStyleDescription, IScaleDependentStyle
    {
      public ScaleDependentStyleDescription(TemplateStyleGenerator templateStyleGenerator, Guid styleTemplateID)
      {
        this.TemplateStyleGenerator = templateStyleGenerator;
        this.StyleTemplateID = styleTemplateID;
      }

      public TemplateStyleGenerator TemplateStyleGenerator { get; private set; }
      public Guid StyleTemplateID { get; private set; }

      BaseStyleTemplate GetStyleTemplate()
      {
        // If several templates share a Guid, the first one in list order wins.
        return this.TemplateStyleGenerator.StyleTemplates.OfType<BaseStyleTemplate>().Where(_t => _t.Guid == this.StyleTemplateID).FirstOrDefault();
      }

      /// <summary>
      /// The Guid string serves as a name that stays stable across renames, while Caption shows the
      /// template's display name.
      /// </summary>
      public string Name => this.StyleTemplateID.ToString();
      public string Caption => GetStyleTemplate()?.Name;

      public ScaleDependentStyleCategories Category
      {
        get
        {
          var template = this.GetStyleTemplate();

          if (template == null)
            return ScaleDependentStyleCategories.NotSpecifiedScaleDependentStyleCategory;

          return template.GetStyleType().ToScaleDependentStyleCategory();
        }
      }

      public bool VisibilitySupported => true;

      public bool Visible
      {
        get => this.GetStyleTemplate().Visible;
        set
        {
          if (this.GetStyleTemplate() != null)
            this.GetStyleTemplate().Visible = value;
        }
      }

      public int ScaleDenominatorMin
      {
        get => this.GetStyleTemplate().ScaleDenominatorMin;
        set
        {
          if (this.GetStyleTemplate() != null)
            this.GetStyleTemplate().ScaleDenominatorMin = value;
        }
      }

      public int ScaleDenominatorMax
      {
        get => this.GetStyleTemplate().ScaleDenominatorMax;
        set
        {
          if (this.GetStyleTemplate() != null)
            this.GetStyleTemplate().ScaleDenominatorMax = value;
        }
      }
    }

    public IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions()
    {
      foreach (var _sty in this.StyleTemplates)
      {
        var sty = _sty as BaseStyleTemplate;

        if (sty == null)
        {
          TraceHelper.Assert(false);
          continue;
        }

        if (sty.AllowChangeScaleRange())
        {
          // Only the generator and the Guid are stored, not the template object, so the
          // description stays valid if the list is later replaced.
          yield return new ScaleDependentStyleDescription(this, sty.Guid);
        }
      }
    }

    #endregion
    #region Legend

    IEnumerable<LegendEntry> EnumLegendEntries(EnumerateLegendEntriesArgs args)
    {
      // Groups templates by their legend text: the first template with a given text creates the
      // entry, and later ones with the same text are added to it.
      Dictionary<string, LegendEntry> allLegendEntries = new Dictionary<string, LegendEntry>();

      foreach (var _sty in this.StyleTemplates)
      {
        var sty = _sty as BaseStyleTemplate;

        if (sty == null)
        {
          TraceHelper.Assert(false);
          continue;
        }

        if (sty.VisibleInLegend && !String.IsNullOrEmpty(sty.LegendEntry))
        {
          var legendType = LegendEntryType.LinearOrSurface;

          // Only PunctiformStyleTemplate counts as punctiform; line and area templates share the
          // LinearOrSurface type.
          if (_sty is PunctiformStyleTemplate)
            legendType = LegendEntryType.Punctiform;

          if (args.TypeFilter.HasValue)
          {
            if (args.TypeFilter.Value != legendType)
              continue;
          }

          LegendEntry legendEntry = null;

          // The grouping key is the text alone. Without a type filter, a point template and a line
          // template with the same text share one entry, whose type comes from the first one
          // found. Example: A ("Road", line), B ("Road", line), C ("Well", point) give two
          // entries, "Road" holding A and B.
          if (!allLegendEntries.TryGetValue(sty.LegendEntry, out legendEntry))
          {
            legendEntry = new LegendEntry(args, _sty, legendType, sty.LegendEntry, sty.LegendEntry);

            allLegendEntries.Add(sty.LegendEntry, legendEntry);
          }
          else
          {
            legendEntry.StyleTemplates.Add(_sty);
          }
        }
      }

      return allLegendEntries.Values;
    }

    public IEnumerable<IGeographicLegendEntry> GetLegendEntries(EnumerateLegendEntriesArgs e)
    {
      // Builds a fresh grouping on every call from the current list.
      return EnumLegendEntries(e);
    }

    public event System.EventHandler LegendEntriesChanged;

    void RaiseLegendEntriesChanged()
    {
      // Both events fire because changing the list affects legend entries and scale-dependent
      // styles alike.
      this.LegendEntriesChanged?.Invoke(this, EventArgs.Empty);
      this.ScaleDependentStylesChanged?.Invoke(this, new ScaleDependentStylesChangedArgs(ScaleDependentStylesChangedArgsReason.Unknown));
    }

    #endregion
  }
}
