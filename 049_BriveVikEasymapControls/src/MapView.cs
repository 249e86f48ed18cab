using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common;
using BriveVik.Maps.Providers.Masks;
using System.Threading.Tasks;

using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.MapView_;
using BriveVik.Easymap.Controls.MapView_.MouseModes;
using BriveVik.WindowlessComponents.Special.Mouse.Selektion;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WinApi;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Utilities;

namespace BriveVik.Easymap.Controls
{
  /// <summary>
  /// The implemented interfaces let a host embed this control's menu, tool and status strips,
  /// navigate its objects, query its commands and resolve services through it.
  /// </summary>
  [BriveVik.Common.Help.LTHelp("MapView")]
  [ToolboxBitmap(typeof(MapView), "Resources.MapViewIcon.png")]
  public class MapView : BriveVik.Common.Controls.ComponentModel.LTComponentUserControl, IDisposable, ILTContainer, IXmlSerializable, BriveVik.Common.Winforms.ComponentModel.ILTMenuStripSupport, BriveVik.Common.Winforms.ComponentModel.ILTToolStripSupport, BriveVik.Common.Winforms.ComponentModel.ILTStatusStripSupport, IStatusReportCallback, ICommandSupport, BriveVik.Common.Hierarchy.IObjectNavigator, BriveVik.Common.Graphics.IIconProvider, IServiceProvider, IServiceProviderSite
  {
    #region Member
    /// <summary>
    /// Holds per-item update callbacks that InternalUpdateCommands runs through Update(); it is
    /// created before InitializeComponent and disposed in Dispose.
    /// </summary>
    private BriveVik.Common.Controls.Toolstrips.UpdateHandler m_UpdateHandler;
    /// <summary>
    /// Key presses that reach the canvas's MyKeyDown are forwarded here, and the constructor
    /// registers command shortcuts into it.
    /// </summary>
    private BriveVik.Common.Controls.Toolstrips.RegisteredShortcuts m_RegisteredShortcuts = new BriveVik.Common.Controls.Toolstrips.RegisteredShortcuts();

    /// <summary>
    /// The primary manager; its EditMode is the interaction mode that SetNewMode,
    /// StartSelectionMode, SetZoomMode and SetPanMode replace and that CurrentMode reports.
    /// </summary>
    private MouseModeManager mouseModeManager1;
    /// <summary>
    /// The constructor creates this manager and the five below on the same canvas and gives each
    /// one fixed edit mode; none of them has its mode replaced later in this class.
    /// </summary>
    private BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager SelectionModeManager;
    private BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager NoSelectionModeManager;
    private BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager statusBarModeManager;
    private BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager tooltipModeManager;
    private BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager linkModeManager;
    private BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager linealModeManager;
    /// <summary>
    /// The same object is the EditMode of linealModeManager; sm_SelectionRectangleChanged copies
    /// selection bounds into it.
    /// </summary>
    private BriveVik.WindowlessComponents.Special.Mouse.Lineal m_Lineal = null;
    /// <summary>
    /// Attached in the constructor to this control, its canvas and the mnuTransferMark submenu, and
    /// disposed in Dispose.
    /// </summary>
    private BriveVik.Easymap.Controls.MapView_.TransferMarkHandler m_TransferMarkHandler = new BriveVik.Easymap.Controls.MapView_.TransferMarkHandler();

    /// <summary>
    /// Backing list for ToolStrips; the constructor adds toolMapView and toolFile, and Dispose
    /// disposes every entry.
    /// </summary>
    private List<ToolStrip> m_toolstrips = new List<ToolStrip>();

    //Enthaelt den zuletzt ausgewählten Bereich.
    private BriveVik.WindowlessComponents.Special.Predefined.GeographicArea _LastSelectedGeographicArea = null;

    /// <summary>
    /// Set on the first Dispose(true) so that later calls return at once.
    /// </summary>
    private bool m_disposed = false;
    /// <summary>
    /// Backing field for ComboBoxMarkierungsebene; the property setter attaches and detaches its
    /// event handlers.
    /// </summary>
    private BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox m_comboBox = null;

    /// <summary>
    /// Defaults to this control in the constructor; the property setter rejects null.
    /// </summary>
    private BriveVik.Common.Hierarchy.IObjectNavigator m_objectNavigator;
    /// <summary>
    /// Created first in the constructor, holds the canvas, and is disposed and set to null in
    /// Dispose.
    /// </summary>
    private LTComponentCollection m_Items;

    /// <summary>
    /// One instance is reused for every SetStatus call; its Modified flags are reset after each
    /// dispatch, so handlers should read them during the call.
    /// </summary>
    private StatusChangedEventArgs m_statusChangedArgs = new StatusChangedEventArgs();

    /// <summary>
    /// Tick count of the last text change; SetStatus reports TextModified again once more than 100
    /// ms have passed, even for unchanged text.
    /// </summary>
    private int _LastTextChange = Environment.TickCount;

    /// <summary>
    /// Filled by AddOwnCommands with every Command component found in components, and iterated for
    /// shortcut registration and command updates.
    /// </summary>
    private CommandCollection m_commands = new CommandCollection();
    /// <summary>
    /// Returned by CurrentPrintDocument; Dispose disposes it and sets the field to null, so the
    /// property returns null afterwards.
    /// </summary>
    private BriveVik.Easymap.Controls.Printing.SingleMapViewPrintDocument m_smpd = new BriveVik.Easymap.Controls.Printing.SingleMapViewPrintDocument();
    /// <summary>
    /// Upper bound for the selected-object scan in EnableIfSomeSelected_UpdateHandler when the
    /// selection target is a virtual child providing layer.
    /// </summary>
    private int MaxTestedObjects = 200;
    /// <summary>
    /// Source of the 1:N text in the status label; UpdateScaleInfos takes it from the unique
    /// selection or from the selection target's GeographicArea parent.
    /// </summary>
    private BriveVik.WindowlessComponents.Special.IMapScaleObject LastSelectedMapScaleObject { get; set; }
    /// <summary>
    /// Outer provider that GetService consults after its own cases; the ServiceProvider setter also
    /// hands it to the canvas.
    /// </summary>
    private IServiceProvider _ServiceProvider = null;
    #endregion

    #region Designer Member
    /// <summary>
    /// Every command is constructed with this container, which is how AddOwnCommands finds them and
    /// how Dispose disposes them.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private BriveVik.Common.Controls.Scrollbars.HScrollBar hScrollBar1;
    private BriveVik.Common.Controls.Scrollbars.VScrollBar vScrollBar1;
    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem mnuEdit;
    private CommandBoundToolStripMenuItem mnuCopy;
    private System.Windows.Forms.ToolStripMenuItem mnuView;
    private CommandBoundToolStripMenuItem mnuZoommodus;
    private CommandBoundToolStripMenuItem mnuPanModus;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
    private CommandBoundToolStripMenuItem mnuGesamtansicht;
    private CommandBoundToolStripMenuItem mnuZoomIn;
    private CommandBoundToolStripMenuItem mnuZoomOut;
    private CommandBoundToolStripMenuItem mnuZoomMark;
    private CommandBoundToolStripMenuItem mnuZoom100Prozent;
    private CommandBoundToolStripMenuItem mnuZoomLast;
    private CommandBoundToolStripMenuItem mnuViewRepaint;
    private CommandBoundToolStripMenuItem mnuDelete;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem inseldarstellungToolStripMenuItem;
    private CommandBoundToolStripMenuItem mnuInselNeu;
    private CommandBoundToolStripMenuItem mnuDeleteInsel;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem markierenToolStripMenuItem;
    private CommandBoundToolStripMenuItem mnuMarkEinzeln;
    private CommandBoundToolStripMenuItem mnuMarkCircle;
    private CommandBoundToolStripMenuItem mnuMarkRectMode;
    private CommandBoundToolStripMenuItem mnuMarkPolygonMode;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private CommandBoundToolStripMenuItem mnuMarkInvert;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private CommandBoundToolStripMenuItem mnuMarkHierarschisch;
    private CommandBoundToolStripMenuItem mnuDeleteMark;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private BriveVik.Easymap.Controls.Toolstrips.EMToolbar toolMapView;
    /// <summary>
    /// Becomes the ComboBoxMarkierungsebene in the constructor, so its drop-down and index changes
    /// drive the selection target.
    /// </summary>
    private BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox toolStripComboBoxSelectionTarget;
    private System.Windows.Forms.ToolStripMenuItem mnuSelectZoomcontainer;
    private System.Windows.Forms.ToolStripMenuItem dummyToolStripMenuItem;
    private BriveVik.Easymap.Controls.Toolstrips.EMToolbar toolFile;
    private System.Windows.Forms.ToolStripMenuItem mnuFile;
    public CommandBoundToolStripMenuItem mnuPageSetup;
    private CommandBoundToolstripButton toolPickMode;
    private CommandBoundToolstripButton toolHandMode;
    private CommandBoundToolstripButton toolZoomMode;
    private CommandBoundToolstripButton toolGesamtansicht;
    private System.Windows.Forms.ToolStripMenuItem mnuInsert;
    private CommandBoundToolstripButton toolEditCopy;
    private CommandBoundToolstripButton toolEditPaste;
    private System.Windows.Forms.ToolStripMenuItem maßstabToolStripMenuItem;
    private CommandBoundToolStripMenuItem mnuMaszstabSetzen;
    private CommandBoundToolStripMenuItem mnuMarkAll;
    private CommandBoundToolStripMenuItem mnuGesamtansichtZoomcontainer;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
    private CommandBoundToolStripMenuItem mnuMaszstabAngleichen;
    private CommandBoundToolstripButton toolZoomContainer;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
    private CommandBoundToolStripMenuItem suchenToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
    private System.Windows.Forms.ToolStripMenuItem mnuErweiterteZoomOps;
    private CommandBoundToolStripMenuItem mnuShearLeft;
    private CommandBoundToolStripMenuItem mnuShearRight;
    private CommandBoundToolStripMenuItem mnuRotateLeft;
    private CommandBoundToolStripMenuItem mnuRotateRight;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
    private BriveVik.Easymap.Controls.Toolstrips.EMStatusStrip statusStrip1;
    /// <summary>
    /// The map canvas; nearly all state in this control is read from or written to it.
    /// </summary>
    private EasyMapContainerCtrl mapObjectContainer1;
    private CommandBoundToolStripMenuItem mnuMeasureDistance;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private CommandBoundToolstripButton toolZoomMarked;
    private CommandBoundToolStripMenuItem mnuPaste;
    private CommandBoundToolStripMenuItem inhalteEinfuegenToolStripMenuItem;
    private CommandBoundToolstripButton toolLock;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparatorView;
    private CommandBoundToolStripMenuItem mnuMaszstabDefault;
    private CommandBoundToolStripMenuItem mnuSetZoomtargetToSelected;
    private CommandBoundToolStripMenuItem mnuInselHierarschisch;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    public CommandBoundToolstripButton toolPrint;
    public CommandBoundToolstripButton toolPrintPreview;
    public CommandBoundToolStripMenuItem mnuPrint;
    public CommandBoundToolStripMenuItem mnuPrintPreview;
    private CommandBoundToolStripMenuItem mnuAusschnittKopieren;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
    private CommandBoundToolStripMenuItem mnuShowInselOverview;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextMarkierenNachListe;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextKartenausdruck;
    private CommandBoundToolStripMenuItem mnuViewLineal;
    private System.Windows.Forms.ToolStripSeparator mnuViewLinealSep;
    private System.Windows.Forms.ToolStripMenuItem mnuMarkInsideOf;
    private System.Windows.Forms.ToolStripMenuItem keinObjektVerfügbarToolStripMenuItem;
    private CommandBoundToolstripButton toolLetzterAusschnitt;
    private System.Windows.Forms.ToolStripMenuItem mnuTransferMark;
    private System.Windows.Forms.ToolStripMenuItem keinObjektVerfügbarToolStripMenuItem1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
    private CommandBoundToolStripMenuItem mnuPickMode;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
    private CommandBoundToolStripMenuItem mnuPickMulti;
    /// <summary>
    /// Split button whose face (default item, image, tooltip) follows the last started selection
    /// mode through SetCurrentSelectionMode.
    /// </summary>
    private MySplitButton toolSelMode;
    private CommandBoundToolStripMenuItem mnuToolDropDownPickMulti2;
    private CommandBoundToolStripMenuItem mnuToolDropDownSelectRadius;
    private CommandBoundToolStripMenuItem mnuToolDropDownSelectRectangle;
    private CommandBoundToolStripMenuItem mnuToolDropDownSelectPoly;
    /// <summary>
    /// Shows either a 1:N map scale or a zoom percentage; a mouse-up on it opens
    /// contextMenuStripMaßstabOps.
    /// </summary>
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMassstab;
    private CommandBoundToolstripButton toolScaleCalculationMode;
    private CommandBoundToolstripButton toolEinzuEins;
    private CommandBoundToolStripMenuItem mnuScaleCalculationMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomIn cmdZoomIn;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomOut cmdZoomOut;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoom100Percent cmdZoom100Perc;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomAll cmdZoomAll;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomLast cmdZoomLast;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomSelection cmdZoomSelection;
    private BriveVik.Easymap.Controls.MapView_.Commands.CommandPageSetup cmdPageSetup;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandRefreshView cmdRefreshView;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandStartPanMode cmdStartPanMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandStartZoomMode cmdStartZoomMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.File.CommandShowPrintPreview cmdShowPrintPreview;
    private BriveVik.Easymap.Controls.MapView_.Commands.File.CommandPrint cmdPrint;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandCopy cmdCopy;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandPaste cmdPaste;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandPasteContents cmdPasteContents;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandDelete cmdDelete;
    private BriveVik.Easymap.Controls.MapView_.Commands.CommandAusschnittKopieren cmdAusschnittKopieren;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandSearch cmdSearch;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandDefaultMode cmdSetDefMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVSetSelectionAsMask cmdInselMarkierte;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVSetMaskByList cmdInselNachListe;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVRemoveInseldarstellung cmdInselRemove;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVShowInseldarstellungOverview cmdInselUebersicht;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectCircleMode cmdSelCircleMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectRectMode cmdSelRectMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectPolyMode cmdSelPolyMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMVMarkierungNachListe cmdSelListe;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMarkAll cmdMarkAll;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMVMarkierungInvertieren cmdMarkInvert;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMVMarkierungAufheben cmdMarkAufheben;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartPickMultiMode cmdSelPickMultiMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandMVEditProperties cmdEditProperties;
    private BriveVik.Easymap.Controls.MapView_.Commands.CommandMassstabSetzen cmdMaszstabSetzen;
    private BriveVik.Easymap.Controls.MapView_.Commands.CommandMassstabAngleichen cmdMaszstabAngleichen;
    private BriveVik.Easymap.Controls.MapView_.Commands.CommandMassstabDefault cmdMaszstabDefault;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandStartMeasureDistanceMode cmdStartMeasureDistanceMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Pro.CommandStartCalcRouteModeMode cmdStartCalcRouteModeMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandLinealAnzeigen cmdLinealAnzeigen;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandRotateObjectLeft cmdRotateObjLeft;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandRotateObjectRight cmdRotateObjRight;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandShearLeft cmdShearObjLeft;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandShearRight cmdShearObjRight;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandSwitchZoomTarget cmdSwitchZoomTarget;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandSwitchScaleCalculationMode cmdSwitchScaleCalcMode;
    private BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandResetViewport cmdResetViewport;
    private BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandLockSelectionTarget cmdLockSelectionTgt;
    private CommandBoundToolStripMenuItem fensterToolStripMenuItem;
    /// <summary>
    /// Kept in step with the zoom by UpdateZoomSlider, and zooms the view through
    /// toolStripZoomSlider1_ValueChanged.
    /// </summary>
    private BriveVik.Common.Controls.Boxes.ToolStripZoomSlider toolStripZoomSlider1;
    private CommandBoundToolstripButton toolStripButtonZoomAll;
    /// <summary>
    /// Hosts hScrollBar1; the constructor gives it right padding equal to the vertical scrollbar
    /// width so both bars meet at the corner.
    /// </summary>
    private BriveVik.Theming.Winforms.Controls.UnthemedPanel panelHScrollbarContainer;
    private BriveVik.Easymap.Controls.Toolstrips.EMContextMenuStrip contextMenuStripMaßstabOps;
    /// <summary>
    /// Text box in the scale context menu where a new scale or percentage is typed and applied on
    /// Return.
    /// </summary>
    private System.Windows.Forms.ToolStripTextBox toolMaßstabContextMenuTextBoxEditCurrent;
    private CommandBoundToolStripMenuItem toolMaßstabContextMenuMaßstabSetzen;
    private CommandBoundToolStripMenuItem toolMaßstabContextMenuZoomMarkierung;
    private CommandBoundToolStripMenuItem toolMaßstabContextMenuZoom100Prozent;
    private CommandBoundToolStripMenuItem mnuEditSelection;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    private CommandBoundToolStripMenuItem mnuLockSelectionTarget;
    private CommandBoundToolStripMenuItem mnuProRouteBerechnen;
    #endregion

    #region Properties
    /// <summary>
    /// MapContainer and MappingPane return the same field and both return null after Dispose.
    /// </summary>
    public EasyMapContainerCtrl MapContainer { get { return mapObjectContainer1; } }


    /// <summary>
    /// These Embed flags are constant true, so a host is always asked to embed the menu, tool and
    /// status strips.
    /// </summary>
    public bool EmbedMenuStrip { get { return true; } }
    public MenuStrip MenuStrip { get { return this.menuStrip1; } }

    public bool EmbedToolStrips { get { return true; } }
    /// <summary>
    /// Returns a new array on each call, so callers cannot change the internal list through it.
    /// </summary>
    public ToolStrip[] ToolStrips { get { return m_toolstrips.ToArray(); } }

    /// <summary>
    /// A strip already in the list is not added a second time.
    /// </summary>
    public void AddToolstrip(ToolStrip ts)
    {
      if (!m_toolstrips.Contains(ts))
      {
        m_toolstrips.Add(ts);
      }
    }

    /// <summary>
    /// Removing a strip that is not in the list has no effect.
    /// </summary>
    public void RemoveToolstrip(ToolStrip ts)
    {
      m_toolstrips.Remove(ts);
    }

    public bool EmbedStatusStrip { get { return true; } }
    public StatusStrip StatusStrip { get { return this.statusStrip1; } }

    /// <summary>
    /// Runs once per type, before the first instance is created, to register the property spec type
    /// description provider for MapView.
    /// </summary>
    static MapView()
    {
      BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(MapView));
    }

