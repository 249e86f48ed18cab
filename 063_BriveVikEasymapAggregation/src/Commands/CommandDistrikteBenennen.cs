/*
 * Names each district of the current aggregation structure using one naming algorithm chosen from
 * registered prototypes. Candidates come from pairing each prototype with each geographic layer in
 * the node tree and each geographic structure in the aggregation structure manager. A clone,
 * initialised for that source, is kept for every pair the prototype accepts. On execution the user
 * picks a candidate in a tree dialog, unless NamingAlgorithm was set beforehand. StartGetNames
 * then lets the algorithm prepare, and AssignNames writes the names into the district property
 * store inside one complex action, reporting progress. Elements that yield no name or have no
 * district data are listed in a dialog afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands.Bearbeiten;
using BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms;
using BriveVik.WindowlessComponents.Special.Predefined;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Easymap.Aggregation.Commands
{
  /// <summary>
  /// Namen der Distrikte ermitteln.
  /// </summary>
  [CommandOrdinalAttribute(20), Category("04a_Bearbeiten_Distrikte")]
  public class CommandDistrikteBenennen : AggregationStructureCommand, IProgressReporter
  {
    /// <summary>
    /// Algorithm for the next execution. It is set by a caller, by AutoSetNamingAlgorithm or by the
    /// selection dialog, and reset to null at the end of every OnExecute, so non-interactive
    /// callers must set it again before each run.
    /// </summary>
    private IDistrictNamingAlgorithm m_namingAlgorithm;
    /// <summary>
    /// Listing of the elements that failed in the last AssignNames. Null means nothing failed, and
    /// ShowFailedMessage then shows no dialog.
    /// </summary>
    private string m_failedMessage;
    /// <summary>
    /// Prototypes only: they are never run themselves but cloned and initialised per naming source
    /// in CreateKlon.
    /// </summary>
    private readonly List<IDistrictNamingAlgorithm> m_namingAlgorithms
      = new List<IDistrictNamingAlgorithm>();

    public CommandDistrikteBenennen(EMAggregationStructureComponent astSrc, EMDocument doc)
      : base(astSrc, doc, AggregationStructureCommand.ToCmdName(
        Command_Resources.Kat_Bearbeiten, Command_Resources.CommandDistrikteBenennenDesc))
    {
      // The event object must exist before StartGetNames or AssignNames fire progress through it.
      ProgressChanged = new WeakEvent<ProgressEventHandler>();
      RemoveNewlines = true;
      // Registration order is the order in which candidates are yielded per naming source, and so
      // the order offered in the selection dialog.
      RegisterAlgorithm(new DistrictNamingByImportanceLevelLayerAlgorithm());
      RegisterAlgorithm(new DistrictNamingByLocationsAlgorithm());
      RegisterAlgorithm(new DistrictLocationNamingByDistrictsAlgorithm());
      RegisterAlgorithm(new DistrictLocationNamingByAreaAlgorithm());
      RegisterAlgorithm(new DistrictLocationNamingByDecorationElementAlgorithm());
    }

    protected override string GetXamlImageContent()
    {
      return Command_Resources.DistrikteBenennen;
    }

    public IDistrictNamingAlgorithm NamingAlgorithm
    {
      get { return m_namingAlgorithm; }
      set { m_namingAlgorithm = value; }
    }

    /// <summary>
    /// Sets null when no candidate matches the preselection rules in GetPreselectedNamingAlgorithm.
    /// </summary>
    public void AutoSetNamingAlgorithm()
    {
      NamingAlgorithm = GetPreselectedNamingAlgorithm(PossibleNamingAlgorithms);
    }

    public bool Possible
    {
      get
      {
        // FirstOrDefault stops the lazy enumeration at the first accepted pair, so only one clone
        // is created for this check.
        return Struktur != null && PossibleNamingAlgorithms.FirstOrDefault() != null;
      }
    }

    internal bool IsPossible(Type algorithmType)
    {
      // IsAssignableFrom also matches subclasses of algorithmType, not just the exact type.
      return Struktur != null && PossibleNamingAlgorithms
        .Where(algo => algorithmType.IsAssignableFrom(algo.GetType()))
        .FirstOrDefault() != null;
    }

    protected override bool CalcEnabled
    {
      get
      {
        return base.CalcEnabled && Possible && NonemptyDistrictsAvailable
          && CanModifyDistrictPropertyStore;
      }
    }

    public void RegisterAlgorithm(IDistrictNamingAlgorithm algo)
    {
      m_namingAlgorithms.Add(algo);
    }

    public IEnumerable<IDistrictNamingAlgorithm> RegisteredAlgorithms
    {
      get { return m_namingAlgorithms; }
    }

    private IDistrictNamingAlgorithm CreateKlon(IDistrictNamingAlgorithm vorlage,
      IGeographicStructure namingSource)
    {
      // Init throws ArgumentException when CanUseFor rejects the source; both callers only get
      // here after CanUseFor returned true for the same pair.
      IDistrictNamingAlgorithm klon = vorlage.Clone() as IDistrictNamingAlgorithm;
      klon.Init(Struktur, namingSource);
      return klon;
    }

    private IEnumerable<IDistrictNamingAlgorithm> PossibleNamingAlgorithms
    {
      get
      {
        // Several geographic layers over one physical layer yield candidates only once; the first
        // layer found is the naming source.
        HashSet<IPhysicalLayer> usedPhysicalLayers = new HashSet<IPhysicalLayer>();
        // Decoration layers are compared by their ToString text, so two decoration layers with
        // equal text yield candidates once even on different physical layers.
        HashSet<string> usedDecorationLayers = new HashSet<string>();
        foreach (GeographicLayer layer in LTComponentHelper.FindByType<GeographicLayer>(
          Document.NodeManager, false))
        {
          if (usedPhysicalLayers.Contains(layer.LogicalLayer.PhysicalLayer))
            continue;
          // The physical layer is marked before the decoration check, so a decoration layer
          // skipped below still blocks later layers on its physical layer.
          usedPhysicalLayers.Add(layer.LogicalLayer.PhysicalLayer);
          if (layer.LogicalLayer is ILogicalDecorationLayer
            && usedDecorationLayers.Contains(layer.LogicalLayer.ToString()))
            continue;
          if (layer.LogicalLayer is ILogicalDecorationLayer)
            usedDecorationLayers.Add(layer.LogicalLayer.ToString());
          foreach (IDistrictNamingAlgorithm algo in RegisteredAlgorithms)
          {
            if (algo.CanUseFor(Struktur, layer.LogicalLayer))
              yield return CreateKlon(algo, layer.LogicalLayer);
          }
        }
        // Structures from the aggregation structure manager are not deduplicated; whether Struktur
        // itself qualifies is up to each algorithm's CanUseFor.
        foreach (IGeographicStructure gs in LTComponentHelper.FindByType<IGeographicStructure>(
          Document.AggregationStructureManager, false))
        {
          foreach (IDistrictNamingAlgorithm algo in RegisteredAlgorithms)
          {
            if (algo.CanUseFor(Struktur, gs))
              yield return CreateKlon(algo, gs);
          }
        }
      }
    }

    /// <summary>
    /// For Districts structures it picks the importance-level-layer candidate whose naming source
    /// has the most elements, keeping the earlier one on ties. For example, sources with 12, 40 and
    /// 40 elements choose the second. For every other structure type it returns the first
    /// by-districts location candidate at once. It returns null when nothing fits.
    /// </summary>
    private IDistrictNamingAlgorithm GetPreselectedNamingAlgorithm(
      IEnumerable<IDistrictNamingAlgorithm> ns)
    {
      IDistrictNamingAlgorithm result = null;
      foreach (IDistrictNamingAlgorithm algo in ns)
      {
        if (Struktur.StructureType == AggregationStructure.AggregationStructureTypes.Districts)
        {
          DistrictNamingByImportanceLevelLayerAlgorithm byLevel
            = algo as DistrictNamingByImportanceLevelLayerAlgorithm;
          if (byLevel != null && (result == null
            || result.NamingSource.Elements.Count < byLevel.NamingSource.Elements.Count))
            result = byLevel;
        }
        else
        {
          DistrictLocationNamingByDistrictsAlgorithm byDistricts
            = algo as DistrictLocationNamingByDistrictsAlgorithm;
          if (byDistricts != null)
            return byDistricts;
        }
      }
      return result;
    }

    private void StartGetNames()
    {
      // Not cancellable, unlike the assignment phase; the delegator relays the algorithm's
      // progress through this command's ProgressChanged.
      ProgressEventArgs e = new ProgressEventArgs(this, string.Empty)
      {
        Text = Command_Resources.DistrikteBenennen_Progress_ErmittelnDerPunkte
      };
      ProgressHelper.ProgressDelegator pd = new ProgressHelper.ProgressDelegator(this, e);
      NamingAlgorithm.StartGetNames(pd);
    }

    public bool RemoveNewlines
    {
      get;
      set;
    }

    private string DoRemoveNewlines(string s)
    {
      if (!RemoveNewlines)
        return s;
      return s.RemoveNewlinesSpecial();
    }

    private void SetFailedMessage(IEnumerable<ILayerElement> lels)
    {
      // With nothing failed, m_failedMessage keeps the null set by AssignNames.
      if (lels.FirstOrDefault() == null)
        return;
      StringBuilder sb = new StringBuilder();
      // At most 20 elements are listed, with "..." added when there are more: 23 failures give 20
      // lines plus "...".
      foreach (ILayerElement lel in lels.Take(20))
        sb.AppendLine(lel.ToString());
      if (lels.Count() > 20)
        sb.AppendLine("...");
      m_failedMessage = sb.ToString();
    }

    private void ShowFailedMessage(IWin32Window parentWindow)
    {
      // Without a window, as in non-interactive runs, failures are not reported.
      if (parentWindow == null)
        return;
      if (m_failedMessage == null)
        return;
      DlgShowFailedMessage dlg = new DlgShowFailedMessage()
      {
        Text = SolidCaption,
        Title = string.Format(Command_Resources.CommandDistrikteBenennen_FailesMsg,
          Struktur.GetEntityName(EntityNameArgs.Name)),
        Description = m_failedMessage
      };
      dlg.ShowDialog(parentWindow);
    }

    private void AssignNames()
    {
      ProgressEventArgs e = new ProgressEventArgs(this, string.Empty)
      {
        CancelSupported = true,
        Text = Command_Resources.DistrikteBenennen_Progress_ZuweisungDerNamen
      };
      ProgressChanged.Fire(this, e);
      List<ILayerElement> failed = new List<ILayerElement>();
      // Cleared first so failures from a previous run are not shown again, in particular after a
      // cancelled run, which never reaches SetFailedMessage.
      m_failedMessage = null;
      try
      {
        foreach (ILayerElement lel in Struktur.Elements)
        {
          // Elements with DBNull keys or fully locked elements are skipped and count neither as
          // named nor as failed.
          if (lel.Key is DBNull || IsVollGesperrt(lel))
            continue;
          string name = NamingAlgorithm.GetNameFor(lel.Key);
          if (name == null)
          {
            failed.Add(lel);
            continue;
          }
          name = DoRemoveNewlines(name);
          IDistrictData dd = Struktur.DistrictPropertyStore.GetDistrictData(lel.Key);
          if (dd == null)
          {
            failed.Add(lel);
            continue;
          }
          dd.Name = name;
          // Percent uses the element's Index over the element count; Index 5 of 20 elements gives
          // 25.
          e.Percent = (float)lel.Index * 100f / (float)Struktur.Elements.Count;
          ProgressChanged.Fire(this, e);
          // The exception leaves the loop before SetFailedMessage and is caught in OnExecute,
          // which shows a cancel message.
          if (e.Cancel)
            throw new OperationCanceledException();
        }
      }
      finally
      {
        // Runs on success, cancel or error, so listeners always receive Finished.
        e.Finished = true;
        ProgressChanged.Fire(this, e);
      }
      SetFailedMessage(failed);
    }

    /// <summary>
    /// Matches by reference on the logical layer and returns the first such layer, or null for
    /// structures not shown as a geographic layer.
    /// </summary>
    private GeographicLayer GetLayerFor(IGeographicStructure gs)
    {
      foreach (GeographicLayer layer in LTComponentHelper.FindByType<GeographicLayer>(
        Document.NodeManager, false))
      {
        if (layer.LogicalLayer == gs)
          return layer;
      }
      return null;
    }

    /// <summary>
    /// Returns true without a dialog when there is no window or an algorithm is already set.
    /// Returns false when the dialog is cancelled or nothing is selected.
    /// </summary>
    private bool AskUseForLabelling(IWin32Window parentWindow)
    {
      if (parentWindow == null)
        return true;
      if (NamingAlgorithm != null)
        return true;
      // Materialised once because each enumeration of PossibleNamingAlgorithms creates new clones;
      // the identity check against preselected below only works on this single list.
      List<IDistrictNamingAlgorithm> algorithms = PossibleNamingAlgorithms.ToList();
      IDistrictNamingAlgorithm preselected = GetPreselectedNamingAlgorithm(algorithms);
      List<IDistrictNamingAlgorithmWrapperComponent> wrappers
        = new List<IDistrictNamingAlgorithmWrapperComponent>();
      IDistrictNamingAlgorithmWrapperComponent preselectedWrapper = null;
      foreach (IDistrictNamingAlgorithm algo in algorithms)
      {
        // Candidates with a geographic layer show that layer's caption and name; others fall back
        // to the naming source itself.
        GeographicLayer layer = GetLayerFor(algo.NamingSource);
        if (layer == null)
          wrappers.Add(new IDistrictNamingAlgorithmWrapperComponent(algo));
        else
          wrappers.Add(new IDistrictNamingAlgorithmWrapperComponent(algo, layer));
        if (algo == preselected)
          preselectedWrapper = wrappers[wrappers.Count - 1];
      }
      SelectTreeItem dlg = new SelectTreeItem(typeof(IDistrictNamingAlgorithmWrapperComponent),
        wrappers)
      {
        SelectedObject = preselectedWrapper
      };
      InitWizardDialog(dlg, GetXamlImageContent(), false);
      dlg.Caption = Command_Resources.CommandDistrikteBenennenDlgCaption;
      dlg.ApplyPageDescription = false;
      dlg.Description = string.Format(Command_Resources.CommandDistrikteBenennenDlgDescription,
        Struktur.GetEntityName(EntityNameArgs.Name));
      dlg.ApplyPageImage = false;
      if (dlg.ShowDialog(parentWindow) != DialogResult.OK)
        return false;
      IDistrictNamingAlgorithmWrapperComponent selected
        = dlg.SelectedObject as IDistrictNamingAlgorithmWrapperComponent;
      if (selected == null)
        return false;
      // Tag is the clone already initialised with Struktur and its naming source, ready for
      // StartGetNames.
      NamingAlgorithm = selected.Tag;
      return true;
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
      if (CancelExecution(commandExecuteArgs))
        return;
      if (!AskUseForLabelling(commandExecuteArgs.GetParentWindow()))
        return;
      // Reached only without a window and with no algorithm set by a caller; with a window,
      // AskUseForLabelling either sets it or returns false.
      if (NamingAlgorithm == null)
        throw new InvalidOperationException("NamingAlgorithm-Eigenschaft nicht gesetzt.");
      // All name assignments happen inside this one wrapper scope on the document.
      using (new ComplexActionAutoWrapper(Document, SolidCaption))
      {
        ConnectProgess(this);
        try
        {
          StartGetNames();
          AssignNames();
        }
        catch (OperationCanceledException)
        {
          if (commandExecuteArgs.GetParentWindow() != null)
            MessageBox.Show(commandExecuteArgs.GetParentWindow(),
              Command_Resources.CommandDistrikteBenennenCancelled);
        }
        finally
        {
          DisconnectProgess(this);
          // Cleared so the next execution asks again instead of reusing this clone.
          NamingAlgorithm = null;
        }
      }
      // Runs after the wrapper is disposed; after a cancel m_failedMessage is null, so no dialog
      // appears.
      ShowFailedMessage(commandExecuteArgs.GetParentWindow());
    }

    public WeakEvent<ProgressEventHandler> ProgressChanged
    {
      get;
      set;
    }
  }
}
