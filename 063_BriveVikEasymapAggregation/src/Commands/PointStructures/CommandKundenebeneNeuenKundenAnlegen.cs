/*
 * Adds one or more elements to a point structure through a property dialog prefilled with the next
 * free key, a default name and the structure's centre in WGS84. After each added element the
 * dialog opens again until the user cancels, or it stops after one when OneNewPointOnly is set.
 * LastAddedPointKey holds the key of the most recent addition.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using WO = BriveVik.Common.ComponentModel;

using R = BriveVik.Common.Resources;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Drawing;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures {
  [Category("04r_Bearbeiten_Kunden")]
  [BriveVik.Common.CommandSupport.CommandOrdinalAttribute(1)]
  [HideInMainMenu]
  class CommandKundenebeneNeuenKundenAnlegen : PointStructureCommand {

    public CommandKundenebeneNeuenKundenAnlegen(
      PointStructure psSrc,
      EMDocument doc)
      : base(
        psSrc,
        doc,
        PointStructureCommand.ToCmdName(Command_Resources.Kat_Bearbeiten, PointStructureCommand_Resources.CommandKundenebeneNeuenKundenAnlegenCaption + "...")) {
    }

    protected override string GetXamlImageContent() {
      return PointStructureCommand_Resources.PunktNew;
    }

    /// <summary>
    /// Never shown or enabled through the usual update path.
    /// </summary>
    protected override bool CalcVisible => false;

    protected override bool CalcEnabled => false;

    public bool OneNewPointOnly {
      get;
      set;
    }

    public object LastAddedPointKey {
      get;
      internal set;
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
      if (CancelExecution(commandExecuteArgs))
        return;

      // The dialog needs an owner window, so calls without one are refused.
      if (commandExecuteArgs.GetParentWindow() == null)
        throw new NotSupportedException();

      // Reset first, so it stays null when the first dialog is cancelled.
      LastAddedPointKey = null;
      // The centre of the structure's placement is converted to WGS84 once and offered as the
      // default position in every dialog.
      PointF pointOfPS = Struktur!.ParentPlacement.GetCenter();
      pointOfPS = Struktur.ToWgs84Projection.Transform(pointOfPS);

      do {
        var dlg = new PropertyDialog();
        dlg.Title = SolidCaption;
        dlg.UsePageCaptionAsTitle = false;
        dlg.Caption = PointStructureCommand_Resources.Eigenschaften;
        dlg.ApplyPageCaption = false;
        dlg.CaptionXamlImageDefinition = GetXamlImageContent();
        dlg.ApplyPageImage = false;
        dlg.Description = PointStructureCommand_Resources.DlgNeuerKundeDescription;

        var e = new NewPointStructureElementProperties();
        e.Key = Struktur!.NextFreeKey.ToString();
        e.Name = $"{Struktur!.GetEntityName(BriveVik.Maps.Providers.EntityNameArgs.Default)} {e.Key}";
        e.LocationLatProperty = pointOfPS.Y;
        e.LocationLonProperty = pointOfPS.X;
        dlg.SelectedObject = e;
        if (dlg.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
          break;
        PointStructureBase.IElementDataWriter w = Struktur!.GetDataWriter();
        // Without a data writer the command ends, and LastAddedPointKey keeps the key from any
        // earlier pass of the loop.
        if (w == null)
          return;
        string k = e.Key;
        w.AddElement(k);
        uint p = Struktur!.Elements.Count - 1;
        try {
          w.SetElementName(k, e.Name);
          PointF pp = new PointF(e.LocationLonProperty, e.LocationLatProperty);
          w.SetElementLatLonParentPlacement(k, pp);
        } catch (Exception z) {
          System.Diagnostics.Debug.WriteLine(z);
          BriveVik.Common.Logging.TraceHelper.TraceError(z, catched: true);
          MessageBox.Show(commandExecuteArgs.GetParentWindow(), z.Message, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        LastAddedPointKey = e.Key;
      } while (!OneNewPointOnly) ;
    }
  }
}
