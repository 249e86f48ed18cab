/*
 * Lets the user add an element to a point structure by clicking on a map. Executing the command
 * starts a mouse mode on an AddDistrictLocationsMouseModeManager, and each click goes to
 * OnAddPoint. That method maps the screen point into a map, projects it, and shows a property
 * dialog prefilled with the next free key, a default name and that position. On OK the element is
 * written through the structure's data writer inside an undo container named after the new
 * element.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using WO = BriveVik.Common.ComponentModel;
using WA = BriveVik.Easymap.Aggregation;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.WinApi;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents.Special.Predefined;
using CC = BriveVik.Easymap.Controls;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Common.Graphics;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures {
  [Category("04r_Bearbeiten_Kunden")]
  [CommandOrdinalAttribute(1)]
  class CommandKundenebeneKundeDurchKlickHinzufuegen : PointStructureCommand {
    /// <summary>
    /// Created once per command; the constructor sets its map filter, click handler and cursor, and
    /// OnExecute attaches the document.
    /// </summary>
    private AddDistrictLocationsMouseModeManager m_manager;

    public CommandKundenebeneKundeDurchKlickHinzufuegen(
      PointStructure psSrc,
      EMDocument doc)
      : base(
        psSrc,
        doc,
        PointStructureCommand.ToCmdName(Command_Resources.Kat_Bearbeiten, PointStructureCommand_Resources.CommandKundenebeneKundeDurchKlickHinzufuegenCaption + "...")) {
      m_manager = new AddDistrictLocationsMouseModeManager();
      m_manager.AllowMap = AllowMap;
      m_manager.ClickHandler = OnAddPoint;
      // The 16x16 cursor image is scaled by the current DPI factor, for example to 24x24 at a
      // factor of 1.5.
      var s = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null).FromGDI();
      m_manager.CursorImage = (IImage)XamlImageCache.Instance.GetBitmap(nameof(PointStructureCommand_Resources.PunktNew), PointStructureCommand_Resources.PunktNew, new Size(16, 16).Scale(s));
      m_manager.CursorText = PointStructureCommand_Resources.CommandKundenebeneKundeDurchKlickHinzufuegenMouseModeCursorText;
    }

    protected override string GetXamlImageContent() {
      return PointStructureCommand_Resources.PunkteAnlegenPerKlick;
    }

    private bool AllowMap(GeographicArea ga) {
      // A map accepts clicks only when one of its effectively visible geographic layers shows this
      // very structure through a PointStructureLogicalLayer.
      foreach (GeographicLayer gl in LTComponentHelper.FindByType<GeographicLayer>(ga, false))
        if (gl.EffectiveVisible && gl.LogicalLayer is PointStructureLogicalLayer w && w.PointStructure == Struktur)
          return true;
      return false;
    }

    /// <summary>
    /// On top of the base conditions, adding elements needs a structure that can be modified.
    /// </summary>
    protected override bool CalcEnabled => base.CalcEnabled && CanModify;

    protected override void OnExecute(
      CommandExecuteArgs commandExecuteArgs) {
      if (CancelExecution(commandExecuteArgs))
        return;
      m_manager.Document = Document; // assoziiert mouseModeManager mit dem Dokument
      // Without a current map view there is nowhere to click, so the mouse mode is not started.
      if (m_manager.CurrentMapView == null)
        return;

      m_manager.BeginMode();
    }

    internal bool OnAddPoint(PointF fpt) {
      var ga = m_manager.GetMapFromPoint(fpt);
      // Only a click outside any map beeps; the other rejections below return false silently.
      if (ga == null) {
        Win32.MessageBeep(Win32.MessageBeepStyle.MB_ICONHAND);
        return false; // Kundenebenen können/dürfen nur in Kartenpanels angelegt werden
      }
      // The inverse composite transform turns the panel point into map coordinates, which must lie
      // in the viewport before they are projected; the projected X is then used as longitude and Y
      // as latitude.
      var ptInMap = fpt.TransformPoint(ga.InverseCompositeTransform);
      if (!ga.Viewport.Contains(ptInMap))
        return false; // Kundenebenen können/dürfen nur in Kartenpanels angelegt werden
      PointF projected = PointF.Empty;
      if (ga.ProjectionObject == null)
        return false; // Kundenebenen können/dürfen nur in Kartenpanels angelegt werden
      projected = ga.ProjectionObject.Transform(ptInMap);

      PropertyDialog dlg = new PropertyDialog();
      dlg.Title = SolidCaption;
      dlg.UsePageCaptionAsTitle = false;
      dlg.Caption = PointStructureCommand_Resources.Eigenschaften;
      dlg.ApplyPageCaption = false;
      dlg.CaptionXamlImageDefinition = GetXamlImageContent();
      dlg.ApplyPageImage = false;
      dlg.Description = PointStructureCommand_Resources.DlgNeuerKundeDescription;

      var e = new NewPointStructureElementProperties();
      
      // Key and name are proposals the user can edit; with NextFreeKey 17, the key is "17" and the
      // name is the entity name followed by " 17".
      e.Key = Struktur.NextFreeKey.ToString();
      e.Name = $"{Struktur.GetEntityName(BriveVik.Maps.Providers.EntityNameArgs.Default)} {e.Key}";
      e.LocationLatProperty = projected.Y;
      e.LocationLonProperty = projected.X;
      dlg.SelectedObject = e;
      if (dlg.ShowDialog(m_manager.CurrentMapView) != DialogResult.OK)
        return false;
      PointStructureBase.IElementDataWriter w = Struktur.GetDataWriter();
      if (w == null)
        return false;

      Document.UndoManager.BeginContainer("[Neuen Kunden anlegen]");
      // Stays true if AddElement throws, which cancels the container; errors while setting the
      // name or placement are only reported, so the element is kept and the container is
      // committed.
      bool bCancel = true;
      try {
        string k = e.Key;
        w.AddElement(k);
        uint p = Struktur.Elements.Count - 1;
        try {
          w.SetElementName(k, e.Name);
          PointF pp = new PointF(e.LocationLonProperty, e.LocationLatProperty);
          w.SetElementLatLonParentPlacement(k, pp);
        } catch (Exception z) {
          Debug.WriteLine(z);
          TraceHelper.TraceError(z, catched: true);
          MessageBox.Show(m_manager.CurrentMapView, z.Message, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        bCancel = false;
      } finally {
        if (bCancel) {
          Document.UndoManager.CancelContainer();
        } else {
          // The container is renamed after the fact so the undo entry shows the key and name
          // actually entered.
          if (Document.UndoManager.CurrentUndoContainer != null) {
            Document.UndoManager.CurrentUndoContainer.Name = $"{Struktur.GetEntityName(BriveVik.Maps.Providers.EntityNameArgs.Default)} {e.Key} \"{e.Name}\" {PointStructureCommand_Resources.Anlegen}";
          }
          Document.UndoManager.EndContainer();
        }
      }
      return true;
    }
  }
}
