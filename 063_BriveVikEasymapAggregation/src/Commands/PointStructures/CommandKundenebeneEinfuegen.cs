/*
 * Adds a new point structure to the document through a wizard. OnUpdate enables the command only
 * when the document has a data source and a GeographicArea, and shows it only in Planungsmodus.
 * Execution runs OnDoCommand, where AskSettings lets the user fill an EMPointStructureFactory
 * through its wizard. On OK, InsertPointStructure creates the structure, inserts its layers and
 * couples it to the document inside one undo container, with a start and a finished progress event
 * around the work.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using WO = BriveVik.Common.ComponentModel;
using R = BriveVik.Common.Resources;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.Kopplung;
using WA = BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Logging;
using BriveVik.Common;
using BriveVik.Easymap.App;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures {
  public class CommandKundenebeneEinfuegen : XamlCommand {
    private EMDocument m_doc;

    public static string DefaultName => "CommandKundenebeneEinfuegen";

    public static string DefaultCaption => PointStructureCommand_Resources.CommandKundenebeneEinfuegenCaption;

    public CommandKundenebeneEinfuegen(EMDocument doc)
      : base(DefaultCaption + "...") {
      Name = DefaultName;
      this.m_doc = doc;
      // Defaults to the full wizard; AskSettings switches to OhneEbenen mode when this is false.
      ShowInsertLayers = true;
    }

    public EMDocument Document => m_doc;

    public bool ShowInsertLayers { get; set; }

    protected override void OnUpdate(CommandUpdateArgs updateArgs) {
      bool enabled;
      base.Enabled = enabled = true;
      // Each step ANDs another condition into Enabled: first at least one data source, then at
      // least one GeographicArea in the node tree; if either is missing, the command is disabled.
      base.Enabled = base.Enabled & Document.DataSources.FirstOrDefault() != null;
      base.Enabled = base.Enabled & LTComponentHelper.FindByType<GeographicArea>(Document.NodeManager, false).FirstOrDefault() != null;
      AggregationPluginState state = AggregationPluginState.GetAggregationPluginState(Document);
      // Visibility is set apart from Enabled: a missing plugin state hides the command, and so
      // does UsePlanungsmodus being false.
      base.Visible = state != null && state.DocumentWideProperties.UsePlanungsmodus;
    }

    protected override void OnExecute(CommandExecuteArgs executeArgs) {
      if (Document == null)
        throw new System.InvalidOperationException();
      OnDoCommand(executeArgs.GetParentWindow());
    }

    private void RaiseProgressChanged(ProgressEventArgs e) {
      if (Document != null)
        Document.SomeProgressChanged(this, e);
    }

    protected void OnDoCommand(IWin32Window parentWindow) {
      EMPointStructureFactory f = new EMPointStructureFactory();
      f.Document = Document;
      // Any result but OK, such as a cancelled wizard, leaves the document untouched.
      DialogResult result = AskSettings(f, parentWindow);
      if (result != DialogResult.OK)
        return;
      InsertPointStructure(f);
    }

    private void InsertPointStructure(EMPointStructureFactory f) {
      ProgressEventArgs progEvent = new ProgressEventArgs(this, string.Format(PointStructureCommand_Resources.Punktebene0Erzeugen, f.Properties.PluralEntityName));
      RaiseProgressChanged(progEvent);
      // All steps below share one undo container, so a single undo reverts the structure, its
      // layers and the coupling; the finally block closes the container and reports the progress
      // as finished even when a step throws.
      Document.UndoManager.BeginContainer(DefaultCaption, (BriveVik.Undo.UndoContainer)null);
      try {
        EMPointStructure st = (EMPointStructure)f.Create();
        f.InsertLayers(st);
        DocumentHelper.ShowTabellenauswahlAsync(Document, false).AssertCompleted();
        AggregationPluginState.ShowDistriktverwaltung(Document, true);
        // The data source provider and geocoder chosen in the wizard are passed as component
        // interfaces; the as-casts yield null where a value does not implement them.
        KopplungHelper.AddKopplung(Document, f.Properties.DataSourceProvider as ILTComponent, ((object)f.Properties.Geocoder) as IGeocoderComponent);
      } finally {
        progEvent.Finished = true;
        RaiseProgressChanged(progEvent);
        Document.UndoManager.EndContainer();
      }
    }

    internal virtual DialogResult AskSettings(EMPointStructureFactory f, IWin32Window parentWindow) {
      f.Document = Document;
      // The handler restyles the wizard when it opens; the finally block detaches it whether the
      // wizard is confirmed, cancelled or throws, so the factory keeps no reference to this
      // command.
      f.WizardDialogDisplayed += f_WizardDialogDisplayed;
      try {
        EMPointStructureFactory.ShowAskPropertiesUIModes showAskPropertiesUIMode = EMPointStructureFactory.ShowAskPropertiesUIModes.FullWizard;
        if (!ShowInsertLayers)
          showAskPropertiesUIMode = EMPointStructureFactory.ShowAskPropertiesUIModes.OhneEbenen;
        if (!f.ShowAskPropertiesUI(parentWindow, showAskPropertiesUIMode))
          return DialogResult.Cancel;
      } finally {
        f.WizardDialogDisplayed -= f_WizardDialogDisplayed;
      }
      return DialogResult.OK;
    }

    private void f_WizardDialogDisplayed(object sender, EMPointStructureFactory.WizardDialogDisplayedArgs e) {
      // The asserts expect page caption and description not to be applied, since the title and
      // caption image are set directly below.
      TraceHelper.Assert(e.WizardDialog.ApplyPageCaption, false);
      TraceHelper.Assert(e.WizardDialog.ApplyPageDescription, false);
      e.WizardDialog.Title = DefaultCaption;
      e.WizardDialog.CaptionXamlImageDefinition = GetXamlImageContent();
    }

    protected override string GetXamlImageContent() {
      return PointStructureCommand_Resources.PunktebeneNew;
    }

    /// <summary>
    /// Renders the same image as GetXamlImageContent at size s, cached under a key built from the
    /// resource class name and the member name.
    /// </summary>
    public static System.Drawing.Image GetStaticImage(System.Drawing.Size s) {
      return Common.Graphics.XamlImageCache.Instance.GetBitmap($"{nameof(PointStructureCommand_Resources)}.{nameof(PointStructureCommand_Resources.PunktebeneNew)}", PointStructureCommand_Resources.PunktebeneNew, s.FromGDI()).ToGDI();
    }
  }
}
