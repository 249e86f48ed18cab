/*
 * Hosts a structures explorer in the first split panel and an organigram view in the second, and
 * keeps their selections in step. The splitter position is kept as a fraction of the container
 * height, applied again on resize and saved and loaded through XML. The constructor wires the
 * coupling handlers once the designer controls exist, and Dispose removes them. Each handler that
 * changes the other view raises m_nKoppeln around the change, so the event that change fires is
 * ignored and does not echo back. On Load an organigram toolstrip is built and merged into the
 * second panel's toolbar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Controls.TreeViews;
using BriveVik.Common.Help;
using BriveVik.Common.Graphics;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Winforms;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Easymap.Aggregation.UI.Menu;
using BriveVik.Easymap.Aggregation.UI.OrganigramView;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.UI;
using BriveVik.Maps.Providers;
using BriveVik.Theming.Winforms;
using Size = System.Drawing.Size;
namespace BriveVik.Easymap.Aggregation.UI {
  [LTHelp("Aggregationsansicht")]
  public partial class Aggregationsansicht : LTComponentUserControl, IIconProvider, ILTMenuStripSupport, ILTToolStripSupport {
    private string DefaultCaption;
    /// <summary>
    /// Registers custom theming for this type: the explorer's inactive text colour follows the
    /// colour scheme's disabled foreground.
    /// </summary>
    static Aggregationsansicht() {
      AmbientColorTheming.SetCustomTheming(typeof(Aggregationsansicht), (c, args) => {
        Aggregationsansicht aa = (Aggregationsansicht)c;
        aa.Explorer.InactiveForeColor = args.ColorScheme.Control.Disabled.Foreground;
      }, false, true);
    }
    /// <summary>
    /// Fraction of the split container's height used as splitter distance; ReadXml replaces the 0.5
    /// default, with 0.4 when the attribute is absent.
    /// </summary>
    private float m_fPercentualSplitterValue = 0.5f;
    /// <summary>
    /// Guard counter: above zero while a coupling handler is changing the other view, so every
    /// handler returns early on the event that change raises.
    /// </summary>
    private int m_nKoppeln;
    /// <summary>
    /// Set only when InitKopplungOrganigramansicht_Explorer actually subscribed, so detaching skips
    /// handlers that were never attached.
    /// </summary>
    private bool m_bEstablishedKopplung;
    private MergableBearbeitenMenu m_embeddedBearbeitenMenu = new MergableBearbeitenMenu();
    /// <summary>
    /// Filled on Load with the items of the organigram toolstrip.
    /// </summary>
    private List<ToolStripItem> m_itemsOnlyOrganigramm = new List<ToolStripItem>();
    /// <summary>
    /// InitializeComponent must run first, because the coupling needs the organigram view and its
    /// Tree to exist.
    /// </summary>
    public Aggregationsansicht() {
      this.InitializeComponent();
      DefaultCaption = m_caption;
      InitKopplungOrganigramansicht_Explorer();
    }
    /// <summary>
    /// Coupling handlers are removed before the components are disposed.
    /// </summary>
    protected override void Dispose(bool disposing) {
      DetachKopplungOrganigramansicht_Explorer();
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Organigramansicht Organigramansicht {
      get { return this.organigrammAnsicht1; }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AggregationStructuresExplorer Explorer {
      get { return this.treeView1; }
    }
    /// <summary>
    /// After scaling, each panel's minimum size becomes its toolbar's height, so the splitter
    /// cannot hide either toolbar.
    /// </summary>
    protected override void ScaleControl(System.Drawing.SizeF factor,
      BoundsSpecified specified) {
      base.ScaleControl(factor, specified);
      this.splitContainer1.Panel2MinSize = this.toolStrip2.Height;
      this.splitContainer1.Panel1MinSize = this.toolStrip1.Height;
    }
    /// <summary>
    /// The getter returns the caption captured at construction; the setter writes only to the base
    /// caption.
    /// </summary>
    public override string Caption {
      get { return DefaultCaption; }
      set {
        base.Caption = value;
      }
    }
    /// <summary>
    /// Both items go in at index 0, so the button lands left of its separator and of all earlier
    /// items; calls for A then B give B, separator, A, separator.
    /// </summary>
    public void AddCommandToToolstrip(Command c, bool addRightSeparator) {
      if (addRightSeparator) {
        this.toolStrip1.Items.Insert(0, new ToolStripSeparator());
      }
      c.Update(null);
      CommandBoundToolstripButton but = new CommandBoundToolstripButton(c);
      but.Size = new Size(23, 22);
      but.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.toolStrip1.Items.Insert(0, but);
      but.Update();
    }
    /// <summary>
    /// Clears the doubled separators that repeated AddCommandToToolstrip calls can leave.
    /// </summary>
    public void RefreshToolstrip() {
      this.toolStrip1.RemoveDuplicateSeparators();
    }
    /// <summary>
    /// The setter converts the fraction to pixels at once; height 400 and 0.4 give 160.
    /// </summary>
    public float PercentualSplitterValue {
      get { return m_fPercentualSplitterValue; }
      set {
        m_fPercentualSplitterValue = value;
        this.splitContainer1.SplitterDistance =
          (int)(splitContainer1.Height * m_fPercentualSplitterValue);
      }
    }
    /// <summary>
    /// Skipped at 10 px height or less, and when the result breaks a minimum size; then the old
    /// distance stays. Height 300, Panel2MinSize 25 and fraction 1 give 300 &gt; 275, so it is not
    /// applied.
    /// </summary>
    private void splitContainer1_Resize(object sender, EventArgs e) {
      if (splitContainer1.Height > 10) {
        int nNeueLage = (int)(splitContainer1.Height * m_fPercentualSplitterValue);
        if (nNeueLage >= splitContainer1.Panel1MinSize &&
            nNeueLage <= splitContainer1.Height - splitContainer1.Panel2MinSize) {
          this.splitContainer1.SplitterDistance = nNeueLage;
        }
      }
    }
    /// <summary>
    /// The Organigramansicht handler must be registered before ReadElements so that nested element
    /// goes to the organigram view. The attribute is read before the elements, and the tree-tab
    /// button state is set last.
    /// </summary>
    public override void ReadXml(XmlReader reader) {
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
      if (Organigramansicht != null) {
        helper.AddCustomHandler("Organigramansicht", Organigramansicht.ReadXml);
      }
      this.PercentualSplitterValue =
        helper.GetAttribute("PercentualSplitterValue", 0.4f);
      helper.ReadElements(base.ReadXml);
      btnShowTreeTab_Click(btnShowTreeTab, EventArgs.Empty);
    }
    /// <summary>
    /// Mirrors ReadXml: the splitter attribute, then the base content, then the organigram element
    /// without a type attribute.
    /// </summary>
    public override void WriteXml(XmlWriter writer) {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
      helper.WriteAttributeString("PercentualSplitterValue", this.PercentualSplitterValue);
      helper.WriteBaseClass(base.WriteXml);
      if (Organigramansicht != null) {
        helper.Write("Organigramansicht", Organigramansicht,
          new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
      }
    }
    IImage IIconProvider.GetIcon(IconProviderArgs args) {
      return XamlImageCache.Instance.GetBitmap("Properties.Resources.Gebietsorganisation", Resources.Gebietsorganisation, args.Size, args.BackColor);
    }
    private void btnShowAstTab_Click(object sender, EventArgs e) {
      this.btnShowAstTab.Checked = true;
      this.btnShowTreeTab.Checked = false;
      CheckShowOrgaCommands();
    }
    private void btnShowTreeTab_Click(object sender, EventArgs e) {
      this.btnShowTreeTab.Checked = true;
      this.btnShowAstTab.Checked = false;
      CheckShowOrgaCommands();
    }
    #region ILTMenuStripSupport Members
    /// <summary>
    /// The menu handed out is the single embedded edit menu created with this control.
    /// </summary>
    public bool EmbedMenuStrip {
      get {
        return true;
      }
    }
    public MenuStrip MenuStrip {
      get {
        return this.m_embeddedBearbeitenMenu;
      }
    }
    #endregion
    #region ILTToolStripSupport Members
    public bool EmbedToolStrips {
      get { return true; }
    }
    /// <summary>
    /// No extra toolstrips are offered; each call returns a new empty array.
    /// </summary>
    public ToolStrip[] ToolStrips {
      get {
        return new ToolStrip[0];
      }
    }
    #endregion
    /// <summary>
    /// The items are captured before ToolStripManager.Merge, because merging moves them out of the
    /// source strip into toolStrip2.
    /// </summary>
    private void Aggregationsansicht_Load(object sender, EventArgs e) {
      OrganigrammToolStrip toolstrip = new OrganigrammToolStrip();
      toolstrip.OrgaAnsicht = Organigramansicht;
      this.m_itemsOnlyOrganigramm.Clear();
      this.m_itemsOnlyOrganigramm.AddRange(toolstrip.Items.Cast<ToolStripItem>());
      CheckShowOrgaCommands();
      toolstrip.AllowMerge = true;
      this.toolStrip1.AllowMerge = true;
      bool suc = ToolStripManager.Merge(toolstrip, this.toolStrip2);
    }
    private void CheckShowOrgaCommands() {
    }
    /// <summary>
    /// Below 0.25 the splitter goes to the middle, otherwise to the full height; 0.4 becomes 1 and
    /// 0.1 becomes 0.5.
    /// </summary>
    private void btnPanelDown_Click(object sender, EventArgs e) {
      var percent = PercentualSplitterValue;
      if (percent < 0.25) {
        PercentualSplitterValue = 0.50f;
      } else {
        PercentualSplitterValue = 1f;
      }
    }
    /// <summary>
    /// Above 0.75 the splitter goes to the middle, otherwise to zero; 0.6 becomes 0 and 0.9 becomes
    /// 0.5.
    /// </summary>
    private void btnPanelUp_Click(object sender, EventArgs e) {
      var percent = PercentualSplitterValue;
      if (percent > 0.75) {
        PercentualSplitterValue = 0.50f;
      } else {
        PercentualSplitterValue = 0f;
      }
    }
    /// <summary>
    /// Coupling is possible only when the organigram view and its Tree exist.
    /// </summary>
    private bool BereitFuerKopplung() {
      return Organigramansicht != null && Organigramansicht != null &&
        Organigramansicht.Tree != null;
    }
    /// <summary>
    /// Returns without setting m_bEstablishedKopplung if not ready, so Dispose will not detach.
    /// </summary>
    private void InitKopplungOrganigramansicht_Explorer() {
      if (!BereitFuerKopplung()) { return; }
      Explorer.SelectedStructureChanged += Explorer_SelectedStructureChanged;
      Organigramansicht.SelectionChanged += Organigramansicht_SelectionChanged;
      Organigramansicht.TopStructureChanged += Organigramansicht_TopStructureChanged;
      m_bEstablishedKopplung = true;
    }
    private void DetachKopplungOrganigramansicht_Explorer() {
      if (!m_bEstablishedKopplung) { return; }
      if (!BereitFuerKopplung()) { return; }
      Explorer.SelectedStructureChanged -= Explorer_SelectedStructureChanged;
      Organigramansicht.SelectionChanged -= Organigramansicht_SelectionChanged;
      Organigramansicht.TopStructureChanged -= Organigramansicht_TopStructureChanged;
    }
    /// <summary>
    /// If the selected structure is already under the current top structure, nothing changes.
    /// Otherwise the first inserted top structure that is a base of it becomes the top; the guard
    /// stops Organigramansicht_TopStructureChanged from writing back to the explorer.
    /// </summary>
    private void Explorer_SelectedStructureChanged(object sender, EventArgs e) {
      if (m_nKoppeln > 0 || !BereitFuerKopplung()) { return; }
      // wenn die aktuelle Gebietsstruktur im Organigramm sichtbar ist,
      // nicht weitertun
      AggregationStructure ast = Organigramansicht.TopStructure
        as AggregationStructure;
      IDynamicGeographicStructure structure = Explorer.SelectedStructure
        as IDynamicGeographicStructure;
      if (structure == null) { return; }
      if (ast != null && StructuralTree.IsBaseOf(structure, ast)) { return; }
      // Ist die aktuelle Struktur im Organigramm enthalten?
      foreach (IGeographicStructure istruct in Organigramansicht.InsertedTopStructures) {
        AggregationStructure empty = istruct as AggregationStructure;
        if (empty != null && BriveVik.Maps.Aggregation.Physical.StructuralTree.IsBaseOf(structure, empty)) {
          m_nKoppeln++;
          Organigramansicht.TopStructure = empty;
          m_nKoppeln--;
          break;
        }
      }
    }
    /// <summary>
    /// Does nothing when no nodes are selected. Otherwise it moves the explorer to the dynamic
    /// structure of the event's node, under the guard so Explorer_SelectedStructureChanged ignores
    /// the echo.
    /// </summary>
    private void Organigramansicht_SelectionChanged(object sender, TreeViewEventArgs e) {
      if (m_nKoppeln > 0 || !BereitFuerKopplung()) { return; }
      foreach (BaseMultiSelTreeNode n in Organigramansicht.Tree.SelectedNodes) {
        IDynamicGeographicStructure structure =
          Organigramansicht.Tree.GetGeographicStructureFromNode(e.Node)
          as IDynamicGeographicStructure;
        if (structure != null) {
          m_nKoppeln++;
          Explorer.SelectedStructure = structure;
          m_nKoppeln--;
          break;
        }
      }
    }
    /// <summary>
    /// A new top structure becomes the explorer's selection only when it is a dynamic structure;
    /// other top structures are ignored.
    /// </summary>
    private void Organigramansicht_TopStructureChanged(object sender, EventArgs e) {
      if (m_nKoppeln > 0 || !BereitFuerKopplung()) { return; }
      IDynamicGeographicStructure glstructure =
        Organigramansicht.TopStructure as IDynamicGeographicStructure;
      if (glstructure != null) {
        m_nKoppeln++;
        Explorer.SelectedStructure = glstructure;
        m_nKoppeln--;
      }
    }
  }
}
