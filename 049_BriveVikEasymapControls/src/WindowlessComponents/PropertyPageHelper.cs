/*
 * Builds the property-grid pages shown for a selection of HeaderedGrid components such as legends,
 * diagrams and table elements. GetPropertyPages wraps each component in surrogate objects for
 * three kinds of page (general, settings, content), chosen by runtime type tests, and loads each
 * kind into its own SurrogateHolderPropertyGrid. AllowSpecific decides whether content surrogates
 * are built at all. The other helpers filter a selection, rename pages, format a caption, create a
 * header element and log an analysis insert.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents
{
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Interfaces;
using static BriveVik.Maps.Analysis.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using PropertyPages;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Resources = BriveVik.Easymap.Controls.WindowlessComponents;

public static class PropertyPageHelper
  {
    /// <summary>
    /// Only HeaderedGrid instances qualify; any other object, and null, give false.
    /// </summary>
    public static bool AllowMultiselect(object obj)
      {
      if (obj is HeaderedGrid)
        return true;

      return false;
      }


    public static List<HeaderedGrid> ToList(IEnumerable<object> cmps)
      {
      return cmps.WhereType<HeaderedGrid>().ToList();
      }


    /// <summary>
    /// An empty list is accepted; a single null entry rejects the whole selection, so [a, null]
    /// gives false.
    /// </summary>
    public static bool AllowMultiEdit(List<HeaderedGrid> cmps)
      {
      if (cmps.Count == 0)
        return true;

      for (int i = 0; i < cmps.Count; i++)
        {
        if (cmps[i] == null)
          return false;
        }

      return true;
      }


    /// <summary>
    /// Compares exact runtime types with the first entry, so a legend and a subclass of its type
    /// give false. An empty list gives true.
    /// </summary>
    public static bool AllowSpecific(List<HeaderedGrid> cmps)
      {
      if (cmps.Count == 0)
        return true;

      for (int i = 0; i < cmps.Count; i++)
        {
        if (cmps[i].GetType() != cmps[0].GetType())
          return false;
        }

      return true;
      }


    private static object CreateSpecificPage(HeaderedGrid blc)
      {
      // Branches run in order and the first match wins, so a type that passes several tests gets
      // the earliest surrogate. Diagram components and unmatched types return null, which means
      // they get no content page.
      if (blc is EMMapbasedDiagrammanalyseFkLegend || blc is EMRecordbasedDiagrammanalyseFkLegend)
        return new LegendSurrogateDiagrammFarbLegende(blc as LegendKlassifizierung);

      if (blc is DiagramComponentBaseLegend)
       return new LegendSurrogateEinzeldiagrammFarbLegende(blc as DiagramComponentBaseLegend);

      else if (blc is LegendKlassifizierung)
        return new LegendSurrogateKlassifizierteLegende(blc as LegendKlassifizierung);

      else if (blc is BaseHistogrammComponent)
        return new LegendSurrogateHistogramm(blc as BaseHistogrammComponent);

      else if (blc is BaseDiagramComponent)
        return null;

      else if (blc is BaseDiagramSizeLegendComponent)
        return new LegendSurrogateDiagramSize(blc as BaseDiagramSizeLegendComponent);

      else if (blc is EMTableElement)
       return new TableElementSurrogates(blc as EMTableElement);

      return null;
      }


    /// <summary>
    /// Never returns null, so every component adds one general surrogate. Table elements are
    /// checked first, then diagrams, and every other component falls back to the legend surrogate.
    /// </summary>
    private static object CreateSpecificAllgemeinPage(HeaderedGrid blc)
      {
      if (blc is EMTableElement)
        return new TableElementSurrogateAllgemein(blc);

        if (blc is BaseDiagramComponent)
            return new DiagramComponentSurrogateAllgemein(blc);

        return new LegendSurrogateAllgemein(blc);
      }


    /// <summary>
    /// Same type order and fallback as the general page, so settings surrogates also line up
    /// one-to-one with cmps.
    /// </summary>
    private static object CreateSpecificEinstellungenPage(HeaderedGrid blc)
      {
      if (blc is EMTableElement)
        return new TableElementSurrogateEinstellungen(blc);

        if (blc is BaseDiagramComponent)
            return new DiagramComponentSurrogateEinstellungen(blc);


        return new LegendSurrogateEinstellungen(blc);
      }


    public static Control[] GetPropertyPages(List<HeaderedGrid> cmps)
      {
      bool allowSpecific = AllowSpecific(cmps);

      List<Control> pages = new List<Control>();

      SurrogateHolderPropertyGrid genpg = new SurrogateHolderPropertyGrid(cmps);
      SurrogateHolderPropertyGrid settingspg = new SurrogateHolderPropertyGrid(cmps);
      // Created on every call, but only added when some component produces a content surrogate.
      SurrogateHolderPropertyGrid contpg = new SurrogateHolderPropertyGrid(cmps);

      ArrayList generalObjects = new ArrayList();
      ArrayList settingsObjects = new ArrayList();
      ArrayList contentObjects = new ArrayList();

      for (int i = 0; i < cmps.Count; i++)
        {
        generalObjects.Add(CreateSpecificAllgemeinPage(cmps[i]));
        settingsObjects.Add(CreateSpecificEinstellungenPage(cmps[i]));

        // Content pages are built only when every selected item has the same type. Null results
        // are skipped, so contentObjects may be shorter than cmps.
        if (allowSpecific)
          {
          object specificPage = CreateSpecificPage(cmps[i]);

          if (specificPage != null)
            contentObjects.Add(specificPage);
          }
        }

      // The general and settings pages are always returned, in that order, followed by the content
      // page if present. TabIndex sets the tab order independently of the array order: settings 0,
      // content 1, general 2.
      genpg.SelectedObjects = generalObjects.ToArray();
      genpg.Name = Resources.WindowlessComponents_Resources.Allgemein;
      genpg.Size = new System.Drawing.Size(200, 400);
      genpg.TabIndex = 2;
      pages.Add(genpg);

      settingspg.SelectedObjects = settingsObjects.ToArray();
      settingspg.Name = Resources.WindowlessComponents_Resources.Einstellungen;
      settingspg.Size = new System.Drawing.Size(200, 400);
      settingspg.TabIndex = 0;
      pages.Add(settingspg);

      // With mixed types, or when every component's content surrogate is null, only two pages are
      // returned.
      if (contentObjects.Count > 0)
        {
        contpg.SelectedObjects = contentObjects.ToArray();
        contpg.Name = Resources.WindowlessComponents_Resources.Inhalt;
        contpg.Size = new System.Drawing.Size(200, 400);
        contpg.TabIndex = 1;
        pages.Add(contpg);
        }

      return pages.ToArray();
      }


    public static string TypeUseDescription(IAnalysisBasedLegend legende)
      {
      // Returns an empty string when either the legend or its analysis is missing. Otherwise it
      // gives the Zu resource text, a space and the analysis caption.
      if (legende == null || legende.Analyse == null)
        return string.Empty;

      return string.Format("{0} {1}", Resources.WindowlessComponents_Resources.Zu, legende.Analyse.Caption);
      }


    public static void ReplacePageName(IEnumerable<Control> pages, string oldName, string newName)
      {
      // The matches are copied with ToArray before any renaming, and every page with an exactly
      // equal name is renamed.
      foreach (Control ctrl in pages.Where(p => p.Name == oldName).ToArray())
        {
        ctrl.Name = newName;
        }
      }


    public static TextElement CreateEMHeaderElement()
      {
      var headerElement = new GridHeaderElements.EMGridHeaderTextElement();

      return headerElement;
      }


    /// <summary>
    /// Logs the insertion of an analysis (its type) as a telemetry action.
    /// </summary>
    public static void AddTelemetryLogs(BriveVik.Maps.Analysis.Analysis analysis)
      {
      // A null analysis logs nothing. The action text uses the short type name, and the Type
      // property carries the full namespace-qualified name.
      if (analysis == null)
        return;

      BriveVik.Services.Telemetry.LogAction("Analysis Insert: " + analysis.GetType().Name,
        new Dictionary<string, string> { { "Type", analysis.GetType().FullName } });
      }
    }
}
