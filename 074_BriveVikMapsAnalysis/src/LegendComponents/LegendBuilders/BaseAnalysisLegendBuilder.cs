/*
 * Abstract base for analysis legend builders that adds a stored zoom-dependent scale mode,
 * scripting contexts for legend class entries, and a filter that decides which well-known macro
 * parts apply. The scripting contexts are built lazily. Each provider wraps a factory that creates
 * a WerteklasseEntryContext for one entry, attaches a nested provider for the classification
 * context, and lets Legende wrap the result when a legend is set. The macro filter reads the
 * current legend description from Legende and rejects parts that need class bounds, non-discrete
 * classes or numeric data that the description lacks. ReadXml and WriteXml handle
 * ZoomDependentScaleMode first and then pass the remaining content to the base class.
 */
using System;
using System.Data;
using System.Linq;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders
{
  [DefaultResourceClass(typeof(LegendBuilders_Resources))]
  public abstract class BaseAnalysisLegendBuilder : BaseLegendBuilder, IWerteklasseEntryContextProvider, IWellKnownMacroPartFilter
  {
    #region Private Fields
    private ZoomDependentScaleModes _zoomDependentScaleMode;

    #endregion

    #region Constructors
    public BaseAnalysisLegendBuilder()
    {
      // Each builder starts with the resource default error text until something else assigns
      // ErrorText.
      ErrorText = LegendBuilders_Resources.DefaultErrorText;
    }

    #endregion
    
    #region protected methods
    /// <summary>
    /// Changes SortOrder only in Default mode and only when a legend is attached. The description
    /// receives the current order and returns its preferred one. Any other mode leaves SortOrder
    /// untouched.
    /// </summary>
    protected void InitSortOrderDefaults(ILegendDescription description,
      InitDefaultsModes mode)
    {
      if (Legende != null && mode == InitDefaultsModes.Default)
      {
        Legende.SortOrder = description.GetPreferredSortOrder(Legende.SortOrder);
      }
    }
    #endregion protected methods

    #region ZoomDependentScaleMode
    public ZoomDependentScaleModes ZoomDependentScaleMode
    {
      get { return this._zoomDependentScaleMode; }
      set { this._zoomDependentScaleMode = value; }
    }
    #endregion

    #region IWerteklasseEntryContextProvider-Mitglieder
    IScriptingContextProvider IWerteklasseEntryContextProvider.GetWerteklasseEntryContextProvider(ILegendDescription description, ILegendListEntry entry)
    {
      return InternalGetWerteklasseEntryContextProvider(description, entry);
    }

    protected IScriptingContextProvider InternalGetWerteklasseEntryContextProvider(ILegendDescription description,
      ILegendListEntry entry)
    {
      // No context is built here. The lambda captures entry and description, and
      // CreateWerteklasseEntryContext runs only when the provider asks for a context, so it sees
      // Legende as it is at that time.
      return new DefaultScriptingContextProvider(() => CreateWerteklasseEntryContext(entry, description));
    }

    private IScriptingContext CreateWerteklasseEntryContext(ILegendListEntry entry, ILegendDescription description)
    {
      // A null description gives a null type converter. The entry can also be null when
      // WerteklasseScriptingContextProvider finds no entries.
      WerteklasseEntryContext result = new(entry,
        description?.GetTypeConverter(), Legende);
      if (description != null)
      {
        // The nested classification context is attached only when a description exists, and it is
        // also created lazily.
        result.KlassifizierungScriptingContextProvider = new DefaultScriptingContextProvider(
          () => this.CreateKlassifizierungContext(description));
      }
      IScriptingContext context = result;

      if (Legende != null)
      {
        // Legende may wrap the entry context. Without a legend, the bare entry context is
        // returned.
        context = Legende.CreateScriptingContext(result);
      }

      return context;
    }

    private IScriptingContext CreateKlassifizierungContext(ILegendDescription description)
    {
      // The as-cast yields null when the description is not a BaseClassificationDescription, and
      // that null is passed to the context.
      BaseClassificationDescription classificationDescription = description as BaseClassificationDescription;
      return new BaseKlassifizierungDescriptionContext(classificationDescription);
    }

    public IScriptingContextProvider WerteklasseScriptingContextProvider
    {
      get
      {
        // Uses the first expanded entry as a sample. With no legend, no entry list or an empty
        // list, the context is built with a null entry and possibly a null description.
        ILegendDescription? description = Legende?.GetCurrentLegendDescription(true, LegendDescriptionRequirements.ExpandEntryList | LegendDescriptionRequirements.GeometryRequired);
        ILegendEntryListDescription? entryList = description as ILegendEntryListDescription;
        return new DefaultScriptingContextProvider(()=>CreateWerteklasseEntryContext(entryList?.Entries?.FirstOrDefault(), description));
      }
    }

    #endregion

    #region IWellKnownMacroPartFilter-Mitglieder

    /// <summary>
    /// Subclasses override this to allow MusterAnfang parts; the default rejects them.
    /// </summary>
    protected virtual bool UsesMusterfeldMacro()
    {
      return false;
    }

    bool IWellKnownMacroPartFilter.IsApplicable(WellKnownMacroParts p)
    {
      // Unlike WerteklasseScriptingContextProvider, this also requests AllEntries, so the discrete
      // check below sees every class.
      ILegendDescription? description = Legende?.GetCurrentLegendDescription(true, LegendDescriptionRequirements.ExpandEntryList | LegendDescriptionRequirements.GeometryRequired |LegendDescriptionRequirements.AllEntries);

      if (description == null)
      {
        // Without a description nothing can be checked, so every part is allowed.
        return true;
      }

      // MusterAnfang is decided only by UsesMusterfeldMacro, before any classification or data
      // type check.
      if ((p & WellKnownMacroParts.MusterAnfang) == WellKnownMacroParts.MusterAnfang)
      {
        return this.UsesMusterfeldMacro();
      }
      
      ClassificationDescription? classificationDescription = description as ClassificationDescription;

      // A description that is not a ClassificationDescription has no class bounds or class sums,
      // so those parts and their bracketed variants are rejected.
      if (classificationDescription == null)
      {
        if ((p & WellKnownMacroParts.ShowKlassengrenzen) == WellKnownMacroParts.ShowKlassengrenzen)
        {
          return false;
        }
        if ((p & WellKnownMacroParts.Von) == WellKnownMacroParts.Von)
        {
          return false;
        }
        if ((p & WellKnownMacroParts.Bis) == WellKnownMacroParts.Bis)
        {
          return false;
        }
        if ((p & WellKnownMacroParts.Zwischentext) == WellKnownMacroParts.Zwischentext)
        {
          return false;
        }
        if ((p & WellKnownMacroParts.ShowBelegungGeklammert) == WellKnownMacroParts.ShowBelegungGeklammert)
        {
          return false;
        }
        if ((p & WellKnownMacroParts.ShowKlassensummeAbsolutGeklammert) == WellKnownMacroParts.ShowKlassensummeAbsolutGeklammert)
        {
          return false;
        }
        if ((p & WellKnownMacroParts.ShowKlassensummeProzentualGeklammert) == WellKnownMacroParts.ShowKlassensummeProzentualGeklammert)
        {
          return false;
        }
      }
      else
      {
        // The classification counts as discrete if any entry is a DiscreteClassEntry. For example,
        // one range entry plus one discrete entry gives true. Bound, Von, Bis and Zwischentext
        // parts are then rejected, but the bracketed parts stay allowed.
        var isdiskret = !classificationDescription.Entries.Where(_e=>_e is DiscreteClassEntry)
          .IsEmpty();

        if (isdiskret && (p & WellKnownMacroParts.ShowKlassengrenzen) == WellKnownMacroParts.ShowKlassengrenzen)
        {
          return false;
        }
        if (isdiskret && (p & WellKnownMacroParts.Von) == WellKnownMacroParts.Von)
        {
          return false;
        }
        if (isdiskret && (p & WellKnownMacroParts.Bis) == WellKnownMacroParts.Bis)
        {
          return false;
        }
        if (isdiskret && (p & WellKnownMacroParts.Zwischentext) == WellKnownMacroParts.Zwischentext)
        {
          return false;
        }
      }

      Type? dataType = description.GetDataType();
      // A null or non-numeric data type rejects any part that shares a bit with NumericOnlyFlags.
      // A combined value of p fails if even one of its flags is numeric-only.
      if (dataType == null || !dataType.IsNumeric())
      {
        if ((p & WellKnownMacroParts.NumericOnlyFlags) != 0)
        {
          return false;
        }
      }
      return true;
    }
    #endregion

    #region Xml-Implementierung
    public override void ReadXml(System.Xml.XmlReader reader)
    {
      LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
      // Reads the mode before handing the remaining elements to the base reader, mirroring the
      // order in WriteXml.
      this.ZoomDependentScaleMode = h.GetEnumValue<ZoomDependentScaleModes>("ZoomDependentScaleMode");
      h.ReadElements(base.ReadXml);
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
      LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
      // Written before the base class content so that ReadXml finds it first.
      h.WriteEnumValue("ZoomDependentScaleMode", this.ZoomDependentScaleMode);
      h.WriteBaseClass(base.WriteXml);
    }
    #endregion
  }
}