    /// <summary>
    /// The order matters: Items and the update handler exist before InitializeComponent,
    /// AddOwnCommands needs the components it fills, and the shortcut loop needs the commands that
    /// AddOwnCommands collects.
    /// </summary>
    public MapView()
    {
      this.m_Items = new LTComponentCollection(this);

      m_UpdateHandler = new BriveVik.Common.Controls.Toolstrips.UpdateHandler(this);

      this.InitializeComponent();

      {
        // Scrollbar thickness is scaled by the DPI factor and truncated; for example a width of 17
        // with factor 1.5 gives 25. The panel height then takes the scaled vertical width, so both
        // bars are equally thick.
        var sf = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
        vScrollBar1.Width = (int)(((Control)vScrollBar1).Width * sf.Width);
        this.hScrollBar1.Height = (int)(((Control)this.hScrollBar1).Height * sf.Height);

        this.panelHScrollbarContainer.Padding = new Padding(0, 0, ((Control)this.vScrollBar1).Width, 0);
        this.panelHScrollbarContainer.Height = ((Control)this.vScrollBar1).Width;
        this.panelHScrollbarContainer.BackColor = System.Drawing.SystemColors.Control;
      }

      // Until a host sets ObjectNavigator, lookups by name and type go to this control's own
      // implementation, which asks the canvas.
      this.m_objectNavigator = this;

      // The canvas gets a new EMPaper as its Zeichenflaeche before the scrollbars are connected;
      // later code uses Zeichenflaeche as the initial selection target and for zoom percentages.
      mapObjectContainer1.Zeichenflaeche = new BriveVik.Easymap.Controls.WindowlessComponents.EMPaper();
      mapObjectContainer1.VScrollbar = vScrollBar1;
      mapObjectContainer1.HScrollbar = hScrollBar1;

      // A new GUID gives the canvas a unique name before it is added to Items.
      this.mapObjectContainer1.Name = Guid.NewGuid().ToString();
      this.Items.Add(this.mapObjectContainer1);
      // Must run after InitializeComponent, because it reads this.components, which
      // InitializeComponent creates.
      this.AddOwnCommands();

      // These callbacks run on every m_UpdateHandler.Update, which rebuilds the zoom container
      // submenu and enables the mark-inside submenu.
      m_UpdateHandler.AddHandler(this.mnuMarkInsideOf, this.mnuMarkInsideOf_UpdateHandler);
      m_UpdateHandler.AddHandler(this.mnuSelectZoomcontainer, this.mnuSelectZoomcontainer_UpdateHandler);




      // After any registered shortcut runs, the cursor is reset to the cursor of the current mouse
      // mode.
      this.m_RegisteredShortcuts.AfterPerformRegisteredShortcut += this.m_RegisteredShortcuts_AfterPerformRegisteredShortcut;

      //Register commands that are custom with own shortcut
      foreach (BriveVik.Common.CommandSupport.Command c in this.Commands)
      {
        // Only MapViewCommand instances with ShortcutKeys other than None are registered; the
        // handler casts the key sender to IWin32Window, so senders passed to PerformKeyDown should
        // be windows.
        if (c is BriveVik.Easymap.Controls.MapView_.Commands.MapViewCommand mvc)
        {
          var lSc = mvc.ShortcutKeys;
          if (lSc != System.Windows.Forms.Keys.None)
          {
            this.m_RegisteredShortcuts.RegisterShortcut(lSc, async (_s, _a) => { await mvc.ExecuteAsync((IWin32Window)_s, false); });
          }
        }
      }
      // F3 runs the follow-up search of cmdSearch, and Ctrl+W runs the list-based marking command.
      this.m_RegisteredShortcuts.RegisterShortcut(System.Windows.Forms.Keys.F3, this.cmdSearch.ExecuteWeitersuchen);
      this.m_RegisteredShortcuts.RegisterShortcut(System.Windows.Forms.Keys.W | System.Windows.Forms.Keys.Control, async (_s, _a) =>
      {
        await this.cmdSelListe.ExecuteAsync((IWin32Window)_s, false);
      });

      // These two strips are what ToolStrips returns for a host to embed.
      this.m_toolstrips.Add(this.toolMapView);
      this.m_toolstrips.Add(this.toolFile);

      // The shear and rotate submenu is hidden, though its commands are still collected and
      // updated.
      this.mnuErweiterteZoomOps.Visible = false;

      #region Lineal
      // The Lineal mode works on the same canvas as every other manager.
      linealModeManager = new MouseModeManager();
      linealModeManager.Control = mapObjectContainer1;
      linealModeManager.Description = "Lineal";
      m_Lineal = new BriveVik.WindowlessComponents.Special.Mouse.Lineal(mapObjectContainer1);
      linealModeManager.EditMode = m_Lineal;
      #endregion

      // The primary manager reports status to this control, and its CurrentModeFinished event
      // decides whether the control returns to the default mode.
      this.mouseModeManager1 = new MouseModeManager();
      this.mouseModeManager1.Control = this.mapObjectContainer1;
      this.mouseModeManager1.Description = "Maus prioritär";
      this.mouseModeManager1.StatusReportCallback = this;
      this.mouseModeManager1.CurrentModeFinished += new System.EventHandler(this.mouseModeManager1_CurrentModeFinished);
      this.mouseModeManager1.CurrentModeChanged += this.mouseModeManager1_CurrentModeChanged;

      // The selection manager's rectangle changes are copied to the Lineal, and its
      // EditControlCreated event is raised again from this control.
      this.SelectionModeManager = new MouseModeManager();
      this.SelectionModeManager.Control = this.mapObjectContainer1;
      this.SelectionModeManager.Description = "Selektion";
      this.SelectionModeManager.StatusReportCallback = this;
      var sm = new BriveVik.WindowlessComponents.Special.Mouse.Selektion.SelectionMouseMode(this.mapObjectContainer1);
      SelectionModeManager.EditMode = sm;

      sm.SelectionRectangleChanged += this.sm_SelectionRectangleChanged;
      sm.EditControlCreated += this.sm_EditControlCreated;


      // The secondary mode receives this control as well as the canvas.
      this.NoSelectionModeManager = new MouseModeManager();
      this.NoSelectionModeManager.Control = this.mapObjectContainer1;
      this.NoSelectionModeManager.Description = "Maus sekundär";
      this.NoSelectionModeManager.StatusReportCallback = this;
      this.NoSelectionModeManager.EditMode = new NoSelectionMouseMode(mapObjectContainer1, this);



      // The status bar, tooltip and link managers each run one fixed mode on the canvas; only the
      // status bar manager reports status to this control.
      this.statusBarModeManager = new MouseModeManager();
      this.statusBarModeManager.Control = this.mapObjectContainer1;
      this.statusBarModeManager.Description = "Statusbar Aktualisierung";
      this.statusBarModeManager.StatusReportCallback = this;
      this.statusBarModeManager.EditMode = new BriveVik.WindowlessComponents.Special.Mouse.DefaultMode(this.mapObjectContainer1);

      this.tooltipModeManager = new MouseModeManager();
      this.tooltipModeManager.Control = this.mapObjectContainer1;
      this.tooltipModeManager.Description = "Tooltipps";
      this.tooltipModeManager.EditMode = new BriveVik.WindowlessComponents.Special.Mouse.TooltipMode(this.mapObjectContainer1);

      this.linkModeManager = new MouseModeManager();
      this.linkModeManager.Control = this.mapObjectContainer1;
      this.linkModeManager.Description = "Links";
      this.linkModeManager.EditMode = new LinkMode(this.mapObjectContainer1);


      //Select the root as initial selection target
      if (mapObjectContainer1.SelectionTarget == null)
      {
        mapObjectContainer1.SelectionTarget = this.mapObjectContainer1.Zeichenflaeche;
      }

      // Setting the property attaches the combo box's handlers and fills it right away from the
      // current hierarchy.
      this.ComboBoxMarkierungsebene = this.toolStripComboBoxSelectionTarget;
      // These canvas events feed toolbar updates, the selection-target combo box, the scale label
      // and wheel zoom; Dispose detaches several of them again.
      this.MapContainer.PropertyChanging += this.MapContainer_PropertyChanging;
      this.MapContainer.PropertyChanged += MapContainer_PropertyChanged;
      this.MapContainer.SelectionStateChanged += MapContainer_SelectionStateChanged;
      this.MapContainer.Items.ItemRemoved += MapContainer_Items_ItemRemoved;
      this.MapContainer.CustomPaint += MapContainer_CustomPaint;
      this.ParentChanged += MapView_ParentChanged;
      this.MapContainer.MyKeyUp += MapContainer_KeyUp;
      this.MapContainer.ScaleCalculationModeChanged += MapContainer_ScaleCalculationModeChanged;
      this.MapContainer.WheelZoom.WheelZoomIn += WheelZoom_WheelZoomIn;
      this.MapContainer.WheelZoom.WheelZoomOut += WheelZoom_WheelZoomOut;

      this.toolLetzterAusschnitt.Visible = true;
      this.m_TransferMarkHandler.Attach(this, this.MapContainer, this.mnuTransferMark);
      // Created here so that ReadXml can register it as the handler for the Properties element.
      this.MapViewProperties = new MapViewProperties();

      // The split button starts with the radius selection item as its face until
      // StartSelectionMode installs another selection mode.
      toolSelMode.DefaultItem = mnuToolDropDownSelectRadius;
      toolSelMode.Image = mnuToolDropDownSelectRadius.Image;
      toolSelMode.AutoToolTip = false;
      toolSelMode.ToolTipText = mnuToolDropDownSelectRadius.Text;

      // A mouse-up on the scale label opens the scale context menu at the mouse position.
      toolStripStatusLabelMassstab.MouseUp += ToolStripStatusLabelMassstab_MouseUp;
      }
    /// <summary>
    /// A cached area that has been deleted is dropped, and the first GeographicArea found in
    /// MapContainer.Items takes its place; the result is null when none exists.
    /// </summary>
    public BriveVik.WindowlessComponents.Special.Predefined.GeographicArea LastSelectedGeographicArea
    {
      get
      {
        if (_LastSelectedGeographicArea?.Deleted == true) _LastSelectedGeographicArea = null;
        if (_LastSelectedGeographicArea == null)
        {
          _LastSelectedGeographicArea = (BriveVik.WindowlessComponents.Special.Predefined.GeographicArea)MapContainer.Items
            .FindByType(typeof(BriveVik.WindowlessComponents.Special.Predefined.GeographicArea)).FirstOrDefault();
        }
        return _LastSelectedGeographicArea;
      }

      set
      {
        // A deleted area is stored as null, so the getter searches again on its next call.
        if (value?.Deleted == true) value = null;
        _LastSelectedGeographicArea = value;
      }
    }

    /// <summary>
    /// Plain storage; this control neither sets nor reads it.
    /// </summary>
    public WindowlessContainer LastSelectedLayer
    {
      get;
      set;
    }

    public MapViewProperties MapViewProperties
    {
      get;
      private set;
    }

    private void MapView_ParentChanged(object sender, EventArgs e)
    {
    }

    public BriveVik.Common.Controls.Toolstrips.UpdateHandler UpdateHandler
    {
      get { return this.m_UpdateHandler; }
    }

    public BriveVik.Common.Controls.Toolstrips.RegisteredShortcuts RegisteredShortcuts
    {
      get { return this.m_RegisteredShortcuts; }
    }

    /// <summary>
    /// Forwards to the canvas; reads false and ignores writes once the canvas field is null after
    /// Dispose.
    /// </summary>
    public bool ReadOnly
    {
      get { return MapContainer != null && MapContainer.ReadOnly; }
      set
      {
        if (MapContainer == null) return;
        MapContainer.ReadOnly = value;
      }
    }

    /// <summary>
    /// Same forwarding as ReadOnly, including the behaviour after Dispose.
    /// </summary>
    public bool Selectable
    {
      get { return MapContainer != null && MapContainer.Selectable; }
      set
      {
        if (MapContainer == null) return;
        MapContainer.Selectable = value;
      }
    }

    public bool ShowProperties
    {
      get { return MapContainer != null && MapContainer.ShowProperties; }
      set
      {
        if (MapContainer == null) return;
        MapContainer.ShowProperties = value;
      }
    }
    #endregion

    #region Dispose
    /// <summary>
    /// A finalizer call goes straight to the base class. A disposing call runs once and releases,
    /// in order, events, the print document, handlers and shortcuts, the search state, the mouse
    /// managers, the combo box, canvas subscriptions, Items, strips and components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      #region If this method is called from the disposer -> do normal dispose
      if (!disposing)
      {
        base.Dispose(disposing);
        return;
      }
      #endregion

      if (m_disposed) return;
      m_disposed = true;

      this.ViewChanged = null;

      DeleteObjectProc = null;

      if (this.m_smpd != null)
      {
        this.m_smpd.Dispose();
      }
      this.m_smpd = null;

      // Handlers and shortcuts are released before the mouse managers and the canvas they
      // reference.
      this.UpdateHandler.Dispose();
      this.RegisteredShortcuts.Dispose();

      // Clears whatever state the search command holds for the current map.
      this.cmdSearch.ClearSearch();

      // The finished handler is removed before the manager is disposed, so disposing cannot call
      // back into this control.
      if (mouseModeManager1 != null)
      {
        mouseModeManager1.CurrentModeFinished -= this.mouseModeManager1_CurrentModeFinished;
        mouseModeManager1.Dispose();
      }
      mouseModeManager1 = null;

      if (linealModeManager != null) { linealModeManager.Dispose(); }
      linealModeManager = null;

      m_Lineal = null;

      // Only the rectangle handler is removed here; the selection mode is reached through its
      // manager's EditMode.
      if (this.SelectionModeManager != null)
      {
        if (this.SelectionModeManager.EditMode is BriveVik.WindowlessComponents.Special.Mouse.Selektion.SelectionMouseMode smme)
        {
          smme.SelectionRectangleChanged -= this.sm_SelectionRectangleChanged;
        }
        SelectionModeManager.Dispose();
      }
      SelectionModeManager = null;
      if (this.NoSelectionModeManager != null) { NoSelectionModeManager.Dispose(); }
      NoSelectionModeManager = null;
      if (statusBarModeManager != null) { statusBarModeManager.Dispose(); }
      statusBarModeManager = null;
      if (tooltipModeManager != null) { tooltipModeManager.Dispose(); }
      tooltipModeManager = null;
      if (linkModeManager != null) { linkModeManager.Dispose(); }
      linkModeManager = null;

      // Clearing the items and then setting the property to null also detaches the combo box
      // handlers through the setter.
      if (ComboBoxMarkierungsebene != null)
      {
        ComboBoxMarkierungsebene.Items.Clear();
      }
      ComboBoxMarkierungsebene = null;

      // Handlers are removed while the field is still set; the field is set to null afterwards.
      if (mapObjectContainer1 != null)
      {
        mapObjectContainer1.PropertyChanging -= this.MapContainer_PropertyChanging;
        mapObjectContainer1.PropertyChanged -= this.MapContainer_PropertyChanged;
        mapObjectContainer1.SelectionStateChanged -= this.MapContainer_SelectionStateChanged;
        if (mapObjectContainer1.Items != null)
        {
          mapObjectContainer1.Items.ItemRemoved -= this.MapContainer_Items_ItemRemoved;
        }
        mapObjectContainer1.MyKeyUp -= MapContainer_KeyUp;
      }

      // Must come before the canvas field is cleared, because the setter also passes null to
      // MapContainer while it still exists.
      this.ServiceProvider = null;
      mapObjectContainer1 = null;

      this.m_Items.Dispose();
      this.m_Items = null;

      // ToolStrips returns a copy, so disposing while iterating does not change the list being
      // walked.
      foreach (var ts in this.ToolStrips)
      {
        ts.Dispose();
      }

      this.MenuStrip.Dispose();
      this.StatusStrip.Dispose();

      this.m_TransferMarkHandler.Dispose();

      // This disposes the command components, the scale context menu and the localized texts that
      // were created with components.
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      // Clearing the public events drops references held by subscribers after disposal.
      this.NextMouseModeRequested = null;
      this.Copy = null;
      this.Paste = null;
      this.CommandRequired = null;

      this.ViewChanged = null;
      this.PasteDataAvailable = null;

      base.Dispose(disposing);
    }
    #endregion

    #region EventHandler
    /// <summary>
    /// Raised by SetDefaultMode(reason); a handler can put a mode into NextMode, or install one
    /// itself and leave NextMode null.
    /// </summary>
    public event EventHandler<NextMouseModeRequestedEventArgs> NextMouseModeRequested;
    #endregion

    public BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager MouseModeManager
    {
      get { return mouseModeManager1; }
    }

    #region SelectionMode / LineaL etc.


    /// <summary>
    /// The Lineal gets the live MovingBounds while a selection rectangle is being dragged and
    /// CurrentBounds once that is empty; nothing happens if either mode is of another type.
    /// </summary>
    private void sm_SelectionRectangleChanged(object sender, EventArgs e)
    {
      BriveVik.WindowlessComponents.Special.Mouse.Lineal l = this.linealModeManager.EditMode as BriveVik.WindowlessComponents.Special.Mouse.Lineal;
      BriveVik.WindowlessComponents.Special.Mouse.Selektion.SelectionMouseMode sm = sender as BriveVik.WindowlessComponents.Special.Mouse.Selektion.SelectionMouseMode;
      if (l == null || sm == null) return;
      if (!sm.MovingBounds.IsEmpty)
      {
        l.SelectionRectangle = sm.MovingBounds;
      }
      else
      {
        l.SelectionRectangle = sm.CurrentBounds;
      }
    }



    public event EditControlCreatedHandler EditControlCreated;
    /// <summary>
    /// The event is raised again with this control as sender, so subscribers see the MapView
    /// instead of the selection mode.
    /// </summary>
    private void sm_EditControlCreated(object sender, EditControlCreatedArgs e)
    {
      if (this.EditControlCreated != null)
      {
        this.EditControlCreated(this, e);
      }
    }

    public BriveVik.WindowlessComponents.Special.Mouse.Lineal Lineal
    {
      get { return this.m_Lineal; }
    }
    #endregion

    #region Markierungsebene
    /// <summary>
    /// Assigning the same box does nothing; a previous box is detached and cleared first, and a
    /// null value leaves no box attached.
    /// </summary>
    public BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox ComboBoxMarkierungsebene
    {
      get { return m_comboBox; }
      set
      {
        if (m_comboBox == value) return;
        if (m_comboBox != null)
        {
          this.DetachComboBoxMarkierungsebene(m_comboBox);
        }
        m_comboBox = value;
        if (m_comboBox == null) return;
        if (m_comboBox != null)
        {
          this.AttachComboBoxMarkierungsebene(m_comboBox);
        }
      }
    }

    /// <summary>
    /// The drop-down is 300 wide, refilled on every drop-down, and filled once when attached so it
    /// shows the current target at once.
    /// </summary>
    private void AttachComboBoxMarkierungsebene(BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox cb)
    {
      cb.DropDownWidth = 300;
      cb.DropDown += this.toolStripComboBoxSelectionTarget_DropDown;
      cb.SelectedIndexChanged += this.toolStripComboBoxSelectionTarget_SelectedIndexChanged;

      this.RefillComboBoxSelectionTarget(cb);
    }

    /// <summary>
    /// Removes both handlers before clearing, so clearing the items does not trigger the
    /// index-change handler.
    /// </summary>
    private void DetachComboBoxMarkierungsebene(BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox cb)
    {
      cb.DropDown -= this.toolStripComboBoxSelectionTarget_DropDown;
      cb.SelectedIndexChanged -= this.toolStripComboBoxSelectionTarget_SelectedIndexChanged;
      cb.Items.Clear();
    }
    #endregion

    /// <summary>
    /// Hidden from the property grid and cleared in Dispose; this control itself never calls it.
    /// </summary>
    [Browsable(false)]
    public BriveVik.Easymap.Controls.MapViewHelper.LTComponentsProc DeleteObjectProc { get; set; }

    /// <summary>
    /// Null is rejected with ArgumentException, so ObjectNavigator is never null while the control
    /// lives.
    /// </summary>
    public BriveVik.Common.Hierarchy.IObjectNavigator ObjectNavigator
    {
      get { return m_objectNavigator; }
      set
      {
        if (value == null) throw new ArgumentException("ObjectNavigator darf nicht auf null gesetzt werden.");
        m_objectNavigator = value;
      }
    }

    public BriveVik.Common.ComponentModel.LTComponentCollection Items
    {
      get { return m_Items; }
    }

    public EasyMapContainerCtrl MappingPane
    {
      get { return mapObjectContainer1; }
    }

    #region Xml Generate/Load
    /// <summary>
    /// Attributes have to precede child elements with XmlWriter, so LinealEnabled is written before
    /// the base content and the MapViewContainer and Properties elements; ReadXml expects these
    /// same names.
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      var xmlWriter = new LTXmlWriterHelper(writer);
      BriveVik.Common.Xml.XmlStatus.SetStatus(writer, this.Caption);
      xmlWriter.WriteAttributeString("LinealEnabled", this.Lineal.Enabled);
      xmlWriter.WriteBaseClass(base.WriteXml);

      xmlWriter.Write("MapViewContainer", this.mapObjectContainer1, new()
      {
        OmitTypeAttribute = true
      });
      xmlWriter.Write("Properties", this.MapViewProperties, new()
      {
        OmitTypeAttribute = true
      });

    }

    /// <summary>
    /// Reads what WriteXml writes: the ruler flag, the base class, the page container and the
    /// view properties; objects read without a location get one from their parent.
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      var xmlReader = new LTXmlReaderHelper(reader);
      // The attribute is read first, while the reader is still on the start element where its
      // attributes are available.
      this.Lineal.Enabled = xmlReader.GetAttribute("LinealEnabled", this.Lineal.Enabled);
      // The two handlers are registered before ReadElements so the named child elements go into
      // the canvas and the properties object.
      xmlReader.AddCustomHandler("MapViewContainer", this.mapObjectContainer1);
      xmlReader.AddCustomHandler("Properties", this.MapViewProperties);
      xmlReader.ReadElements(base.ReadXml);
      // Runs after all elements are loaded, so every object and its parent already exist when
      // locations are repaired.
      this.FixNullLocations(reader);
    }

    /// <summary>
    /// Returns null, as IXmlSerializable implementations usually do.
    /// </summary>
    public override System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Walks the tree from the canvas root, calling FixNullLocation on each component with the
    /// reader passed as infos.
    /// </summary>
    private void FixNullLocations(XmlReader reader)
    {
      BriveVik.WindowlessComponents.WindowlessComponentExtensionMethods.RecursiveCall(this.mapObjectContainer1.Root, FixNullLocation, reader);
    }

    /// <summary>
    /// Every branch returns true. Objects that already have a location, or have no parent, are left
    /// alone. Otherwise an INFO status is recorded, and the object gets Scale(0.2f) of its parent's
    /// viewport (for a zoomable parent) or of the parent's location; if that source is null,
    /// nothing is set.
    /// </summary>
    private static bool FixNullLocation(IWindowlessComponent e, object infos)
    {
      var reader = infos as XmlReader ?? throw new ArgumentOutOfRangeException(nameof(infos));

      if (e.Location != null) return true;

      if (e.Parent == null) return true;

      var sInfoText = $"Position von Objekt {e.Path} wiederhergestellt.\nBitte überprüfen Sie die Position.";
      var readerHelper = new LTXmlReaderHelper(reader);
      readerHelper.AddStatusInfo(Common.Xml.XmlStatusInfoType.INFO, "Objektposition wiederhergestellt", sInfoText);

      ParallelogramF tsrcf = null;
      IWindowlessZoomableContainer px = e.Parent as IWindowlessZoomableContainer;
      if (px != null)
      {
        tsrcf = px.Viewport;
      }
      else
      {
        tsrcf = e.Parent.Location;
      }
      if (tsrcf == null) return true;

      var tar = tsrcf.Scale(0.2f);

      e.Location = tar;

      return true;
    }
    #endregion

    #region ICommandSupport
    /// <summary>
    /// The zoom target is the container that ZoomRectangle zooms.
    /// </summary>
    protected BriveVik.WindowlessComponents.WindowlessZoomableContainer getCurrentZoomObject()
    {
      return this.mapObjectContainer1.ZoomTarget;
    }

    /// <summary>
    /// Marks the canvas dirty and repaints this control at once.
    /// </summary>
    public void SetDirty()
    {
      this.mapObjectContainer1.SetDirty();
      this.Refresh();
    }
    #region CommandFind

    /// <summary>
    /// Builds the list from the selection target up to the top parent and skips deleted entries
    /// without stopping; for layer, area, paper, root with the area deleted, the list is layer,
    /// paper, root.
    /// </summary>
    private System.Collections.Generic.List<WindowlessComponent> GetCommandHierarchy()
    {
      System.Collections.Generic.List<WindowlessComponent> em = new List<WindowlessComponent>();

      WindowlessComponent wc = this.mapObjectContainer1.SelectionTarget;
      while (wc != null)
      {
        if (!wc.Deleted)
        {
          em.Add(wc);
        }
        wc = wc.Parent;
      }
      return em;
    }

    #endregion
    #endregion
    #region Menu/Commands Update

    /// <summary>
    /// Kept as a public name for UpdateToolBar, so callers get the same deferred update.
    /// </summary>
    public void CheckMenuEnableState()
    {
      this.UpdateToolBar();
    }

    /// <summary>
    /// Callback for a component walk: unselected components return true, a selected deleted one
    /// returns false, and each other selected one is added to the list passed as infos, which must
    /// be a List of WindowlessComponent.
    /// </summary>
    protected bool EnumSelected(WindowlessComponent wc, object infos)
    {
      if (!wc.Selected) return true;
      if (wc.Deleted) return false;
      List<WindowlessComponent> list = infos as List<WindowlessComponent>;
      list.Add(wc);
      return true;
    }


    private void MapContainer_LockSelectionChanged(object sender, EventArgs e)
    {
      this.UpdateToolBar();
    }
    #endregion

    /// <summary>
    /// The insert mode's Finished event leads to SetDefaultMode; the handler is removed from the
    /// old mode first, and the pick button is unchecked because the default mode is no longer
    /// active.
    /// </summary>
    public void SwitchToInsertObject(BriveVik.WindowlessComponents.Special.Special.ElementFactory ef)
    {
      BriveVik.Easymap.Controls.MouseModes.InsertNewObjectMode inom = new BriveVik.Easymap.Controls.MouseModes.InsertNewObjectMode(this.mapObjectContainer1);
      inom.ElementFactory = ef;
      inom.Finished += temp_Mode_Finished;
      if (this.mouseModeManager1.EditMode != null)
      {
        this.mouseModeManager1.EditMode.Finished -= temp_Mode_Finished;
      }
      this.mouseModeManager1.EditMode = inom;
      this.toolPickMode.Checked = false;
    }

    /// <summary>
    /// A null NextMode after the event makes SetDefaultMode install a null edit mode.
    /// </summary>
    public class NextMouseModeRequestedEventArgs : EventArgs
    {
      public BriveVik.WindowlessComponents.Special.Mouse.IMouseMode NextMode { get; set; }

      public NextMouseModeRequestedEventArgs(Reasons r)
      {
        this.Reason = r;
      }

      public enum Reasons
      {
        /// <summary>
        /// Not raised anywhere in this class; OldModeSelfFinished comes from finished modes and
        /// Escape.
        /// </summary>
        ExplicitSelected,
        OldModeSelfFinished,
        /// <summary>
        /// The normal (command) mode was asked for; a handler may install its own mode instead.
        /// </summary>
        RequestCommandMode
      }
      /// <summary>
      /// The setter is internal, so only this assembly can change the reason after construction.
      /// </summary>
      public Reasons Reason { get; internal set; }
    }

    /// <summary>
    /// Shared handler for mode Finished events and for CurrentModeFinished cases that return to the
    /// default.
    /// </summary>
    private void temp_Mode_Finished(object sender, EventArgs e)
    {
      this.SetDefaultMode(MapView.NextMouseModeRequestedEventArgs.Reasons.OldModeSelfFinished);
    }

    public event StatusChangedEventHandler StatusChanged;

    /// <summary>
    /// Does nothing without subscribers, not even updating the stored text. A null argument keeps
    /// the previous value. Text 'A' at tick 1050, after a change at 1000, gives TextModified false;
    /// the same text at 1101 gives true and moves the stamp to 1101. Each handler is called on its
    /// own with the shared args.
    /// </summary>
    public void SetStatus(string text, string position)
    {
      if (this.StatusChanged == null) return;
      if (text != null)
      {
        m_statusChangedArgs.TextModified = !string.Equals(m_statusChangedArgs.Text, text) || (Environment.TickCount - _LastTextChange > 100);
        m_statusChangedArgs.Text = text;
        if (m_statusChangedArgs.TextModified)
        {
          _LastTextChange = Environment.TickCount;
        }
      }
      if (position != null)
      {
        m_statusChangedArgs.PositionModified = !string.Equals(m_statusChangedArgs.Position, position);
        m_statusChangedArgs.Position = position;
      }
      foreach (StatusChangedEventHandler se in this.StatusChanged.GetInvocationList())
      {
        se(this, m_statusChangedArgs);
      }
      m_statusChangedArgs.TextModified = false;
      m_statusChangedArgs.PositionModified = false;
    }
    #region Selection Target

    /// <summary>
    /// The constructor is internal, so only RaisePaste creates instances.
    /// </summary>
    public class PasteEventArgs : EventArgs
    {
      internal PasteEventArgs(bool pasteDefaultFormat)
      {
        this.PasteDefaultFormat = pasteDefaultFormat;
      }

      public bool PasteDefaultFormat { get; private set; }
    }
    #endregion
    #region IObjectNavigator
    /// <summary>
    /// Name and type lookups go straight to the canvas.
    /// </summary>
    BriveVik.Common.ComponentModel.ILTComponent BriveVik.Common.Hierarchy.IObjectNavigator.FindNamedObject(string name)
    {
      return mapObjectContainer1.FindComponentByName(name);
    }

    System.Collections.Generic.List<BriveVik.Common.ComponentModel.ILTComponent> BriveVik.Common.Hierarchy.IObjectNavigator.FindTypedObject(Type t, Boolean bListDeleted)
    {
      return mapObjectContainer1.FindByType(t, bListDeleted);
    }
    #endregion

    #region IIconProvider
    /// <summary>
    /// Every MapView shows the static Paper icon, whatever the args ask for.
    /// </summary>
    public BriveVik.Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
    {
      return BriveVik.WindowlessComponents.Special.Predefined.Paper.GetStaticIcon(args);
    }
    #endregion

    #region ICommandSupport
    public class CommandRequiredEventArgs : EventArgs
    {
      public CommandRequiredEventArgs(Type tRequired, object[] constructionArgs)
      {
        this.RequiredCommandType = tRequired;
        this.ConstructionArgs = constructionArgs;
      }
      public CommandRequiredEventArgs(Type tRequired, object[] constructionArgs, ICommand defaultCommandObject) : this(tRequired, constructionArgs)
      {
        this.CommandObject = defaultCommandObject;
      }
      public Type RequiredCommandType
      {
        get;
        internal set;
      }
      public object[] ConstructionArgs
      {
        get;
        internal set;
      }
      /// <summary>
      /// Publicly settable so a CommandRequired handler can replace the default command.
      /// </summary>
      public ICommand CommandObject { get; set; }
    }
    /// <summary>
    /// Picks out every Command among components, which covers each command that InitializeComponent
    /// constructs with the container.
    /// </summary>
    private void AddOwnCommands()
    {
      foreach (object c in this.components.Components)
      {
        if (c is BriveVik.Common.CommandSupport.Command cx)
        {
          this.m_commands.Add(cx);
        }
      }
    }
    public CommandCollection Commands
    {
      get { return m_commands; }
    }

    public event EventHandler Copy;

    /// <summary>
    /// Internal, so commands in this assembly can ask the host to copy.
    /// </summary>
    internal void RaiseCopy()
    {
      if (this.Copy != null)
      {
        this.Copy(this, EventArgs.Empty);
      }
    }



    public event PasteEventHandler Paste;

    /// <summary>
    /// The flag tells paste handlers whether the default format was asked for.
    /// </summary>
    internal void RaisePaste(bool useDefaultFormat)
    {
      if (this.Paste != null)
      {
        this.Paste(this, new PasteEventArgs(useDefaultFormat));
      }
    }

    #region CommandRequired
    /// <summary>
    /// Erbitte das Kommandoobjekt, welches die Operation realisiert.
    /// Das Ereignis wird gefeuert, wenn eine Funktion ausgewählt wird.
    /// Setzen sie CommandRequiredEventArgs.CommandObject in diesem Fall
    /// auf das richtige Kommado.
    /// </summary>
    public event EventHandler<CommandRequiredEventArgs> CommandRequired;

    /// <summary>
    /// Without subscribers the default is returned unchanged. Otherwise handlers see the default in
    /// CommandObject and may replace it; the result is cast with as, so a replacement of another
    /// type gives null.
    /// </summary>
    private TCmd GetCommand<TCmd>(TCmd def, params object[] constructionArgs)
      where TCmd : class, ICommand
    {
      if (this.CommandRequired == null) return def;
      var reqargs = new CommandRequiredEventArgs(typeof(TCmd), constructionArgs, def);
      CommandRequired.Invoke(this, reqargs);
      return reqargs.CommandObject as TCmd;
    }

    /// <summary>
    /// The type argument is checked only when there are subscribers; without any, the default
    /// instance is returned whatever the type.
    /// </summary>
    internal ICommand RequestDerivedCommand(System.Type tCommand, ICommand defaultInstance, object[] constructionArgs)
    {
      if (this.CommandRequired == null) return defaultInstance;
      if (tCommand == null) throw new ArgumentNullException(nameof(tCommand));
      var reqargs = new CommandRequiredEventArgs(tCommand, constructionArgs, defaultInstance);
      CommandRequired.Invoke(this, reqargs);
      return reqargs.CommandObject;
    }
    #endregion
    #endregion


    #region IserviceProvider
    /// <summary>
    /// Setting the provider also passes it to the canvas when the canvas exists.
    /// </summary>
    public IServiceProvider ServiceProvider { get { return _ServiceProvider; } set { _ServiceProvider = value; if (this.MapContainer != null) this.MapContainer.ServiceProvider = value; } }

    /// <summary>
    /// Order: a new ControlGraphicsSource for measurement on each call, then this control for
    /// MapView, then the outer provider, and only if that gives null the base implementation.
    /// </summary>
    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(BriveVik.Drawing.IMeasurementGraphicsSource))
      {
        return new BriveVik.Common.Winforms.Graphics.ControlGraphicsSource(this);
      }
      if (serviceType == typeof(MapView))
      {
        return this;
      }

      return this.ServiceProvider?.GetService(serviceType) ?? base.GetService(serviceType);
    }
    #endregion

    #region Ansicht
    /// <summary>
    /// The public zoom methods run the same command instances that the menus and buttons use, so
    /// state on those commands, such as CenterOn, applies here as well.
    /// </summary>
    public void ZoomIn()
    {
      this.cmdZoomIn.ExecuteAsync().AssertCompleted();

    }

    public void ZoomOut()
    {
      this.cmdZoomOut.ExecuteAsync().AssertCompleted();
    }

    public void ZoomSelection()
    {
      this.cmdZoomSelection.ExecuteAsync().AssertCompleted();
    }

    public void ZoomAll()
    {
      this.cmdZoomAll.ExecuteAsync().AssertCompleted();
    }

    public void Zoom100()
    {
      this.cmdZoom100Perc.ExecuteAsync().AssertCompleted();
    }

    public void ZoomLast()
    {
      this.cmdZoomLast.ExecuteAsync().AssertCompleted();
    }

    /// <summary>
    /// Runs the same refresh command as the View menu's repaint item.
    /// </summary>
    public void Redraw()
    {
      this.cmdRefreshView.ExecuteAsync().AssertCompleted();
    }

    #endregion
    #region Subklassen
    /// <summary>
    /// Builds the designer layout: each menu or toolbar item is created next to the command it
    /// binds, each command is made with components and gets BoundControl set to this, and several
    /// items share one command, for example three items bind cmdSetDefMode. Layout is suspended
    /// until the end, and the controls are added to this control in a fixed order.
    /// </summary>
    private void InitializeComponent()
    {

      #region Member
      // Initialize editable members
      this.components = new Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapView));
      this.hScrollBar1 = new BriveVik.Common.Controls.Scrollbars.HScrollBar();
      this.vScrollBar1 = new BriveVik.Common.Controls.Scrollbars.VScrollBar();
      this.menuStrip1 = new System.Windows.Forms.MenuStrip();
      this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuPageSetup = new CommandBoundToolStripMenuItem();
      this.cmdPageSetup = new BriveVik.Easymap.Controls.MapView_.Commands.CommandPageSetup(this.components);
      this.mnuPrintPreview = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.cmdShowPrintPreview = new BriveVik.Easymap.Controls.MapView_.Commands.File.CommandShowPrintPreview(this.components);
      this.mnuPrint = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.cmdPrint = new BriveVik.Easymap.Controls.MapView_.Commands.File.CommandPrint(this.components);
      this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuCopy = new CommandBoundToolStripMenuItem();
      this.cmdCopy = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandCopy(this.components);
      this.mnuAusschnittKopieren = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.cmdAusschnittKopieren = new BriveVik.Easymap.Controls.MapView_.Commands.CommandAusschnittKopieren(this.components);
      this.mnuPaste = new CommandBoundToolStripMenuItem();
      this.cmdPaste = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandPaste(this.components);
      this.inhalteEinfuegenToolStripMenuItem = new CommandBoundToolStripMenuItem();
      this.cmdPasteContents = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandPasteContents(this.components);
      this.mnuDelete = new CommandBoundToolStripMenuItem();
      this.cmdDelete = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandDelete(this.components);
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.suchenToolStripMenuItem = new CommandBoundToolStripMenuItem();
      this.cmdSearch = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandSearch(this.components);
      this.toolStripSeparator10 = new ToolStripSeparator();
      this.inseldarstellungToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuInselNeu = new CommandBoundToolStripMenuItem();
      this.cmdInselMarkierte = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVSetSelectionAsMask(this.components);
      this.mnuInselHierarschisch = new CommandBoundToolStripMenuItem();
      this.cmdInselNachListe = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVSetMaskByList(this.components);
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuDeleteInsel = new CommandBoundToolStripMenuItem();
      this.cmdInselRemove = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVRemoveInseldarstellung(this.components);
      this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuShowInselOverview = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.cmdInselUebersicht = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Inseldarstellung.CommandMVShowInseldarstellungOverview(this.components);
      this.markierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuMarkEinzeln = new CommandBoundToolStripMenuItem();
      this.cmdSetDefMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandDefaultMode(this.components);
      this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuPickMulti = new CommandBoundToolStripMenuItem();
      this.cmdSelPickMultiMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartPickMultiMode(this.components);
      this.mnuMarkCircle = new CommandBoundToolStripMenuItem();
      this.cmdSelCircleMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectCircleMode(this.components);
      this.mnuMarkRectMode = new CommandBoundToolStripMenuItem();
      this.cmdSelRectMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectRectMode(this.components);
      this.mnuMarkPolygonMode = new CommandBoundToolStripMenuItem();
      this.cmdSelPolyMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandStartSelectPolyMode(this.components);
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuMarkHierarschisch = new CommandBoundToolStripMenuItem();
      this.cmdSelListe = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMVMarkierungNachListe(this.components);
      this.mnuMarkInsideOf = new System.Windows.Forms.ToolStripMenuItem();
      this.keinObjektVerfügbarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuTransferMark = new System.Windows.Forms.ToolStripMenuItem();
      this.keinObjektVerfügbarToolStripMenuItem1 = (new System.Windows.Forms.ToolStripMenuItem());
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuMarkAll = new CommandBoundToolStripMenuItem();
      this.cmdMarkAll = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMarkAll(this.components);
      this.mnuMarkInvert = new CommandBoundToolStripMenuItem();
      this.cmdMarkInvert = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMVMarkierungInvertieren(this.components);
      this.mnuDeleteMark = new CommandBoundToolStripMenuItem();
      this.cmdMarkAufheben = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren.CommandMVMarkierungAufheben(this.components);
      this.toolStripSeparator7 = (new System.Windows.Forms.ToolStripSeparator());
      this.mnuLockSelectionTarget = new CommandBoundToolStripMenuItem();
      this.cmdLockSelectionTgt = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandLockSelectionTarget(components);
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.maßstabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuMaszstabSetzen = new CommandBoundToolStripMenuItem();
      this.cmdMaszstabSetzen = new BriveVik.Easymap.Controls.MapView_.Commands.CommandMassstabSetzen(this.components);
      this.mnuMaszstabAngleichen = new CommandBoundToolStripMenuItem();
      this.cmdMaszstabAngleichen = new BriveVik.Easymap.Controls.MapView_.Commands.CommandMassstabAngleichen(this.components);
      this.mnuMaszstabDefault = new CommandBoundToolStripMenuItem();
      this.cmdMaszstabDefault = new BriveVik.Easymap.Controls.MapView_.Commands.CommandMassstabDefault(this.components);
      this.mnuMeasureDistance = new CommandBoundToolStripMenuItem();
      this.cmdStartMeasureDistanceMode = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandStartMeasureDistanceMode(this.components);
      this.toolStripSeparator12 = (new System.Windows.Forms.ToolStripSeparator());
      this.mnuEditSelection = new CommandBoundToolStripMenuItem();
      this.cmdEditProperties = new BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandMVEditProperties(this.components);
      this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuViewLineal = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.cmdLinealAnzeigen = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandLinealAnzeigen(this.components);
      this.mnuViewLinealSep = new System.Windows.Forms.ToolStripSeparator();
      this.mnuPickMode = new CommandBoundToolStripMenuItem();
      this.toolStripSeparator21 = (new System.Windows.Forms.ToolStripSeparator());
      this.mnuPanModus = new CommandBoundToolStripMenuItem();
      this.cmdStartPanMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandStartPanMode(this.components);
      this.mnuZoommodus = new CommandBoundToolStripMenuItem();
      this.cmdStartZoomMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandStartZoomMode(this.components);
      this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuZoomIn = new CommandBoundToolStripMenuItem();
      this.cmdZoomIn = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomIn(this.components);
      this.mnuZoomOut = new CommandBoundToolStripMenuItem();
      this.cmdZoomOut = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomOut(this.components);
      this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuZoomMark = new CommandBoundToolStripMenuItem();
      this.cmdZoomSelection = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomSelection(this.components);
      this.mnuErweiterteZoomOps = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuShearLeft = new CommandBoundToolStripMenuItem();
      this.cmdShearObjLeft = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandShearLeft(this.components);
      this.mnuShearRight = new CommandBoundToolStripMenuItem();
      this.cmdShearObjRight = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandShearRight(this.components);
      this.mnuRotateLeft = new CommandBoundToolStripMenuItem();
      this.cmdRotateObjLeft = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandRotateObjectLeft(this.components);
      this.mnuRotateRight = new CommandBoundToolStripMenuItem();
      this.cmdRotateObjRight = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandRotateObjectRight(this.components);
      this.mnuZoomLast = new CommandBoundToolStripMenuItem();
      this.cmdZoomLast = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomLast(this.components);
      this.mnuZoom100Prozent = new CommandBoundToolStripMenuItem();
      this.cmdZoom100Perc = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoom100Percent(this.components);
      this.mnuGesamtansicht = new CommandBoundToolStripMenuItem();
      this.cmdZoomAll = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandZoomAll(this.components);
      this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
      this.mnuSelectZoomcontainer = new System.Windows.Forms.ToolStripMenuItem();
      this.dummyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuSetZoomtargetToSelected = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.cmdSwitchZoomTarget = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandSwitchZoomTarget(this.components);
      this.mnuScaleCalculationMode = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.cmdSwitchScaleCalcMode = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandSwitchScaleCalculationMode(this.components);
      this.mnuGesamtansichtZoomcontainer = new CommandBoundToolStripMenuItem();
      this.cmdResetViewport = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandResetViewport(this.components);
      this.toolStripSeparatorView = new System.Windows.Forms.ToolStripSeparator();
      this.mnuViewRepaint = new CommandBoundToolStripMenuItem();
      this.cmdRefreshView = new BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.CommandRefreshView(this.components);
      this.mnuInsert = new System.Windows.Forms.ToolStripMenuItem();
      this.cmdStartCalcRouteModeMode = new BriveVik.Easymap.Controls.MapView_.Commands.Pro.CommandStartCalcRouteModeMode(this.components);
      this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.toolMapView = new EMToolbar();
      this.toolPickMode = new CommandBoundToolstripButton();
      this.toolSelMode = new MySplitButton();
      this.mnuToolDropDownPickMulti2 = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.mnuToolDropDownSelectRadius = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.mnuToolDropDownSelectRectangle = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.mnuToolDropDownSelectPoly = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.toolStripComboBoxSelectionTarget = new TypeDescriptionToolStripComboBox();
      this.toolLock = new CommandBoundToolstripButton();
      this.toolStripSeparator8 = new ToolStripSeparator();
      this.toolHandMode = new CommandBoundToolstripButton();
      this.toolZoomMode = new CommandBoundToolstripButton();
      this.toolStripSeparator20 = new ToolStripSeparator();
      this.toolZoomMarked = new CommandBoundToolstripButton();
      this.toolEinzuEins = new CommandBoundToolstripButton();
      this.toolLetzterAusschnitt = new CommandBoundToolstripButton();
      this.toolGesamtansicht = new CommandBoundToolstripButton();
      this.toolStripSeparator13 = new ToolStripSeparator();
      this.toolZoomContainer = new CommandBoundToolstripButton();

      this.toolScaleCalculationMode = new CommandBoundToolstripButton();

      this.fensterToolStripMenuItem = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      this.toolFile = new EMToolbar();
      this.toolPrint = new CommandBoundToolstripButton();
      this.toolPrintPreview = new CommandBoundToolstripButton();
      this.toolEditCopy = new CommandBoundToolstripButton();
      this.toolEditPaste = new CommandBoundToolstripButton();
      this.statusStrip1 = new EMStatusStrip();
      this.toolStripZoomSlider1 = new BriveVik.Common.Controls.Boxes.ToolStripZoomSlider();
      this.toolStripStatusLabelMassstab = new System.Windows.Forms.ToolStripStatusLabel();

      this.toolStripButtonZoomAll = new CommandBoundToolstripButton();
      this.localizedTextMarkierenNachListe = new Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextKartenausdruck = new Common.Controls.Localization.LocalizedText(this.components);

      this.mapObjectContainer1 = new EasyMapContainerCtrl();
      this.panelHScrollbarContainer = new Theming.Winforms.Controls.UnthemedPanel();
      this.contextMenuStripMaßstabOps = new Toolstrips.EMContextMenuStrip(this.components);
      this.toolMaßstabContextMenuZoom100Prozent = new CommandBoundToolStripMenuItem();
      this.toolMaßstabContextMenuTextBoxEditCurrent = new ToolStripTextBox();
      this.toolMaßstabContextMenuMaßstabSetzen = new CommandBoundToolStripMenuItem();
      this.toolMaßstabContextMenuZoomMarkierung = new CommandBoundToolStripMenuItem();
      this.mnuProRouteBerechnen = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
      #endregion

      this.menuStrip1.SuspendLayout();
      this.toolMapView.SuspendLayout();
      this.toolFile.SuspendLayout();
      this.statusStrip1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.mapObjectContainer1)).BeginInit();
      this.panelHScrollbarContainer.SuspendLayout();
      this.contextMenuStripMaßstabOps.SuspendLayout();
      this.SuspendLayout();
      // 
      // hScrollBar1
      // 
      resources.ApplyResources(this.hScrollBar1, "hScrollBar1");
      this.hScrollBar1.Name = "hScrollBar1";
      this.hScrollBar1.SizeChanged += new System.EventHandler(this.hScrollBar1_SizeChanged);
      // 
      // vScrollBar1
      // 
      resources.ApplyResources(this.vScrollBar1, "vScrollBar1");
      this.vScrollBar1.Name = "vScrollBar1";
      // 
      // menuStrip1
      // 
      this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
      this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuFile,
          this.mnuEdit,
          this.mnuView,
          this.mnuInsert});
      resources.ApplyResources(this.menuStrip1, "menuStrip1");
      this.menuStrip1.Name = "menuStrip1";
      // 
      // mnuFile
      // 
      this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuPageSetup,
          this.mnuPrintPreview,
          this.mnuPrint});
      this.mnuFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
      this.mnuFile.Name = "mnuFile";
      resources.ApplyResources(this.mnuFile, "mnuFile");
      // 
      // mnuPageSetup
      // 
      this.mnuPageSetup.Command = this.cmdPageSetup;
      resources.ApplyResources(this.mnuPageSetup, "mnuPageSetup");
      this.mnuPageSetup.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuPageSetup.Name = "mnuPageSetup";
      // 
      // cmdPageSetup
      // 
      this.cmdPageSetup.BoundControl = this;
      // 
      // mnuPrintPreview
      // 
      this.mnuPrintPreview.Command = this.cmdShowPrintPreview;
      resources.ApplyResources(this.mnuPrintPreview, "mnuPrintPreview");
      this.mnuPrintPreview.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuPrintPreview.Name = "mnuPrintPreview";
      // 
      // cmdShowPrintPreview
      // 
      this.cmdShowPrintPreview.BoundControl = this;
      // 
      // mnuPrint
      // 
      this.mnuPrint.Command = this.cmdPrint;
      resources.ApplyResources(this.mnuPrint, "mnuPrint");
      this.mnuPrint.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuPrint.Name = "mnuPrint";
      // 
      // cmdPrint
      // 
      this.cmdPrint.BoundControl = this;
      // 
      // mnuEdit
      // 
      this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuCopy,
          this.mnuAusschnittKopieren,
          this.mnuPaste,
          this.inhalteEinfuegenToolStripMenuItem,
          this.mnuDelete,
          this.toolStripSeparator1,
          this.suchenToolStripMenuItem,
          this.toolStripSeparator10,
          this.inseldarstellungToolStripMenuItem,
          this.markierenToolStripMenuItem,
          this.toolStripSeparator5,
          this.maßstabToolStripMenuItem,
          this.mnuMeasureDistance,
          this.mnuProRouteBerechnen,
          this.toolStripSeparator12,
          this.mnuEditSelection});
      this.mnuEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
      this.mnuEdit.Name = "mnuEdit";
      resources.ApplyResources(this.mnuEdit, "mnuEdit");
      // 
      // mnuCopy
      // 
      this.mnuCopy.Command = this.cmdCopy;
      resources.ApplyResources(this.mnuCopy, "mnuCopy");
      this.mnuCopy.Name = "mnuCopy";
      // 
      // cmdCopy
      // 
      this.cmdCopy.BoundControl = this;
      // 
      // mnuAusschnittKopieren
      // 
      this.mnuAusschnittKopieren.Command = this.cmdAusschnittKopieren;
      resources.ApplyResources(this.mnuAusschnittKopieren, "mnuAusschnittKopieren");
      this.mnuAusschnittKopieren.Name = "mnuAusschnittKopieren";
      // 
      // cmdAusschnittKopieren
      // 
      this.cmdAusschnittKopieren.BoundControl = this;
      // 
      // mnuPaste
      // 
      this.mnuPaste.Command = this.cmdPaste;
      resources.ApplyResources(this.mnuPaste, "mnuPaste");
      this.mnuPaste.Name = "mnuPaste";
      // 
      // cmdPaste
      // 
      this.cmdPaste.BoundControl = this;
      // 
      // inhalteEinfuegenToolStripMenuItem
      // 
      this.inhalteEinfuegenToolStripMenuItem.Command = this.cmdPasteContents;
      resources.ApplyResources(this.inhalteEinfuegenToolStripMenuItem, "inhalteEinfuegenToolStripMenuItem");
      this.inhalteEinfuegenToolStripMenuItem.Name = "inhalteEinfuegenToolStripMenuItem";
      // 
      // cmdPasteContents
      // 
      this.cmdPasteContents.BoundControl = this;
      // 
      // mnuDelete
      // 
      this.mnuDelete.Command = this.cmdDelete;
      resources.ApplyResources(this.mnuDelete, "mnuDelete");
      this.mnuDelete.Name = "mnuDelete";
      // 
      // cmdDelete
      // 
      this.cmdDelete.BoundControl = this;
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // suchenToolStripMenuItem
      // 
      this.suchenToolStripMenuItem.Command = this.cmdSearch;
      resources.ApplyResources(this.suchenToolStripMenuItem, "suchenToolStripMenuItem");
      this.suchenToolStripMenuItem.Name = "suchenToolStripMenuItem";
      // 
      // cmdSearch
      // 
      this.cmdSearch.AutoChooseSearchRoot = true;
      this.cmdSearch.BoundControl = this;
      this.cmdSearch.SearchRoot = null;
      // 
      // toolStripSeparator10
      // 
      this.toolStripSeparator10.Name = "toolStripSeparator10";
      resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
      // 
      // inseldarstellungToolStripMenuItem
      // 
      this.inseldarstellungToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuInselNeu,
          this.mnuInselHierarschisch,
          this.toolStripSeparator2,
          this.mnuDeleteInsel,
          this.toolStripSeparator18,
          this.mnuShowInselOverview});
      this.inseldarstellungToolStripMenuItem.Name = "inseldarstellungToolStripMenuItem";
      resources.ApplyResources(this.inseldarstellungToolStripMenuItem, "inseldarstellungToolStripMenuItem");
      // 
      // mnuInselNeu
      // 
      this.mnuInselNeu.Command = this.cmdInselMarkierte;
      resources.ApplyResources(this.mnuInselNeu, "mnuInselNeu");
      this.mnuInselNeu.Name = "mnuInselNeu";
      // 
      // cmdInselMarkierte
      // 
      this.cmdInselMarkierte.BoundControl = this;
      // 
      // mnuInselHierarschisch
      // 
      this.mnuInselHierarschisch.Command = this.cmdInselNachListe;
      resources.ApplyResources(this.mnuInselHierarschisch, "mnuInselHierarschisch");
      this.mnuInselHierarschisch.Name = "mnuInselHierarschisch";
      // 
      // cmdInselNachListe
      // 
      this.cmdInselNachListe.BoundControl = this;
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      // 
      // mnuDeleteInsel
      // 
      this.mnuDeleteInsel.Command = this.cmdInselRemove;
      resources.ApplyResources(this.mnuDeleteInsel, "mnuDeleteInsel");
      this.mnuDeleteInsel.Name = "mnuDeleteInsel";
      // 
      // cmdInselRemove
      // 
      this.cmdInselRemove.BoundControl = this;
      // 
      // toolStripSeparator18
      // 
      this.toolStripSeparator18.Name = "toolStripSeparator18";
      resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
      // 
      // mnuShowInselOverview
      // 
      this.mnuShowInselOverview.Command = this.cmdInselUebersicht;
      resources.ApplyResources(this.mnuShowInselOverview, "mnuShowInselOverview");
      this.mnuShowInselOverview.Name = "mnuShowInselOverview";
      // 
      // cmdInselUebersicht
      // 
      this.cmdInselUebersicht.BoundControl = this;
      // 
      // markierenToolStripMenuItem
      // 
      this.markierenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuMarkEinzeln,
          this.toolStripSeparator22,
          this.mnuPickMulti,
          this.mnuMarkCircle,
          this.mnuMarkRectMode,
          this.mnuMarkPolygonMode,
          this.toolStripSeparator6,
          this.mnuMarkHierarschisch,
          this.mnuMarkInsideOf,
          this.mnuTransferMark,
          this.toolStripSeparator3,
          this.mnuMarkAll,
          this.mnuMarkInvert,
          this.mnuDeleteMark,
          this.toolStripSeparator7,
          this.mnuLockSelectionTarget});
      this.markierenToolStripMenuItem.Name = "markierenToolStripMenuItem";
      resources.ApplyResources(this.markierenToolStripMenuItem, "markierenToolStripMenuItem");
      // 
      // mnuMarkEinzeln
      // 
      this.mnuMarkEinzeln.Checked = true;
      this.mnuMarkEinzeln.CheckOnClick = true;
      this.mnuMarkEinzeln.CheckState = System.Windows.Forms.CheckState.Checked;
      this.mnuMarkEinzeln.Command = this.cmdSetDefMode;
      resources.ApplyResources(this.mnuMarkEinzeln, "mnuMarkEinzeln");
      this.mnuMarkEinzeln.Name = "mnuMarkEinzeln";
      // 
      // cmdSetDefMode
      // 
      this.cmdSetDefMode.BoundControl = this;
      // 
      // toolStripSeparator22
      // 
      this.toolStripSeparator22.Name = "toolStripSeparator22";
      resources.ApplyResources(this.toolStripSeparator22, "toolStripSeparator22");
      // 
      // mnuPickMulti
      // 
      this.mnuPickMulti.Command = this.cmdSelPickMultiMode;
      resources.ApplyResources(this.mnuPickMulti, "mnuPickMulti");
      this.mnuPickMulti.Name = "mnuPickMulti";
      // 
      // cmdSelPickMultiMode
      // 
      this.cmdSelPickMultiMode.BoundControl = this;
      // 
      // mnuMarkCircle
      // 
      this.mnuMarkCircle.Command = this.cmdSelCircleMode;
      resources.ApplyResources(this.mnuMarkCircle, "mnuMarkCircle");
      this.mnuMarkCircle.Name = "mnuMarkCircle";
      // 
      // cmdSelCircleMode
      // 
      this.cmdSelCircleMode.BoundControl = this;
      // 
      // mnuMarkRectMode
      // 
      this.mnuMarkRectMode.Command = this.cmdSelRectMode;
      resources.ApplyResources(this.mnuMarkRectMode, "mnuMarkRectMode");
      this.mnuMarkRectMode.Name = "mnuMarkRectMode";
      // 
      // cmdSelRectMode
      // 
      this.cmdSelRectMode.BoundControl = this;
      // 
      // mnuMarkPolygonMode
      // 
      this.mnuMarkPolygonMode.Command = this.cmdSelPolyMode;
      resources.ApplyResources(this.mnuMarkPolygonMode, "mnuMarkPolygonMode");
      this.mnuMarkPolygonMode.Name = "mnuMarkPolygonMode";
      // 
      // cmdSelPolyMode
      // 
      this.cmdSelPolyMode.BoundControl = this;
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
      // 
      // mnuMarkHierarschisch
      // 
      this.mnuMarkHierarschisch.Command = this.cmdSelListe;
      resources.ApplyResources(this.mnuMarkHierarschisch, "mnuMarkHierarschisch");
      this.mnuMarkHierarschisch.Name = "mnuMarkHierarschisch";
      // 
      // cmdSelListe
      // 
      this.cmdSelListe.BoundControl = this;
      // 
      // mnuMarkInsideOf
      // 
      this.mnuMarkInsideOf.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.keinObjektVerfügbarToolStripMenuItem});
      this.mnuMarkInsideOf.Name = "mnuMarkInsideOf";
      resources.ApplyResources(this.mnuMarkInsideOf, "mnuMarkInsideOf");
      this.mnuMarkInsideOf.DropDownOpening += new System.EventHandler(this.mnuMarkInsideOf_DropDownOpening);
      // 
      // keinObjektVerfügbarToolStripMenuItem
      // 
      this.keinObjektVerfügbarToolStripMenuItem.Name = "keinObjektVerfügbarToolStripMenuItem";
      resources.ApplyResources(this.keinObjektVerfügbarToolStripMenuItem, "keinObjektVerfügbarToolStripMenuItem");
      // 
      // mnuTransferMark
      // 
      this.mnuTransferMark.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.keinObjektVerfügbarToolStripMenuItem1});
      this.mnuTransferMark.Name = "mnuTransferMark";
      resources.ApplyResources(this.mnuTransferMark, "mnuTransferMark");
      // 
      // keinObjektVerfügbarToolStripMenuItem1
      // 
      this.keinObjektVerfügbarToolStripMenuItem1.Name = "keinObjektVerfügbarToolStripMenuItem1";
      resources.ApplyResources(this.keinObjektVerfügbarToolStripMenuItem1, "keinObjektVerfügbarToolStripMenuItem1");
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
      // 
      // mnuMarkAll
      // 
      this.mnuMarkAll.Command = this.cmdMarkAll;
      resources.ApplyResources(this.mnuMarkAll, "mnuMarkAll");
      this.mnuMarkAll.Name = "mnuMarkAll";
      // 
      // cmdMarkAll
      // 
      this.cmdMarkAll.BoundControl = this;
      // 
      // mnuMarkInvert
      // 
      this.mnuMarkInvert.Command = this.cmdMarkInvert;
      resources.ApplyResources(this.mnuMarkInvert, "mnuMarkInvert");
      this.mnuMarkInvert.Name = "mnuMarkInvert";
      // 
      // cmdMarkInvert
      // 
      this.cmdMarkInvert.BoundControl = this;
      // 
      // mnuDeleteMark
      // 
      this.mnuDeleteMark.Command = this.cmdMarkAufheben;
      resources.ApplyResources(this.mnuDeleteMark, "mnuDeleteMark");
      this.mnuDeleteMark.Name = "mnuDeleteMark";
      // 
      // cmdMarkAufheben
      // 
      this.cmdMarkAufheben.BoundControl = this;
      // 
      // toolStripSeparator7
      // 
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
      // 
      // mnuLockSelectionTarget
      // 
      this.mnuLockSelectionTarget.Command = this.cmdLockSelectionTgt;
      resources.ApplyResources(this.mnuLockSelectionTarget, "mnuLockSelectionTarget");
      this.mnuLockSelectionTarget.Name = "mnuLockSelectionTarget";
      // 
      // cmdLockSelectionTgt
      // 
      this.cmdLockSelectionTgt.BoundControl = this;
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
      // 
      // maßstabToolStripMenuItem
      // 
      this.maßstabToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuMaszstabSetzen,
          this.mnuMaszstabAngleichen,
          this.mnuMaszstabDefault});
      this.maßstabToolStripMenuItem.Name = "maßstabToolStripMenuItem";
      resources.ApplyResources(this.maßstabToolStripMenuItem, "maßstabToolStripMenuItem");
      // 
      // mnuMaszstabSetzen
      // 
      this.mnuMaszstabSetzen.Command = this.cmdMaszstabSetzen;
      resources.ApplyResources(this.mnuMaszstabSetzen, "mnuMaszstabSetzen");
      this.mnuMaszstabSetzen.Name = "mnuMaszstabSetzen";
      // 
      // cmdMaszstabSetzen
      // 
      this.cmdMaszstabSetzen.BoundControl = this;
      // 
      // mnuMaszstabAngleichen
      // 
      this.mnuMaszstabAngleichen.Command = this.cmdMaszstabAngleichen;
      resources.ApplyResources(this.mnuMaszstabAngleichen, "mnuMaszstabAngleichen");
      this.mnuMaszstabAngleichen.Name = "mnuMaszstabAngleichen";
      // 
      // cmdMaszstabAngleichen
      // 
      this.cmdMaszstabAngleichen.BoundControl = this;
      // 
      // mnuMaszstabDefault
      // 
      this.mnuMaszstabDefault.Command = this.cmdMaszstabDefault;
      resources.ApplyResources(this.mnuMaszstabDefault, "mnuMaszstabDefault");
      this.mnuMaszstabDefault.Name = "mnuMaszstabDefault";
      // 
      // cmdMaszstabDefault
      // 
      this.cmdMaszstabDefault.BoundControl = this;
      // 
      // mnuMeasureDistance
      // 
      this.mnuMeasureDistance.Command = this.cmdStartMeasureDistanceMode;
      resources.ApplyResources(this.mnuMeasureDistance, "mnuMeasureDistance");
      this.mnuMeasureDistance.Name = "mnuMeasureDistance";
      // 
      // cmdStartMeasureDistanceMode
      // 
      this.cmdStartMeasureDistanceMode.BoundControl = this;
      // 
      // toolStripSeparator12
      // 
      this.toolStripSeparator12.Name = "toolStripSeparator12";
      resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
      // 
      // mnuEditSelection
      // 
      this.mnuEditSelection.Command = this.cmdEditProperties;
      resources.ApplyResources(this.mnuEditSelection, "mnuEditSelection");
      this.mnuEditSelection.Name = "mnuEditSelection";
      // 
      // cmdEditProperties
      // 
      this.cmdEditProperties.BoundControl = this;
      // 
      // mnuView
      // 
      this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuViewLineal,
          this.mnuViewLinealSep,
          this.mnuPickMode,
          this.toolStripSeparator21,
          this.mnuPanModus,
          this.mnuZoommodus,
          this.toolStripSeparator11,
          this.mnuZoomIn,
          this.mnuZoomOut,
          this.toolStripSeparator16,
          this.mnuZoomMark,
          this.mnuErweiterteZoomOps,
          this.mnuZoomLast,
          this.mnuZoom100Prozent,
          this.mnuGesamtansicht,
          this.toolStripSeparator14,
          this.mnuSelectZoomcontainer,
          this.mnuSetZoomtargetToSelected,
          this.mnuScaleCalculationMode,
          this.mnuGesamtansichtZoomcontainer,
          this.toolStripSeparatorView,
          this.mnuViewRepaint});
      this.mnuView.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
      this.mnuView.Name = "mnuView";
      resources.ApplyResources(this.mnuView, "mnuView");
      // 
      // mnuViewLineal
      // 
      this.mnuViewLineal.Command = this.cmdLinealAnzeigen;
      resources.ApplyResources(this.mnuViewLineal, "mnuViewLineal");
      this.mnuViewLineal.Name = "mnuViewLineal";
      // 
      // cmdLinealAnzeigen
      // 
      this.cmdLinealAnzeigen.BoundControl = this;
      // 
      // mnuViewLinealSep
      // 
      this.mnuViewLinealSep.Name = "mnuViewLinealSep";
      resources.ApplyResources(this.mnuViewLinealSep, "mnuViewLinealSep");
      // 
      // mnuPickMode
      // 
      this.mnuPickMode.Checked = true;
      this.mnuPickMode.CheckOnClick = true;
      this.mnuPickMode.CheckState = System.Windows.Forms.CheckState.Checked;
      this.mnuPickMode.Command = this.cmdSetDefMode;
      resources.ApplyResources(this.mnuPickMode, "mnuPickMode");
      this.mnuPickMode.Name = "mnuPickMode";
      // 
      // toolStripSeparator21
      // 
      this.toolStripSeparator21.Name = "toolStripSeparator21";
      resources.ApplyResources(this.toolStripSeparator21, "toolStripSeparator21");
      // 
      // mnuPanModus
      // 
      this.mnuPanModus.Command = this.cmdStartPanMode;
      resources.ApplyResources(this.mnuPanModus, "mnuPanModus");
      this.mnuPanModus.Name = "mnuPanModus";
      // 
      // cmdStartPanMode
      // 
      this.cmdStartPanMode.BoundControl = this;
      // 
      // mnuZoommodus
      // 
      this.mnuZoommodus.Command = this.cmdStartZoomMode;
      resources.ApplyResources(this.mnuZoommodus, "mnuZoommodus");
      this.mnuZoommodus.Name = "mnuZoommodus";
      // 
      // cmdStartZoomMode
      // 
      this.cmdStartZoomMode.BoundControl = this;
      // 
      // toolStripSeparator11
      // 
      this.toolStripSeparator11.Name = "toolStripSeparator11";
      resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
      // 
      // mnuZoomIn
      // 
      this.mnuZoomIn.Command = this.cmdZoomIn;
      resources.ApplyResources(this.mnuZoomIn, "mnuZoomIn");
      this.mnuZoomIn.Name = "mnuZoomIn";
      // 
      // cmdZoomIn
      // 
      this.cmdZoomIn.BoundControl = this;
      this.cmdZoomIn.CenterOn = null;
      // 
      // mnuZoomOut
      // 
      this.mnuZoomOut.Command = this.cmdZoomOut;
      resources.ApplyResources(this.mnuZoomOut, "mnuZoomOut");
      this.mnuZoomOut.Name = "mnuZoomOut";
      // 
      // cmdZoomOut
      // 
      this.cmdZoomOut.BoundControl = this;
      this.cmdZoomOut.CenterOn = null;
      // 
      // toolStripSeparator16
      // 
      this.toolStripSeparator16.Name = "toolStripSeparator16";
      resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
      // 
      // mnuZoomMark
      // 
      this.mnuZoomMark.Command = this.cmdZoomSelection;
      resources.ApplyResources(this.mnuZoomMark, "mnuZoomMark");
      this.mnuZoomMark.Name = "mnuZoomMark";
      // 
      // cmdZoomSelection
      // 
      this.cmdZoomSelection.BoundControl = this;
      // 
      // mnuErweiterteZoomOps
      // 
      this.mnuErweiterteZoomOps.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuShearLeft,
          this.mnuShearRight,
          this.mnuRotateLeft,
          this.mnuRotateRight});
      this.mnuErweiterteZoomOps.Name = "mnuErweiterteZoomOps";
      resources.ApplyResources(this.mnuErweiterteZoomOps, "mnuErweiterteZoomOps");
      // 
      // mnuShearLeft
      // 
      this.mnuShearLeft.Command = this.cmdShearObjLeft;
      resources.ApplyResources(this.mnuShearLeft, "mnuShearLeft");
      this.mnuShearLeft.Name = "mnuShearLeft";
      // 
      // cmdShearObjLeft
      // 
      this.cmdShearObjLeft.BoundControl = this;
      // 
      // mnuShearRight
      // 
      this.mnuShearRight.Command = this.cmdShearObjRight;
      resources.ApplyResources(this.mnuShearRight, "mnuShearRight");
      this.mnuShearRight.Name = "mnuShearRight";
      // 
      // cmdShearObjRight
      // 
      this.cmdShearObjRight.BoundControl = this;
      // 
      // mnuRotateLeft
      // 
      this.mnuRotateLeft.Command = this.cmdRotateObjLeft;
      resources.ApplyResources(this.mnuRotateLeft, "mnuRotateLeft");
      this.mnuRotateLeft.Name = "mnuRotateLeft";
      // 
      // cmdRotateObjLeft
      // 
      this.cmdRotateObjLeft.BoundControl = this;
      // 
      // mnuRotateRight
      // 
      this.mnuRotateRight.Command = this.cmdRotateObjRight;
      resources.ApplyResources(this.mnuRotateRight, "mnuRotateRight");
      this.mnuRotateRight.Name = "mnuRotateRight";
      // 
      // cmdRotateObjRight
      // 
      this.cmdRotateObjRight.BoundControl = this;
      // 
      // mnuZoomLast
      // 
      this.mnuZoomLast.Command = this.cmdZoomLast;
      resources.ApplyResources(this.mnuZoomLast, "mnuZoomLast");
      this.mnuZoomLast.Name = "mnuZoomLast";
      // 
      // cmdZoomLast
      // 
      this.cmdZoomLast.BoundControl = this;
      // 
      // mnuZoom100Prozent
      // 
      this.mnuZoom100Prozent.Command = this.cmdZoom100Perc;
      resources.ApplyResources(this.mnuZoom100Prozent, "mnuZoom100Prozent");
      this.mnuZoom100Prozent.Name = "mnuZoom100Prozent";
      // 
      // cmdZoom100Perc
      // 
      this.cmdZoom100Perc.BoundControl = this;
      // 
      // mnuGesamtansicht
      // 
      this.mnuGesamtansicht.Command = this.cmdZoomAll;
      resources.ApplyResources(this.mnuGesamtansicht, "mnuGesamtansicht");
      this.mnuGesamtansicht.Name = "mnuGesamtansicht";
      // 
      // cmdZoomAll
      // 
      this.cmdZoomAll.BoundControl = this;
      // 
      // toolStripSeparator14
      // 
      this.toolStripSeparator14.Name = "toolStripSeparator14";
      resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
      // 
      // mnuSelectZoomcontainer
      // 
      this.mnuSelectZoomcontainer.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.dummyToolStripMenuItem});
      this.mnuSelectZoomcontainer.Name = "mnuSelectZoomcontainer";
      resources.ApplyResources(this.mnuSelectZoomcontainer, "mnuSelectZoomcontainer");
      // 
      // dummyToolStripMenuItem
      // 
      this.dummyToolStripMenuItem.Name = "dummyToolStripMenuItem";
      resources.ApplyResources(this.dummyToolStripMenuItem, "dummyToolStripMenuItem");
      // 
      // mnuSetZoomtargetToSelected
      // 
      this.mnuSetZoomtargetToSelected.CheckOnClick = true;
      this.mnuSetZoomtargetToSelected.Command = this.cmdSwitchZoomTarget;
      resources.ApplyResources(this.mnuSetZoomtargetToSelected, "mnuSetZoomtargetToSelected");
      this.mnuSetZoomtargetToSelected.Name = "mnuSetZoomtargetToSelected";
      // 
      // cmdSwitchZoomTarget
      // 
      this.cmdSwitchZoomTarget.BoundControl = this;
      // 
      // mnuScaleCalculationMode
      // 
      this.mnuScaleCalculationMode.CheckOnClick = true;
      this.mnuScaleCalculationMode.Command = this.cmdSwitchScaleCalcMode;
      resources.ApplyResources(this.mnuScaleCalculationMode, "mnuScaleCalculationMode");
      this.mnuScaleCalculationMode.Name = "mnuScaleCalculationMode";
      // 
      // cmdSwitchScaleCalcMode
      // 
      this.cmdSwitchScaleCalcMode.BoundControl = this;
      // 
      // mnuGesamtansichtZoomcontainer
      // 
      this.mnuGesamtansichtZoomcontainer.Command = this.cmdResetViewport;
      resources.ApplyResources(this.mnuGesamtansichtZoomcontainer, "mnuGesamtansichtZoomcontainer");
      this.mnuGesamtansichtZoomcontainer.Name = "mnuGesamtansichtZoomcontainer";
      // 
      // cmdResetViewport
      // 
      this.cmdResetViewport.BoundControl = this;
      // 
      // toolStripSeparatorView
      // 
      this.toolStripSeparatorView.Name = "toolStripSeparatorView";
      resources.ApplyResources(this.toolStripSeparatorView, "toolStripSeparatorView");
      // 
      // mnuViewRepaint
      // 
      this.mnuViewRepaint.Command = this.cmdRefreshView;
      resources.ApplyResources(this.mnuViewRepaint, "mnuViewRepaint");
      this.mnuViewRepaint.Name = "mnuViewRepaint";
      // 
      // cmdRefreshView
      // 
      this.cmdRefreshView.BoundControl = this;
      // 
      // mnuInsert
      // 
      this.mnuInsert.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
      this.mnuInsert.Name = "mnuInsert";
      resources.ApplyResources(this.mnuInsert, "mnuInsert");
      // 
      // cmdStartCalcRouteModeMode
      // 
      this.cmdStartCalcRouteModeMode.BoundControl = this;
      // 
      // toolStripSeparator9
      // 
      this.toolStripSeparator9.Name = "toolStripSeparator9";
      resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
      // 
      // toolMapView
      // 
      this.toolMapView.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.toolMapView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.toolPickMode,
          this.toolSelMode,
          this.toolStripComboBoxSelectionTarget,
          this.toolLock,
          this.toolStripSeparator8,
          this.toolHandMode,
          this.toolZoomMode,
          this.toolStripSeparator20,
          this.toolZoomMarked,
          this.toolEinzuEins,
          this.toolLetzterAusschnitt,
          this.toolGesamtansicht,
          this.toolStripSeparator13,
          this.toolZoomContainer,
          this.toolScaleCalculationMode});
      resources.ApplyResources(this.toolMapView, "toolMapView");
      this.toolMapView.Name = "toolMapView";
      // 
      // toolPickMode
      // 
      this.toolPickMode.Checked = true;
      this.toolPickMode.CheckOnClick = true;
      this.toolPickMode.CheckState = System.Windows.Forms.CheckState.Checked;
      this.toolPickMode.Command = this.cmdSetDefMode;
      this.toolPickMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolPickMode, "toolPickMode");
      this.toolPickMode.Name = "toolPickMode";
      this.toolPickMode.Padding = new System.Windows.Forms.Padding(1);
      this.toolPickMode.Tag = this.cmdSetDefMode;
      // 
      // toolSelMode
      // 
      this.toolSelMode.Checked = false;
      this.toolSelMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolSelMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.mnuToolDropDownPickMulti2,
          this.mnuToolDropDownSelectRadius,
          this.mnuToolDropDownSelectRectangle,
          this.mnuToolDropDownSelectPoly});
      this.toolSelMode.Name = "toolSelMode";
      this.toolSelMode.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.toolSelMode, "toolSelMode");
      // 
      // mnuToolDropDownPickMulti2
      // 
      this.mnuToolDropDownPickMulti2.Command = this.cmdSelPickMultiMode;
      resources.ApplyResources(this.mnuToolDropDownPickMulti2, "mnuToolDropDownPickMulti2");
      this.mnuToolDropDownPickMulti2.Name = "mnuToolDropDownPickMulti2";
      // 
      // mnuToolDropDownSelectRadius
      // 
      this.mnuToolDropDownSelectRadius.Command = this.cmdSelCircleMode;
      resources.ApplyResources(this.mnuToolDropDownSelectRadius, "mnuToolDropDownSelectRadius");
      this.mnuToolDropDownSelectRadius.Name = "mnuToolDropDownSelectRadius";
      // 
      // mnuToolDropDownSelectRectangle
      // 
      this.mnuToolDropDownSelectRectangle.Command = this.cmdSelRectMode;
      resources.ApplyResources(this.mnuToolDropDownSelectRectangle, "mnuToolDropDownSelectRectangle");
      this.mnuToolDropDownSelectRectangle.Name = "mnuToolDropDownSelectRectangle";
      // 
      // mnuToolDropDownSelectPoly
      // 
      this.mnuToolDropDownSelectPoly.Command = this.cmdSelPolyMode;
      resources.ApplyResources(this.mnuToolDropDownSelectPoly, "mnuToolDropDownSelectPoly");
      this.mnuToolDropDownSelectPoly.Name = "mnuToolDropDownSelectPoly";
      // 
      // toolStripComboBoxSelectionTarget
      // 
      resources.ApplyResources(this.toolStripComboBoxSelectionTarget, "toolStripComboBoxSelectionTarget");
      this.toolStripComboBoxSelectionTarget.Margin = new System.Windows.Forms.Padding(1);
      this.toolStripComboBoxSelectionTarget.MergeIndex = 0;
      this.toolStripComboBoxSelectionTarget.Name = "toolStripComboBoxSelectionTarget";
      this.toolStripComboBoxSelectionTarget.Padding = new System.Windows.Forms.Padding(1);
      // 
      // toolLock
      // 
      this.toolLock.Command = this.cmdLockSelectionTgt;
      this.toolLock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolLock, "toolLock");
      this.toolLock.Name = "toolLock";
      this.toolLock.Padding = new System.Windows.Forms.Padding(1);
      this.toolLock.Tag = this.cmdLockSelectionTgt;
      // 
      // toolStripSeparator8
      // 
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      this.toolStripSeparator8.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
      // 
      // toolHandMode
      // 
      this.toolHandMode.Command = this.cmdStartPanMode;
      this.toolHandMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolHandMode, "toolHandMode");
      this.toolHandMode.Name = "toolHandMode";
      this.toolHandMode.Padding = new System.Windows.Forms.Padding(1);
      this.toolHandMode.Tag = this.cmdStartPanMode;
      // 
      // toolZoomMode
      // 
      this.toolZoomMode.Command = this.cmdStartZoomMode;
      this.toolZoomMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoomMode, "toolZoomMode");
      this.toolZoomMode.Name = "toolZoomMode";
      this.toolZoomMode.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoomMode.Tag = this.cmdStartZoomMode;
      // 
      // toolStripSeparator20
      // 
      this.toolStripSeparator20.Name = "toolStripSeparator20";
      this.toolStripSeparator20.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.toolStripSeparator20, "toolStripSeparator20");
      // 
      // toolZoomMarked
      // 
      this.toolZoomMarked.Command = this.cmdZoomSelection;
      this.toolZoomMarked.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoomMarked, "toolZoomMarked");
      this.toolZoomMarked.Name = "toolZoomMarked";
      this.toolZoomMarked.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoomMarked.Tag = this.cmdZoomSelection;
      // 
      // toolEinzuEins
      // 
      this.toolEinzuEins.Command = this.cmdZoom100Perc;
      this.toolEinzuEins.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolEinzuEins, "toolEinzuEins");
      this.toolEinzuEins.Name = "toolEinzuEins";
      this.toolEinzuEins.Padding = new System.Windows.Forms.Padding(1);
      this.toolEinzuEins.Tag = this.cmdZoom100Perc;
      // 
      // toolLetzterAusschnitt
      // 
      this.toolLetzterAusschnitt.Command = this.cmdZoomLast;
      this.toolLetzterAusschnitt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolLetzterAusschnitt, "toolLetzterAusschnitt");
      this.toolLetzterAusschnitt.Name = "toolLetzterAusschnitt";
      this.toolLetzterAusschnitt.Padding = new System.Windows.Forms.Padding(1);
      this.toolLetzterAusschnitt.Tag = this.cmdZoomLast;
      // 
      // toolGesamtansicht
      // 
      this.toolGesamtansicht.Command = this.cmdZoomAll;
      this.toolGesamtansicht.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolGesamtansicht, "toolGesamtansicht");
      this.toolGesamtansicht.Name = "toolGesamtansicht";
      this.toolGesamtansicht.Padding = new System.Windows.Forms.Padding(1);
      this.toolGesamtansicht.Tag = this.cmdZoomAll;
      // 
      // toolStripSeparator13
      // 
      this.toolStripSeparator13.Name = "toolStripSeparator13";
      this.toolStripSeparator13.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
      // 
      // toolZoomContainer
      // 
      this.toolZoomContainer.Command = this.cmdSwitchZoomTarget;
      this.toolZoomContainer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoomContainer, "toolZoomContainer");
      this.toolZoomContainer.Name = "toolZoomContainer";
      this.toolZoomContainer.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoomContainer.Tag = this.cmdSwitchZoomTarget;
      // 
      // toolScaleCalculationMode
      // 
      this.toolScaleCalculationMode.CheckOnClick = true;
      this.toolScaleCalculationMode.Command = this.cmdSwitchScaleCalcMode;
      this.toolScaleCalculationMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolScaleCalculationMode, "toolScaleCalculationMode");
      this.toolScaleCalculationMode.Name = "toolScaleCalculationMode";
      this.toolScaleCalculationMode.Padding = new System.Windows.Forms.Padding(1);
      this.toolScaleCalculationMode.Tag = this.cmdSwitchScaleCalcMode;
      // 
      // fensterToolStripMenuItem
      // 
      this.fensterToolStripMenuItem.Command = null;
      this.fensterToolStripMenuItem.Name = "fensterToolStripMenuItem";
      resources.ApplyResources(this.fensterToolStripMenuItem, "fensterToolStripMenuItem");
      // 
      // toolFile
      // 
      this.toolFile.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.toolFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.toolPrint,
          this.toolPrintPreview,
          this.toolEditCopy,
          this.toolEditPaste});
      resources.ApplyResources(this.toolFile, "toolFile");
      this.toolFile.Name = "toolFile";
      // 
      // toolPrint
      // 
      this.toolPrint.Command = this.cmdPrint;
      this.toolPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolPrint, "toolPrint");
      this.toolPrint.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.toolPrint.Name = "toolPrint";
      this.toolPrint.Padding = new System.Windows.Forms.Padding(1);
      this.toolPrint.Tag = this.cmdPrint;
      // 
      // toolPrintPreview
      // 
      this.toolPrintPreview.Command = this.cmdShowPrintPreview;
      this.toolPrintPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolPrintPreview, "toolPrintPreview");
      this.toolPrintPreview.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.toolPrintPreview.Name = "toolPrintPreview";
      this.toolPrintPreview.Padding = new System.Windows.Forms.Padding(1);
      this.toolPrintPreview.Tag = this.cmdShowPrintPreview;
      // 
      // toolEditCopy
      // 
      this.toolEditCopy.Command = this.cmdCopy;
      this.toolEditCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolEditCopy, "toolEditCopy");
      this.toolEditCopy.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.toolEditCopy.Name = "toolEditCopy";
      this.toolEditCopy.Padding = new System.Windows.Forms.Padding(1);
      this.toolEditCopy.Tag = this.cmdCopy;
      // 
      // toolEditPaste
      // 
      this.toolEditPaste.Command = this.cmdPaste;
      this.toolEditPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolEditPaste, "toolEditPaste");
      this.toolEditPaste.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.toolEditPaste.Name = "toolEditPaste";
      this.toolEditPaste.Padding = new System.Windows.Forms.Padding(1);
      this.toolEditPaste.Tag = this.cmdPaste;
      // 
      // statusStrip1
      // 
      this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
      this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.toolStripZoomSlider1,
          this.toolStripStatusLabelMassstab,
          this.toolStripButtonZoomAll});
      resources.ApplyResources(this.statusStrip1, "statusStrip1");
      this.statusStrip1.Name = "statusStrip1";
      // 
      // toolStripZoomSlider1
      // 
      resources.ApplyResources(this.toolStripZoomSlider1, "toolStripZoomSlider1");
      this.toolStripZoomSlider1.AutoToolTip = true;
      this.toolStripZoomSlider1.BackColor = System.Drawing.Color.Transparent;
      this.toolStripZoomSlider1.MergeIndex = 20;
      this.toolStripZoomSlider1.Minimum = 0;
      this.toolStripZoomSlider1.Name = "toolStripZoomSlider1";
      this.toolStripZoomSlider1.Value = 0;
      this.toolStripZoomSlider1.ValueChanged += new System.EventHandler(this.toolStripZoomSlider1_ValueChanged);
      this.toolStripZoomSlider1.LargeZoom += new BriveVik.Common.Controls.Boxes.LargeZoomEventHandler(this.toolStripZoomSlider1_LargeZoom);
      // 
      // toolStripStatusLabelMassstab
      // 
      resources.ApplyResources(this.toolStripStatusLabelMassstab, "toolStripStatusLabelMassstab");
      this.toolStripStatusLabelMassstab.AutoToolTip = true;
      this.toolStripStatusLabelMassstab.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
                  | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                  | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
      this.toolStripStatusLabelMassstab.BorderStyle = Border3DStyle.SunkenInner;
      this.toolStripStatusLabelMassstab.MergeIndex = 22;
      this.toolStripStatusLabelMassstab.Name = "toolStripStatusLabelMassstab";
      // 
      // toolStripButtonZoomAll
      // 
      this.toolStripButtonZoomAll.Command = this.cmdZoomAll;
      this.toolStripButtonZoomAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonZoomAll, "toolStripButtonZoomAll");
      this.toolStripButtonZoomAll.MergeIndex = 21;
      this.toolStripButtonZoomAll.Name = "toolStripButtonZoomAll";
      this.toolStripButtonZoomAll.Tag = this.cmdZoomAll;
      // 
      // localizedTextMarkierenNachListe
      // 
      resources.ApplyResources(this.localizedTextMarkierenNachListe, "localizedTextMarkierenNachListe");
      // 
      // localizedTextKartenausdruck
      // 
      resources.ApplyResources(this.localizedTextKartenausdruck, "localizedTextKartenausdruck");
      // 
      // mapObjectContainer1
      // 
      this.mapObjectContainer1.AllowDrop = true;
      this.mapObjectContainer1.AllowMultiHighlight = false;
      this.mapObjectContainer1.BackColor = System.Drawing.SystemColors.AppWorkspace;
      resources.ApplyResources(this.mapObjectContainer1, "mapObjectContainer1");
      this.mapObjectContainer1.EnablePaint = false;
      this.mapObjectContainer1.Name = "mapObjectContainer1";
      this.mapObjectContainer1.PerformanceMonitor = null;
      this.mapObjectContainer1.ShowWorkspace = true;
      this.mapObjectContainer1.MyKeyDown += new BriveVik.WindowlessComponents.KeyEventHandlerF(this.mapObjectContainer1_MyKeyDown);
      // 
      // panelHScrollbarContainer
      // 
      this.panelHScrollbarContainer.Controls.Add(this.hScrollBar1);
      resources.ApplyResources(this.panelHScrollbarContainer, "panelHScrollbarContainer");
      this.panelHScrollbarContainer.Name = "panelHScrollbarContainer";
      // 
      // contextMenuStripMaßstabOps
      // 
      this.contextMenuStripMaßstabOps.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.toolMaßstabContextMenuZoom100Prozent,
          this.toolMaßstabContextMenuTextBoxEditCurrent,
          this.toolMaßstabContextMenuMaßstabSetzen,
          this.toolMaßstabContextMenuZoomMarkierung});
      this.contextMenuStripMaßstabOps.Name = "contextMenuStripMaßstabOps";
      resources.ApplyResources(this.contextMenuStripMaßstabOps, "contextMenuStripMaßstabOps");
      // 
      // toolMaßstabContextMenuZoom100Prozent
      // 
      this.toolMaßstabContextMenuZoom100Prozent.Command = this.cmdZoom100Perc;
      resources.ApplyResources(this.toolMaßstabContextMenuZoom100Prozent, "toolMaßstabContextMenuZoom100Prozent");
      this.toolMaßstabContextMenuZoom100Prozent.Name = "toolMaßstabContextMenuZoom100Prozent";
      // 
      // toolMaßstabContextMenuTextBoxEditCurrent
      // 
      resources.ApplyResources(this.toolMaßstabContextMenuTextBoxEditCurrent, "toolMaßstabContextMenuTextBoxEditCurrent");
      this.toolMaßstabContextMenuTextBoxEditCurrent.Name = "toolMaßstabContextMenuTextBoxEditCurrent";
      this.toolMaßstabContextMenuTextBoxEditCurrent.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolMaßstabContextMenuTextBoxEditCurrent_KeyDown);
      // 
      // toolMaßstabContextMenuMaßstabSetzen
      // 
      this.toolMaßstabContextMenuMaßstabSetzen.Command = this.cmdMaszstabSetzen;
      resources.ApplyResources(this.toolMaßstabContextMenuMaßstabSetzen, "toolMaßstabContextMenuMaßstabSetzen");
      this.toolMaßstabContextMenuMaßstabSetzen.Name = "toolMaßstabContextMenuMaßstabSetzen";
      // 
      // toolMaßstabContextMenuZoomMarkierung
      // 
      this.toolMaßstabContextMenuZoomMarkierung.Command = this.cmdZoomSelection;
      resources.ApplyResources(this.toolMaßstabContextMenuZoomMarkierung, "toolMaßstabContextMenuZoomMarkierung");
      this.toolMaßstabContextMenuZoomMarkierung.Name = "toolMaßstabContextMenuZoomMarkierung";
      // 
      // mnuProRouteBerechnen
      // 
      this.mnuProRouteBerechnen.Name = "mnuProRouteBerechnen";
      this.mnuProRouteBerechnen.Command = this.cmdStartCalcRouteModeMode;
      resources.ApplyResources(this.mnuProRouteBerechnen, "mnuProRouteBerechnen");
      // 
      // MapView
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.menuStrip1);
      this.Controls.Add(this.toolFile);
      this.Controls.Add(this.toolMapView);
      this.Controls.Add(this.mapObjectContainer1);
      this.Controls.Add(this.vScrollBar1);
      this.Controls.Add(this.panelHScrollbarContainer);
      this.Controls.Add(this.statusStrip1);

      this.Name = "MapView";
      this.Enter += new System.EventHandler(this.MapView_Enter);
      this.Leave += new System.EventHandler(this.MapView_Leave);

      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.toolMapView.ResumeLayout(false);
      this.toolMapView.PerformLayout();
      this.toolFile.ResumeLayout(false);
      this.toolFile.PerformLayout();
      this.statusStrip1.ResumeLayout(false);
      this.statusStrip1.PerformLayout();

      ((System.ComponentModel.ISupportInitialize)(this.mapObjectContainer1)).EndInit();

      this.panelHScrollbarContainer.ResumeLayout(false);

      this.contextMenuStripMaßstabOps.ResumeLayout(false);
      this.contextMenuStripMaßstabOps.PerformLayout();

      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion



    /// <summary>
    /// Both focus changes queue a toolbar update, so command states follow whether this view is
    /// active.
    /// </summary>
    private void MapView_Enter(Object sender, EventArgs e)
    {
      this.UpdateToolBar();
    }

    private void MapView_Leave(Object sender, EventArgs e)
    {
      this.UpdateToolBar();
    }


    /// <summary>
    /// Sends one telemetry entry under MapView with the given action name.
    /// </summary>
    private void TelemetryLog(string action)
    {
      BriveVik.Services.Telemetry.LogAction("MapView", new Dictionary<string, string> { { "Action", action } });
    }

    private void MapContainer_PropertyChanging(object sender, PropertyChangingEventArgs e)
    {
    }

    /// <summary>
    /// Only three property names get a reaction: zoom target, selection target and the lock flag.
    /// </summary>
    private void MapContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ZoomTarget")
      {
        this.OnAfterZoomTargetChanged();
      }
      if (e.PropertyName == "SelectionTarget")
      {
        this.OnAfterSelectionTargetChanged();
      }

      if (e.PropertyName == "LockSelectionTarget")
      {
        this.UpdateToolBar();
      }
    }

    /// <summary>
    /// A null target only clears the combo selection. Otherwise the guard flag stops the combo
    /// handler from writing back: the root shows as index -1, and any other target is added to the
    /// items if missing and selected. Errors are traced, and the guard is reset after the catch.
    /// </summary>
    private void OnAfterSelectionTargetChanged()
    {
      try
      {
        WindowlessContainer st = this.mapObjectContainer1.SelectionTarget;
        if (st == null)
        {
          if (this.ComboBoxMarkierungsebene != null)
          {
            this.ComboBoxMarkierungsebene.SelectedItem = null;
          }
          return;
        }

        m_PreventSelectionTargetComboboxIndexChange = true;

        if (st == this.mapObjectContainer1.Root && this.ComboBoxMarkierungsebene != null)
        {
          this.ComboBoxMarkierungsebene.SelectedIndex = -1;
        }
        else
        {
          if (this.ComboBoxMarkierungsebene != null)
          {
            if (!ComboBoxMarkierungsebene.Items.Contains(st))
            {
              this.ComboBoxMarkierungsebene.Items.Add(st);
            }
            this.ComboBoxMarkierungsebene.SelectedItem = st;
          }
        }

        this.CheckMenuEnableState();
        this.UpdateScaleInfos();
      }
      catch (Exception ex)
      {
        BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
      }
      m_PreventSelectionTargetComboboxIndexChange = false;
    }

    /// <summary>
    /// A null selection resyncs the combo from the canvas, and the current target is ignored. A
    /// container from another canvas throws. The lock is turned off just for this assignment so an
    /// explicit choice applies even when the target is locked, then it is restored.
    /// </summary>
    private void toolStripComboBoxSelectionTarget_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (m_PreventSelectionTargetComboboxIndexChange) return;
      m_PreventSelectionTargetComboboxIndexChange = true;

      TypeDescriptionToolStripComboBox cb = sender as TypeDescriptionToolStripComboBox;
      if (cb == null) return;
      WindowlessContainer wc = cb.SelectedItem as WindowlessContainer;
      if (wc == null || wc == this.mapObjectContainer1.SelectionTarget)
      {
        if (wc == null) this.OnAfterSelectionTargetChanged();
        m_PreventSelectionTargetComboboxIndexChange = false;
        return;
      }
      if (wc.Control != this.mapObjectContainer1)
      {
        throw new InvalidOperationException("731857469: Setting SelectionTarget from wrong MapView");
      }
      var lockSelectionTarget = this.mapObjectContainer1.LockSelectionTarget;
      this.mapObjectContainer1.LockSelectionTarget = false;

      this.mapObjectContainer1.SelectionTarget = wc;
      this.mapObjectContainer1.LockSelectionTarget = lockSelectionTarget;
      m_PreventSelectionTargetComboboxIndexChange = false;

    }

    /// <summary>
    /// Selection changes refresh command states and pick a new scale object for the status label.
    /// </summary>
    private void MapContainer_SelectionStateChanged(object sender, EventArgs e)
    {
      this.UpdateToolBar();
      this.UpdateScaleInfos();
    }

    /// <summary>
    /// Does nothing while the target is locked; a single selected geographic or virtual child
    /// providing layer becomes the selection target, so a following selection mode works inside it.
    /// </summary>
    private void ModifySelectionTarget()
    {
      if (this.MapContainer == null || this.MapContainer.LockSelectionTarget) return;
      var s = this.MapContainer.UniqueSelectedObject;
      if (s is BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer || s is BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer)
      {
        this.MapContainer.SelectionTarget = (BriveVik.WindowlessComponents.WindowlessContainer)s;
      }
    }

    /// <summary>
    /// The menu item's Tag holds the container that becomes the zoom target; items without one are
    /// ignored.
    /// </summary>
    private void MenuZoomtargetChanged(object sender, EventArgs e)
    {
      var mitem = sender as ToolStripMenuItem;
      if (mitem == null) return;
      var wc = mitem.Tag as WindowlessZoomableContainer;
      if (wc != null)
      {
        this.mapObjectContainer1.ZoomTarget = wc;
      }
    }

    /// <summary>
    /// The zoom container button shows checked whenever zooming works on a container other than the
    /// root.
    /// </summary>
    private void OnAfterZoomTargetChanged()
    {
      this.toolZoomContainer.Checked = this.MapContainer.ZoomTarget != this.MapContainer.Root;
    }
    /// <summary>
    /// Prefers a unique selected IMapScaleObject and otherwise looks for a GeographicArea above the
    /// selection target; both can give null, which switches the label to percent.
    /// </summary>
    private void UpdateScaleInfos()
    {
      this.LastSelectedMapScaleObject = this.MapContainer.UniqueSelectedObject as IMapScaleObject;
      if (this.LastSelectedMapScaleObject == null && this.MapContainer.SelectionTarget != null)
      {
        this.LastSelectedMapScaleObject = this.MapContainer.SelectionTarget.FindTypedParent<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>();
      }
    }

    /// <summary>
    /// Every paint of the canvas updates the slider and scale label, so both follow any zoom
    /// whatever caused it.
    /// </summary>
    private void MapContainer_CustomPaint(object sender, PaintEventArgsF e)
    {

      this.UpdateCurrentScale();
    }

    /// <summary>
    /// With a scale object, a scale of 0.0001 inverts to 10000 before Glaetten(3) is applied, and
    /// N0 formats it with the current culture's group separator. Without one, the paper zoom
    /// percent is rounded with Math.Round's default to-even rule, so 122.5 shows as 122%.
    /// </summary>
    private void UpdateCurrentScale()
    {
      this.UpdateZoomSlider();

      string mapScaleText = null;
      if (this.LastSelectedMapScaleObject != null)
      {
        var msoc = this.LastSelectedMapScaleObject as WindowlessComponent;

        var mso = msoc.GetZoomautomaticController();

        double scale = BriveVik.WindowlessComponents.Special.Special.Zoomautomatik.OutputMeasurementMapScaleExtensions.GetScaleForVisibilityIntervalCheck(this.LastSelectedMapScaleObject);

        int invertedScaleCalculatedOnPixels = (int)(1.0 / scale).Glaetten(3);
        mapScaleText = string.Format("1:{0:N0}", invertedScaleCalculatedOnPixels);
      }
      else
      {
        float fps = this.MapContainer.Zeichenflaeche.GetCurrentZoomPercent();
        mapScaleText = Math.Round((double)fps).ToString() + "%";
      }

      this.toolStripStatusLabelMassstab.Text = mapScaleText;
    }
    /// <summary>
    /// This property is used for debugging. Setting the value to true
    /// suspends/resumes recalculations of ZoomSlider.
    /// </summary>
    public static bool ZoomSliderSuspended
    {
      get;
      set;
    }

    /// <summary>
    /// Viewport height over default viewport height gives the percent, for example 50 over 200
    /// gives 25; the root uses the paper's own zoom percent instead. The counter makes the slider's
    /// ValueChanged ignore this programmatic change.
    /// </summary>
    private void UpdateZoomSlider()
    {
      /*Setzt den Slider an der aktuellen Position*/
      if (ZoomSliderSuspended) return;
      // The root case overwrites this value right after.
      float fScreenZoom = 100f * this.MapContainer.ZoomTarget.Viewport.Height / this.MapContainer.ZoomTarget.DefaultViewport.Height;

      if (this.MapContainer.ZoomTarget == this.MapContainer.Root)
      {
        fScreenZoom = this.MapContainer.Zeichenflaeche.GetCurrentZoomPercent();
      }

      ++m_nZoomSliderChanging;
      try
      {
        var scaler = new Common.Controls.Boxes.LogarithmicScaler(this.toolStripZoomSlider1.ZoomSlider);
        if (this.MapContainer.ZoomTarget == this.MapContainer.Root)
        {
          // On the root the slider's low end is pinned to the percent at which the default
          // viewport is shown.
          float mzoom = this.MapContainer.Zeichenflaeche.GetZoomPercent(this.MapContainer.ZoomTarget.DefaultViewport);
          scaler.ForceMinimalPercent(mzoom);

        }
        scaler.Percent = fScreenZoom;
        scaler.TickMarkPercent = 100f;
      }
      finally
      {
        --m_nZoomSliderChanging;
      }
    }

    /// <summary>
    /// Ignores changes made by UpdateZoomSlider. On the root the slider percent goes straight to
    /// the paper; otherwise the factor is divided by the current ratio, so a ratio of 0.5 with the
    /// slider at 100 calls Zoom(2).
    /// </summary>
    private void toolStripZoomSlider1_ValueChanged(object sender, EventArgs e)
    {
      if (m_nZoomSliderChanging > 0) return;
      ++m_nZoomSliderChanging;
      try
      {
        var scaler = new Common.Controls.Boxes.LogarithmicScaler(this.toolStripZoomSlider1.ZoomSlider);
        if (this.MapContainer.ZoomTarget == this.MapContainer.Root)
        {
          float mzoom = this.MapContainer.Zeichenflaeche.GetZoomPercent(this.MapContainer.ZoomTarget.DefaultViewport);
          scaler.ForceMinimalPercent(mzoom);
        }
        float fTarZoom = scaler.Percent;

        if (this.MapContainer.ZoomTarget == this.MapContainer.Root)
        {
          this.MapContainer.Zeichenflaeche.ZoomPercent(fTarZoom);
        }
        else
        {
          float fScreenZoom = this.MapContainer.ZoomTarget.Viewport.Height / this.MapContainer.ZoomTarget.DefaultViewport.Height;
          float fNewZoomFaktor = fTarZoom / 100f;

          float fNewAbsolutZoom = fNewZoomFaktor / fScreenZoom;
          this.MapContainer.ZoomTarget.Zoom(fNewAbsolutZoom);
        }
      }
      finally
      {
        --m_nZoomSliderChanging;
      }
    }

    /// <summary>
    /// Trifft ein, wenn der Anwender die Größe des Sliders um einen "großen" Betrag ändert.
    /// </summary>
    private void toolStripZoomSlider1_LargeZoom(object sender, Common.Controls.Boxes.LargeZoomEventArgs e)
    {
      // A large step smaller queues cmdZoomIn, and a large step bigger queues cmdZoomOut, both
      // through the Deferrer; Cancel is set for every action, including others.
      if (e.Action == BriveVik.Common.Controls.Boxes.LargeZoomActions.OnLargeSmaller)
      {
        Common.Deferrer.EnqueueDeferredAction(async () =>
        {
          await this.cmdZoomIn.ExecuteAsync();
        }, Deferrer.Priority.Normal);
      }
      else if (e.Action == BriveVik.Common.Controls.Boxes.LargeZoomActions.OnLargeBigger)
      {
        Common.Deferrer.EnqueueDeferredAction(async () =>
        {
          await this.cmdZoomOut.ExecuteAsync();
        }, Deferrer.Priority.Normal);
      }
      e.Cancel = true;
    }

    /// <summary>
    /// Installs a null mode directly, without focusing the canvas, raising NextMouseModeRequested
    /// or logging telemetry.
    /// </summary>
    public void SetDefaultMode()
    {
      SetNewMode(null);
    }

    /// <summary>
    /// The canvas gets focus before handlers run, and the mode a handler puts into NextMode is
    /// installed; with no handler or no mode, null is installed.
    /// </summary>
    public void SetDefaultMode(MapView.NextMouseModeRequestedEventArgs.Reasons reason)
    {
      this.MapContainer.Focus();
      MapView.NextMouseModeRequestedEventArgs e = new NextMouseModeRequestedEventArgs(reason);

      if (this.NextMouseModeRequested != null)
      {
        this.NextMouseModeRequested(this, e);
      }
      //This is the case that the sending handler has performed the setting of the new mouse mode
      //so e.NextMode has to be preferred
      this.SetNewMode(e.NextMode);
      this.TelemetryLog("SetDefaultMode");
    }

    /// <summary>
    /// The Finished subscription is removed from the old mode, but none is added to the new one, so
    /// a mode set here goes back to the default only through the rules in
    /// mouseModeManager1_CurrentModeFinished.
    /// </summary>
    public void SetNewMode(BriveVik.WindowlessComponents.Special.Mouse.IMouseMode mm)
    {
      if (this.mouseModeManager1.EditMode != null)
      {
        this.mouseModeManager1.EditMode.Finished -= this.temp_Mode_Finished;
      }
      mouseModeManager1.EditMode = mm;

      this.UpdateToolBar();

      if (mouseModeManager1.EditMode is BriveVik.WindowlessComponents.Special.Mouse.ActivatedMouseMode amm)
      {
        amm.ShowModeHint();
      }
    }

    /// <summary>
    /// Zoom and pan modes go back to the default unless MapViewDefaults makes them persistent;
    /// modes that support finishing go back only when RestoreDefaultModeOnFinish is set, and any
    /// other mode stays installed.
    /// </summary>
    private void mouseModeManager1_CurrentModeFinished(object sender, System.EventArgs e)
    {
      if (mouseModeManager1.EditMode is BriveVik.WindowlessComponents.Special.Mouse.ZoomMode && !MapViewDefaults.Current.PersistentZoomMode)
      {
        temp_Mode_Finished(sender, e);
      }
      else if (mouseModeManager1.EditMode is BriveVik.WindowlessComponents.Special.Mouse.PanMode && !MapViewDefaults.Current.PersistentPanMode)
      {
        temp_Mode_Finished(sender, e);
      }
      else if (mouseModeManager1.EditMode is BriveVik.WindowlessComponents.Special.Mouse.IMouseModeSupportsFinish socb && socb.RestoreDefaultModeOnFinish)
      {
        temp_Mode_Finished(sender, e);
      }
    }



    /// <summary>
    /// Any change of the primary mode also refreshes the command and toolbar state.
    /// </summary>
    private void mouseModeManager1_CurrentModeChanged(object sender, BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager.CurrentModeChangedEventArgs e)
    {
      this.UpdateToolBar();
    }

    /// <summary>
    /// Lets a host feed key presses into the same shortcut handling the canvas uses.
    /// </summary>
    public void PerformKeyDown(object sender, KeyEventArgs e)
    {
      KeyEventArgsF ef = new KeyEventArgsF(e);
      this.mapObjectContainer1_MyKeyDown(sender, ef);
    }
    private void mapObjectContainer1_MyKeyDown(object sender, KeyEventArgsF e)
    {
      // A Handled flag set on the wrapper is copied into the inner args before shortcut dispatch,
      // so the registry can see it.
      if (e.Handled)
      {
        e.KeyEventArgs.Handled = e.Handled;
      }
      m_RegisteredShortcuts.PerformKeyDown(sender, e.KeyEventArgs);
    }

    private void m_RegisteredShortcuts_AfterPerformRegisteredShortcut(object sender, EventArgs e)
    {
      if (mouseModeManager1.EditMode != null)
      {
        this.Cursor = mouseModeManager1.EditMode.Cursor;
      }
    }

    /// <summary>
    /// Escape is handled on key up and ends the current mode as if it had finished by itself.
    /// </summary>
    private void MapContainer_KeyUp(object sender, KeyEventArgsF e)
    {
      if (e.KeyEventArgs.KeyCode == Keys.Escape)
      {
        e.Handled = true;
        this.OnEscapePressed(sender, e);
      }
    }

    private void OnEscapePressed(object sender, KeyEventArgsF e)
    {
      SetDefaultMode(NextMouseModeRequestedEventArgs.Reasons.OldModeSelfFinished);
      UpdateToolBar();
    }

    /// <summary>
    /// First it may move the selection target into a selected layer. The old mode keeps its
    /// Finished subscription only when persistMode is true. A progress reporter from GetService is
    /// given to modes that take one, and may be null. A CircularSelectionMode maps to Radius, so
    /// the radius item becomes the split button's face.
    /// </summary>
    public void StartSelectionMode(BriveVik.WindowlessComponents.Special.Mouse.IMouseMode mode, bool persistMode = false)
    {
      ModifySelectionTarget();

      if (this.mouseModeManager1.EditMode != null && !persistMode)
      {
        this.mouseModeManager1.EditMode.Finished -= this.temp_Mode_Finished;
      }

      mode.Finished += this.temp_Mode_Finished;

      if (mode is Common.Interfaces.IProgressReporterExProperty iProg)
      {
        iProg.ProgressReporterEx = this.GetService(typeof(Common.Interfaces.IProgressReporterEx)) as Common.Interfaces.IProgressReporterEx;
      }

      this.mouseModeManager1.EditMode = mode;
      var toolstripMode = this.GetAssociatedToolstripItem(CurrentMode);
      if (toolstripMode != null)
      {
        SetCurrentSelectionMode(toolstripMode);
      }

      if (mouseModeManager1.EditMode is ActivatedMouseMode amme)
      {
        amme.ShowModeHint();
      }
      this.UpdateToolBar();
    }

    /// <summary>
    /// The split button takes the item's text as tooltip and its image, and the item becomes the
    /// default that a click on the button repeats.
    /// </summary>
    private void SetCurrentSelectionMode(ToolStripItem current)
    {
      this.toolSelMode.DefaultItem = current;
      this.toolSelMode.ToolTipText = current.Text;
      this.toolSelMode.Image = current.Image;
    }

    /// <summary>
    /// Only the four area selection modes have an item; other modes return null, and the split
    /// button face then stays as it is.
    /// </summary>
    private ToolStripItem GetAssociatedToolstripItem(CurrentModeEnum mouseMode)
    {
      switch (mouseMode)
      {
        case CurrentModeEnum.Rectangle:
          return this.mnuToolDropDownSelectRectangle;

        case CurrentModeEnum.Polygon:
          return this.mnuToolDropDownSelectPoly;

        case CurrentModeEnum.Radius:
          return this.mnuToolDropDownSelectRadius;

        case CurrentModeEnum.SelectMulti:
          return this.mnuToolDropDownPickMulti2;

        default: return null;
      }
    }

    /// <summary>
    /// A new ZoomMode is created on each call; whether it goes back to the default after use
    /// depends on PersistentZoomMode.
    /// </summary>
    public void SetZoomMode()
    {
      this.mouseModeManager1.EditMode = new BriveVik.WindowlessComponents.Special.Mouse.ZoomMode(this.mouseModeManager1.Control);

      this.UpdateToolBar();
    }

    /// <summary>
    /// A new PanMode is created on each call; PersistentPanMode decides whether it stays after use.
    /// </summary>
    public void SetPanMode()
    {
      this.mouseModeManager1.EditMode = new BriveVik.WindowlessComponents.Special.Mouse.PanMode(this.mouseModeManager1.Control);

      this.UpdateToolBar();
    }
    #region Mausmethoden

    /// <summary>
    /// The point is first brought into the container's outer space and tested against
    /// SensitveLocation, giving false without panning when outside; only then is it transformed by
    /// the inverse composite transform and passed to Pan.
    /// </summary>
    public bool Pan(WindowlessZoomableContainer c, BriveVik.Drawing.Point ptNewOrigin)
    {
      BriveVik.Drawing.PointF pfNewOrigin = (BriveVik.Drawing.PointF)ptNewOrigin;
      BriveVik.Drawing.PointF pfLookup = pfNewOrigin.TransformPoint(c.OuterInverseCompositeTransform);

      if (!c.SensitveLocation.Contains(pfLookup)) return false;
      pfNewOrigin = pfNewOrigin.TransformPoint(c.InverseCompositeTransform);
      c.Pan(pfNewOrigin);

      return true;
    }
    #endregion

    /// <summary>
    /// CenterOn is set to the mouse position only for this zoom and restored in finally, even if
    /// the command throws; telemetry is logged only when the command completes.
    /// </summary>
    private async void WheelZoom_WheelZoomIn(object sender, MouseEventArgs e)
    {
      var pOld = cmdZoomIn.CenterOn;
      try
      {
        cmdZoomIn.CenterOn = (BriveVik.Drawing.PointF)e.Location.FromGDI();
        await this.cmdZoomIn.ExecuteAsync();
      }
      finally
      {
        cmdZoomIn.CenterOn = pOld;
      }
      TelemetryLog("WheelZoomIn");
    }

    /// <summary>
    /// Same temporary CenterOn handling as wheel zoom in, applied to the zoom-out command.
    /// </summary>
    private async void WheelZoom_WheelZoomOut(object sender, MouseEventArgs e)
    {
      var pOld = cmdZoomOut.CenterOn;
      try
      {
        cmdZoomOut.CenterOn = (BriveVik.Drawing.PointF)e.Location.FromGDI();
        await this.cmdZoomOut.ExecuteAsync();
      }
      finally
      {
        cmdZoomOut.CenterOn = pOld;
      }
      TelemetryLog("WheelZoomOut");
    }

    /// <summary>
    /// Zooms the current zoom target to a widened version of the rectangle, then forces a canvas
    /// refresh and a toolbar update.
    /// </summary>
    public void ZoomRectangle(BriveVik.Drawing.RectangleF rect)
    {
      this.getCurrentZoomObject().ZoomWidenedRect(rect);
      this.MapContainer.Refresh(true);
      this.UpdateToolBar();
    }

    /// <summary>
    /// The command state is refreshed first; when the command is disabled or hidden, the task
    /// completes without starting the mode.
    /// </summary>
    public async Task SetMeasureDistanceAsync()
    {
      this.cmdStartMeasureDistanceMode.Update(this);
      if (this.cmdStartMeasureDistanceMode.Enabled && this.cmdStartMeasureDistanceMode.Visible)
      {
        await this.cmdStartMeasureDistanceMode.ExecuteAsync(this);
      }
    }



    /// <summary>
    /// Selection inversion and clearing run the same command instances as the Mark menu.
    /// </summary>
    public void SelectionInvert()
    {
      this.cmdMarkInvert.ExecuteAsync().AssertCompleted();
    }

    public void SelectionClear()
    {
      this.cmdMarkAufheben.ExecuteAsync().AssertCompleted();
    }

    /// <summary>
    /// The submenu is rebuilt on each opening; with no providers it shows one text item, and only
    /// providers that are LTComponents get items, with their caption, the provider in Tag, and an
    /// icon when they supply one.
    /// </summary>
    private void mnuMarkInsideOf_DropDownOpening(object sender, EventArgs e)
    {
      var maskProviders = mapObjectContainer1.FindByType<BriveVik.Maps.Providers.Masks.IInvariantMaskProvider>(false);
      this.mnuMarkInsideOf.DropDownItems.Clear();
      if (maskProviders.Count == 0)
      {
        this.mnuMarkInsideOf.DropDownItems.Add("Kein Objekt verfügbar");
      }
      foreach (var mp in maskProviders)
      {
        ToolStripItem item = new ToolStripMenuItem();
        if (mp is LTComponent ltc)
        {
          item.Text = ltc.Caption;
          item.Tag = mp;
          if (mp is BriveVik.Common.Graphics.IIconProvider iconProvider)
          {
            item.Image = iconProvider.GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(
              this.mnuMarkInsideOf.GetImageScalingSize().FromGDI(),
              this.BackColor.FromGDI(),
              BriveVik.Drawing.Winforms.WinformsFactory.Default)).ToGDI();
          }
          item.Click += this.mnuMarkInsideOf_Click;
          this.mnuMarkInsideOf.DropDownItems.Add(item);
        }
      }
    }

    /// <summary>
    /// The Tag has to be both a mask provider and a WindowlessComponent; the mask is moved into
    /// canvas space by the component's CompositeTransform. More than one polygon throws, and the
    /// selection is cleared before the empty check, so an empty mask still clears it.
    /// </summary>
    private void mnuMarkInsideOf_Click(object sender, EventArgs e)
    {
      ToolStripItem item = sender as ToolStripItem;
      if (item == null) return;
      BriveVik.Maps.Providers.Masks.IInvariantMaskProvider mp = item.Tag as BriveVik.Maps.Providers.Masks.IInvariantMaskProvider;
      if (mp == null) return;

      var poly = mp.GetMask().ToPolyPolygon();
      if (poly == null) return;

      BriveVik.WindowlessComponents.WindowlessComponent wc = item.Tag as BriveVik.WindowlessComponents.WindowlessComponent;
      if (wc == null) return;

      if (this.MapContainer == null || this.MapContainer.SelectionTarget == null) return;
      poly = BriveVik.Geometry.PolyPolygonF.Transform(poly, wc.CompositeTransform);

      if (poly.PolygonCount > 1) throw new NotImplementedException("Funktion ist für Mehrfachpolygone nicht verfügbar");

      this.MapContainer.DeselectAll();
      if (poly.IsEmpty) return;

      BriveVik.Geometry.PolygonF p = poly.GetPolygon(0);
      WindowlessComponent.GetInPolygonHandler gip = new WindowlessComponent.GetInPolygonHandler(WindowlessComponent.CurrentPolygonHandler);
      BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper.SelectionHelper.SelectInPolygon(this.MapContainer, p, gip, this as BriveVik.Common.Interfaces.IProgressReporterEx);
      this.TelemetryLog("MarkInsideOf");
    }

    /// <summary>
    /// A change of scale calculation mode refreshes the toggle button and menu item.
    /// </summary>
    private void MapContainer_ScaleCalculationModeChanged(object sender, System.EventArgs e)
    {
      this.UpdateToolBar();
    }

    public delegate void PasteEventHandler(object sender, PasteEventArgs e);

    /// <summary>
    /// Keeps the host panel exactly as tall as the horizontal scrollbar and checks that the
    /// scrollbar is still inside that panel.
    /// </summary>
    private void hScrollBar1_SizeChanged(object sender, EventArgs e)
    {
      BriveVik.Common.Logging.TraceHelper.Assert(this.hScrollBar1.Parent == this.panelHScrollbarContainer, false);
      this.panelHScrollbarContainer.Height = this.hScrollBar1.Height;
    }

    /// <summary>
    /// The text box is prefilled with the label text and shown only for OutputMeasurement scale
    /// objects or in percent mode. The Opened handler is attached only around this Show call, so
    /// later openings do not refocus the text box.
    /// </summary>
    private void ToolStripStatusLabelMassstab_MouseUp(object sender, MouseEventArgs e)
    {
      var ptMenu = this.toolStripStatusLabelMassstab.Owner.PointToClient(Control.MousePosition);
      this.toolMaßstabContextMenuTextBoxEditCurrent.Text = this.toolStripStatusLabelMassstab.Text;
      if (this.LastSelectedMapScaleObject != null)
      {
        var msoc = this.LastSelectedMapScaleObject as WindowlessComponent;
        var mso = msoc != null ? msoc.GetZoomautomaticController() : null;
        var scaleCalculationMode = mso != null ? mso.GetScaleCalculationMode() : default(ScaleCalculationModes);
        this.toolMaßstabContextMenuTextBoxEditCurrent.Visible = scaleCalculationMode == ScaleCalculationModes.OutputMeasurement;
      }
      else
      {
        this.toolMaßstabContextMenuTextBoxEditCurrent.Visible = true;
      }
      this.contextMenuStripMaßstabOps.UpdateCommandState(this);
      this.contextMenuStripMaßstabOps.Opened += this.ContextMenuStripMaßstabOps_Opened;
      this.contextMenuStripMaßstabOps.Show(this.toolStripStatusLabelMassstab.Owner, ptMenu, ToolStripDropDownDirection.AboveLeft);
      this.contextMenuStripMaßstabOps.Opened -= this.ContextMenuStripMaßstabOps_Opened;
    }

    /// <summary>
    /// Selects only the number: for '1:25000' selection starts at 2 with length 5, and for '125%'
    /// it starts at 0 with length 3.
    /// </summary>
    private void ContextMenuStripMaßstabOps_Opened(object sender, EventArgs e)
    {
      if (!this.toolMaßstabContextMenuTextBoxEditCurrent.Visible) return;

      this.toolMaßstabContextMenuTextBoxEditCurrent.Focus();
      if (this.toolMaßstabContextMenuTextBoxEditCurrent.Text.StartsWith("1:"))
      {
        this.toolMaßstabContextMenuTextBoxEditCurrent.SelectionStart = 2;
        this.toolMaßstabContextMenuTextBoxEditCurrent.SelectionLength = this.toolMaßstabContextMenuTextBoxEditCurrent.Text.Length - 2;
      }
      else if (this.toolMaßstabContextMenuTextBoxEditCurrent.Text.EndsWith("%"))
      {
        this.toolMaßstabContextMenuTextBoxEditCurrent.SelectionStart = 0;
        this.toolMaßstabContextMenuTextBoxEditCurrent.SelectionLength = this.toolMaßstabContextMenuTextBoxEditCurrent.Text.Length - 1;
      }
    }

    /// <summary>
    /// Only Return applies a value; the menu is closed before parsing. '1:' and '%' are removed,
    /// and the number is parsed with NumberStyles.Any in the current culture. With a scale object,
    /// entering 20000 while the scale is 1:10000 calls Zoom(2). Any exception during zooming only
    /// beeps.
    /// </summary>
    private void toolMaßstabContextMenuTextBoxEditCurrent_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Return) return;

      e.SuppressKeyPress = true;
      string scaleText = this.toolMaßstabContextMenuTextBoxEditCurrent.Text;
      this.contextMenuStripMaßstabOps.Close();
      if (string.IsNullOrWhiteSpace(scaleText)) return;

      scaleText = scaleText.Replace("1:", string.Empty);
      scaleText = scaleText.Replace("%", string.Empty);
      scaleText = scaleText.Trim();
      if (!int.TryParse(scaleText, System.Globalization.NumberStyles.Any, null, out int newValue)) return;

      try
      {
        if (this.LastSelectedMapScaleObject != null)
        {
          float currentScale = (float)(1.0 / BriveVik.WindowlessComponents.Special.Special.Zoomautomatik.OutputMeasurementMapScaleExtensions.GetScaleForVisibilityIntervalCheck(this.LastSelectedMapScaleObject));
          float zoomFactor = newValue / currentScale;
          this.MapContainer.ZoomTarget.Zoom(zoomFactor);
        }
        else if (this.MapContainer.ZoomTarget == this.MapContainer.Root)
        {
          this.MapContainer.Zeichenflaeche.ZoomPercent((float)newValue);
        }
        else
        {
          float fScreenZoom = this.MapContainer.ZoomTarget.Viewport.Height / this.MapContainer.ZoomTarget.DefaultViewport.Height;
          float fNewZoomFaktor = newValue / 100f;
          float fNewAbsolutZoom = fNewZoomFaktor / fScreenZoom;
          this.MapContainer.ZoomTarget.Zoom(fNewAbsolutZoom);
        }
      }
      catch (Exception)
      {
        Win32.MessageBeep(16u);
      }
    }

    /// <summary>
    /// Returns null after Dispose.
    /// </summary>
    public BriveVik.Easymap.Controls.Printing.SingleMapViewPrintDocument CurrentPrintDocument
    {
      get { return this.m_smpd; }
    }

    /// <summary>
    /// CurrentMode maps the primary edit mode to these values, and GetAssociatedToolstripItem uses
    /// them to choose the split button face.
    /// </summary>
    public enum CurrentModeEnum { Select, SelectMulti, Rectangle, Radius, Polygon, Pan, Zoom, Other }
    /// <summary>
    /// Climbs parents until it reaches a GeographicArea, which is returned, or a child of a
    /// UserContainer, where that UserContainer is returned; it gives null past the top.
    /// </summary>
    private WindowlessContainer FindKarteFromChild(WindowlessComponent wc)
    {
      if (wc == null) return null;
      if (wc is BriveVik.WindowlessComponents.Special.Predefined.GeographicArea) { return wc as WindowlessContainer; }
      if (wc.Parent is BriveVik.WindowlessComponents.Special.Predefined.UserContainer) { return wc.Parent; }

      return FindKarteFromChild(wc.Parent);
    }

    /// <summary>
    /// The separator object itself becomes a combo item between the groups of containers.
    /// </summary>
    private void AddComboboxSeparator()
    {
      string s = new string('═', 36);

      if (this.ComboBoxMarkierungsebene == null) return;
      this.ComboBoxMarkierungsebene.Items.Add(new ToolStripSeparator());

    }

    /// <summary>
    /// When set, containers for which it returns false are left out of the drop-down, except the
    /// current selection target, which is always kept.
    /// </summary>
    public Predicate<WindowlessContainer> FilterShowInSelectionTargetDropDown { get; set; }


    /// <summary>
    /// Selectable child containers are inserted at index 0, so they appear in reverse order, and
    /// CompoundLayers are entered instead of listed. Ancestors except WindowlessRoot follow one
    /// separator, and wc comes last after another. Area A with layers L1, L2 under paper P gives
    /// L2, L1, separator, P, separator, A.
    /// </summary>
    private void FillSelectionTargetDropDown(BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox cb, WindowlessContainer wc, bool bChildsOnly)
    {
      if (wc == null) return;
      if (cb == null) return;
      foreach (WindowlessComponent x in wc.Childs)
      {
        // Children that are not containers become null here and are skipped by the null-or-deleted
        // test.
        WindowlessContainer wcChild = x as WindowlessContainer;
        if (wcChild.IsNullOrDeleted()) continue;
        if (!wcChild.Visible) continue;
        if (wcChild is BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer)
        {
          FillSelectionTargetDropDown(cb, wcChild, true);
        }
        else
        {
          if (wcChild != this.mapObjectContainer1.SelectionTarget && FilterShowInSelectionTargetDropDown != null && !FilterShowInSelectionTargetDropDown(wcChild))
          {
            continue;
          }

          if (wcChild.CanSelectChilds)
          {
            cb.Items.Insert(0, wcChild);
          }

        }
      }
      if (bChildsOnly) return;


      WindowlessContainer wcParent = wc.Parent;

      bool bSeparatorWritten = false;
      while (wcParent != null)
      {
        // The separator is written before the first ancestor that passes the filter, even if that
        // ancestor cannot select children and is not added.
        if (!(wcParent is WindowlessRoot)
            && !(wcParent != this.mapObjectContainer1.SelectionTarget && FilterShowInSelectionTargetDropDown != null && !FilterShowInSelectionTargetDropDown(wcParent)))
        {
          if (!bSeparatorWritten) this.AddComboboxSeparator();
          bSeparatorWritten = true;
          if (wcParent.CanSelectChilds)
          {
            cb.Items.Add(wcParent);
          }
        }
        wcParent = wcParent.Parent;
      }

      if (!(wc is WindowlessRoot))
      {

        if (!(wc != this.mapObjectContainer1.SelectionTarget && FilterShowInSelectionTargetDropDown != null && !FilterShowInSelectionTargetDropDown(wc)))
        {

          this.AddComboboxSeparator();
          cb.Items.Add(wc);
        }
      }

    }
    /// <summary>
    /// Set while this control changes the combo box itself, so
    /// toolStripComboBoxSelectionTarget_SelectedIndexChanged ignores those changes.
    /// </summary>
    private bool m_PreventSelectionTargetComboboxIndexChange = false;
    private void toolStripComboBoxSelectionTarget_DropDown(object sender, EventArgs e)
    {
      RefillComboBoxSelectionTarget(sender as TypeDescriptionToolStripComboBox);
    }

    /// <summary>
    /// The map is found from the unique selected object, or else from the selection target, and
    /// falls back to Zeichenflaeche; the list is rebuilt within BeginUpdate and EndUpdate and then
    /// shows the current target.
    /// </summary>
    private void RefillComboBoxSelectionTarget(TypeDescriptionToolStripComboBox cb)
    {
      m_PreventSelectionTargetComboboxIndexChange = true;
      if (cb == null) return;
      cb.BeginUpdate();
      cb.Items.Clear();
      WindowlessContainer karte = null;
      WindowlessComponent singleSelected = mapObjectContainer1.UniqueSelectedObject;
      if (singleSelected != null)
      {
        karte = this.FindKarteFromChild(singleSelected);
      }
      else
      {
        karte = this.FindKarteFromChild(mapObjectContainer1.SelectionTarget);
      }
      if (karte == null) karte = this.mapObjectContainer1.Zeichenflaeche;

      this.FillSelectionTargetDropDown(cb, karte, false);
      if (this.mapObjectContainer1.SelectionTarget != null)
      {
        cb.SelectedItem = this.mapObjectContainer1.SelectionTarget;
      }
      else
      {
        cb.SelectedItem = null;
      }
      cb.EndUpdate();
      m_PreventSelectionTargetComboboxIndexChange = false;
    }

    /// <summary>
    /// A container that raised the removal is also taken out of the combo box items.
    /// </summary>
    private void MapContainer_Items_ItemRemoved(object sender, ItemRemovedEventArgs e)
    {
      WindowlessContainer wc = sender as WindowlessContainer;
      if (wc != null)
      {
        if (this.ComboBoxMarkierungsebene != null)
          this.ComboBoxMarkierungsebene.Items.Remove(wc);
      }
    }

    /// <summary>
    /// No manager or no mode reads as Select; the type tests run in order and the first match wins,
    /// and unlisted modes give Other.
    /// </summary>
    public CurrentModeEnum CurrentMode
    {
      get
      {
        if (this.mouseModeManager1 == null || this.mouseModeManager1.EditMode == null) return CurrentModeEnum.Select;
        if (this.mouseModeManager1.EditMode is SelectMultiMode) return CurrentModeEnum.SelectMulti;
        if (this.mouseModeManager1.EditMode is RectangularSelectionMode) return CurrentModeEnum.Rectangle;
        if (this.mouseModeManager1.EditMode is CircularSelectionMode) return CurrentModeEnum.Radius;
        if (this.mouseModeManager1.EditMode is PolygonalSelectionMode) return CurrentModeEnum.Polygon;
        if (this.mouseModeManager1.EditMode is BriveVik.WindowlessComponents.Special.Mouse.PanMode) return CurrentModeEnum.Pan;
        if (this.mouseModeManager1.EditMode is BriveVik.WindowlessComponents.Special.Mouse.ZoomMode) return CurrentModeEnum.Zoom;
        return CurrentModeEnum.Other;
      }
    }

    public event EventHandler ViewChanged;
    public event UpdateCommandHandler UpdateCommandsRequired;
    /// <summary>
    /// Skipped during and after disposal. The split button is checked for any of the four area
    /// selection modes. Handlers of UpdateCommandsRequired can set Handled to stop the per-command
    /// Update calls.
    /// </summary>
    private void InternalUpdateCommands()
    {
      if (this.Disposing || this.IsDisposed) return;

      this.toolSelMode.Checked = this.mouseModeManager1.EditMode is SelectMultiMode
                                       || this.mouseModeManager1.EditMode is RectangularSelectionMode
                                       || this.mouseModeManager1.EditMode is CircularSelectionMode
                                       || this.mouseModeManager1.EditMode is PolygonalSelectionMode;

      this.m_UpdateHandler.Update();

      bool bDontManuallyUpdate = true;
      if (this.UpdateCommandsRequired != null)
      {
        UpdateCommandArgs ucargs = new UpdateCommandArgs(this.Commands);
        this.UpdateCommandsRequired(this, ucargs);
        bDontManuallyUpdate = !ucargs.Handled;
      }
      if (bDontManuallyUpdate)
      {
        foreach (BriveVik.Common.CommandSupport.Command c in this.Commands)
        {
          c.Update(this);
        }
      }


    }
    private static bool s_dumpUpdateDuration = false;

    /// <summary>
    /// Returns after Dispose, when the manager is null. The command update is queued through the
    /// Deferrer rather than run inline, and ViewChanged is raised right away, before that update
    /// runs.
    /// </summary>
    public void UpdateToolBar()
    {
      if (this.mouseModeManager1 == null) return;

      Deferrer.EnqueueDeferredAction(() =>
      {
        this.InternalUpdateCommands();
      }, (Deferrer.Priority)(-1000000));

      if (this.ViewChanged != null)
      { this.ViewChanged(this, EventArgs.Empty); }

    }
    /// <summary>
    /// Greater than zero while slider code is changing the slider, so ValueChanged does not zoom
    /// again.
    /// </summary>
    private int m_nZoomSliderChanging;

    /// <summary>
    /// Lists every non-deleted zoomable container except Zeichenflaeche, checks the current zoom
    /// target, and keeps each container in its item's Tag for MenuZoomtargetChanged.
    /// </summary>
    private void mnuSelectZoomcontainer_UpdateHandler(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
    {
      System.Collections.Generic.List<ILTComponent> zconts = mapObjectContainer1.FindByType(typeof(WindowlessZoomableContainer), false);
      this.mnuSelectZoomcontainer.DropDownItems.Clear();
      foreach (WindowlessZoomableContainer zc in zconts)
      {
        if (zc.Deleted) continue;
        ToolStripMenuItem zi = new ToolStripMenuItem(zc.Caption, null, new EventHandler(this.MenuZoomtargetChanged));
        zi.Tag = zc;
        if (zc == this.mapObjectContainer1.ZoomTarget)
        { zi.Checked = true; }
        if (zc != this.mapObjectContainer1.Zeichenflaeche)
          this.mnuSelectZoomcontainer.DropDownItems.Add(zi);
      }
    }

    /// <summary>
    /// Enabled if any selected object is T or S: a T match is remembered, because the S check that
    /// follows would otherwise disable the item again.
    /// </summary>
    private void EnableIfSomeOfSelected_UpdateHandler<T, S>(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
      where T : class
      where S : class
    {
      this.EnableIfSomeSelected_UpdateHandler<T>(sender, e);
      bool result = e.ToolStripItem.Enabled;
      this.EnableIfSomeSelected_UpdateHandler<S>(sender, e);
      if (result)
      {
        e.ToolStripItem.Enabled = true;
      }
    }

    /// <summary>
    /// Enables the item at the first selected T. Under a virtual child providing layer the scan
    /// stops after MaxTestedObjects + 2 objects, 202 with the default, and the item is then
    /// disabled even if a later object matches.
    /// </summary>
    private void EnableIfSomeSelected_UpdateHandler<T>(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
      where T : class
    {
      var isVirtualChildProvidingLayer = this.mapObjectContainer1.SelectionTarget is BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer;
      int n = 0;
      foreach (BriveVik.WindowlessComponents.WindowlessComponent wc in this.mapObjectContainer1.SelectedObjects)
      {
        if (wc is T)
        {
          e.ToolStripItem.Enabled = true;
          return;
        }
        if (n++ > this.MaxTestedObjects && isVirtualChildProvidingLayer)
        {
          // The total count is determinded by the number of childs from the current virtual layer (zoomtarget/geographic area). The selected
          // objects may be preselected in a not visible virtual layer. We are limiting in this case to prevent an extented delay. 
          break;
        }
      }
      e.ToolStripItem.Enabled = false;
    }

    /// <summary>
    /// In addition to a T match, exactly one object must be selected.
    /// </summary>
    private void EnableIfOneSelected_UpdateHandler<T>(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
      where T : class
    {
      this.EnableIfSomeSelected_UpdateHandler<T>(sender, e);
      e.ToolStripItem.Enabled &= ((mapObjectContainer1.SelectedObjects.Count) == 1);
    }

    /// <summary>
    /// Enabled when the zoom target's runtime type matches T according to MatchType.
    /// </summary>
    private void EnableIfZoomTargetIs_UpdateHandler<T>(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
      where T : class
    {
      e.ToolStripItem.Enabled = (this.mapObjectContainer1.ZoomTarget.GetType()).MatchType(typeof(T));
    }

    public event PasteAvailableHandler PasteDataAvailable;

    public delegate void PasteAvailableHandler(object sender, PasteAvailableArgs e);

    /// <summary>
    /// A PasteDataAvailable handler sets DataForPasteAvailable to report clipboard data it can
    /// paste.
    /// </summary>
    public class PasteAvailableArgs
    {
      public PasteAvailableArgs()
      {
      }

      public bool DataForPasteAvailable { get; set; }
    }

    /// <summary>
    /// False without subscribers; with several subscribers they share one args object, so the last
    /// one to write the flag decides.
    /// </summary>
    internal bool CanPasteSomething()
    {
      if (this.PasteDataAvailable == null) { return false; }

      PasteAvailableArgs paa = new PasteAvailableArgs();
      this.PasteDataAvailable(this, paa);
      return paa.DataForPasteAvailable;
    }

    /// <summary>
    /// Disabled when inactive; otherwise enabled if the unique selection, or else the selection
    /// target, has a GeographicArea itself or among its parents.
    /// </summary>
    private void mnuEntfernungMessen_UpdateHandler(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
    {
      if (!e.IsActive)
      {
        e.ToolStripItem.Enabled = false;
        return;
      }
      WindowlessComponent wc = this.mapObjectContainer1.UniqueSelectedObject;
      if (wc == null)
      {
        wc = this.mapObjectContainer1.SelectionTarget;
      }
      while (wc != null)
      {
        if (wc is BriveVik.WindowlessComponents.Special.Predefined.GeographicArea)
        {
          e.ToolStripItem.Enabled = true;
          return;
        }
        wc = wc.Parent;
      }
      e.ToolStripItem.Enabled = false;
    }

    /// <summary>
    /// The menu check mark mirrors whether the Lineal is enabled.
    /// </summary>
    private void mnuViewLineal_Update(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
    {
      ((ToolStripMenuItem)e.ToolStripItem).Checked = this.Lineal.Enabled;
    }

    /// <summary>
    /// Enabled only when at least one non-deleted invariant mask provider exists on the canvas.
    /// </summary>
    private void mnuMarkInsideOf_UpdateHandler(object sender, BriveVik.Common.Controls.Toolstrips.UpdateHandlerEventArgs e)
    {
      var maskProviders = mapObjectContainer1.FindByType<BriveVik.Maps.Providers.Masks.IInvariantMaskProvider>(false);
      e.ToolStripItem.Enabled = maskProviders.Count > 0;
    }

    /// <summary>
    /// The new caption is also passed to the canvas, as long as it still exists.
    /// </summary>
    protected override void OnCaptionChanged(string oldValue)
    {
      base.OnCaptionChanged(oldValue);
      if (this.MapContainer != null)
      {
        this.MapContainer.Caption = this.Caption;
      }
    }

  }
}
