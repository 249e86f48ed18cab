/*
 * Hosts a map document's tab control inside this control by taking it from the document form's own
 * container, docking it in panelContent, and putting it back on detach. Setting Document unhooks
 * the old document, hooks the new one, then re-attaches the view and syncs the active sheet. Load
 * requests made before the Load event are stored and replayed from the Load handler. While a sheet
 * is active, the control saves that sheet's ReadOnly, Selectable and ShowProperties values,
 * applies its own, and restores the saved values when another sheet becomes active. Toolbar
 * buttons act on the current sheet's MapView.
 */
using System;
using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using System.ComponentModel;
using System.Threading;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Logging;

namespace Easymap.AddIn
{
  public sealed partial class EasymapControl : UserControl
  {
    /// <summary>
    /// True only while the constructor runs, so the property setters called there skip UpdateView,
    /// UpdateToolbar and ReAttach.
    /// </summary>
    bool _Construct;
    /// <summary>
    /// Stays false until the Load handler runs; until then BeginLoadFromFileLicensed only stores
    /// its arguments.
    /// </summary>
    bool _ControlLoaded;
    /// <summary>
    /// Null means no pending load; an empty string means a load was requested and will create a
    /// document with an empty name.
    /// </summary>
    string _TmpFilename;
    RuntimeLicenseCollection _TmpLicenses;

    public EasymapControl()
    {
      _ControlLoaded = false;
      _Construct = true;
      InitializeComponent();

      // These setters run under _Construct, so they only store values; ShowSaveAsButton has no
      // guard and hides the button and its separator at once.
      ReadOnly = true;
      ShowTabs = true;
      ShowToolbar = true;
      ShowProperties = true;
      Selectable = true;
      ShowSaveAsButton = false;
      ShowWorkspace = true;

      _TmpFilename = null;
      _Construct = false;
    }

    /// <summary>
    /// Runs only outside the designer; EMApplication.Verify comes first, before any document work.
    /// </summary>
    private void EasymapControl_Load(object? sender, EventArgs e)
    {
      if (!DesignMode)
      {
        EMApplication.Verify();

        UpdateView();

        // Must be set before the replay below, or BeginLoadFromFileLicensed would store the
        // request again instead of posting it.
        _ControlLoaded = true;

        BeginLoadFromFileLicensed(_TmpFilename, _TmpLicenses);
      }
    }

    /// <summary>
    /// Without a window handle, hwnd is compared against the calling thread's DPI awareness context
    /// instead of this control's window.
    /// </summary>
    public bool VerifyValidDpiAwarenessContexts(IntPtr hwnd)
    {
      if (!IsHandleCreated)
      {
        return VerifyValidDpiAwarenessContextsThread(hwnd);
      }
      return VerifyValidDpiAwarenessContexts(Handle, hwnd);
    }

    public static bool VerifyValidDpiAwarenessContexts(IntPtr hwndA, IntPtr hwndB)
    {
      // The per-window DPI awareness context functions exist from Windows 10 build 14393, so older
      // systems count as compatible.
      if (Environment.OSVersion.Version < new Version(10, 0, 14393))
      {
        return true;
      }

      // A zero handle leaves nothing to compare and is treated as compatible.
      if (hwndA == IntPtr.Zero || hwndB == IntPtr.Zero)
      {
        return true;
      }

      IntPtr a = BriveVik.WinApi.Win32.GetWindowDpiAwarenessContext(hwndA);
      IntPtr b = BriveVik.WinApi.Win32.GetWindowDpiAwarenessContext(hwndB);
      bool r = BriveVik.WinApi.Win32.AreDpiAwarenessContextsEqual(a, b);
      // A mismatch is traced and returned; the caller decides what to do.
      if (!r)
      { System.Diagnostics.Trace.TraceError("DPI awareness mode of the two windows is not compatible"); }
      return r;
    }

    public static bool VerifyValidDpiAwarenessContextsThread(IntPtr hwnd)
    {
      if (Environment.OSVersion.Version < new Version(10, 0, 14393))
      {
        return true;
      }

      if (hwnd == IntPtr.Zero)
      {
        return true;
      }

      IntPtr a = BriveVik.WinApi.Win32.GetWindowDpiAwarenessContext(hwnd);
      IntPtr b = BriveVik.WinApi.Win32.GetThreadDpiAwarenessContext();
      bool r = BriveVik.WinApi.Win32.AreDpiAwarenessContextsEqual(a, b);
      if (!r)
      {System.Diagnostics.Trace.TraceError("DPI awareness mode of the two windows is not compatible");}
      return r;
    }

    /// <summary>
    /// Example: BeginLoadFromFile(null) before Load stores String.Empty, so Load later calls
    /// LoadFromFileLicensed("") and an empty-named document is created; after Load a null name is
    /// ignored.
    /// </summary>
    public void BeginLoadFromFileLicensed(string filename,
      RuntimeLicenseCollection licenses)
    {
      if (!_ControlLoaded)
      {
        _TmpFilename = String.IsNullOrEmpty(filename) ? String.Empty : filename;
        _TmpLicenses = licenses;
        return;
      }

      if (filename != null)
      {
        // BeginInvoke posts the load to the UI thread's message queue, so it runs after the
        // current call returns and needs a created handle.
        BeginInvoke(new ThreadStart(() => LoadFromFileLicensed(filename, licenses)));
      }
    }

    public void BeginLoadFromFile(string filename) => BeginLoadFromFileLicensed(filename, null);

    public void LoadFromFile(string filename) => LoadFromFileLicensed(filename, null);

    /// <summary>
    /// Both branches go through CreateDocLicensed, with null passed on as an empty name; when it
    /// returns null, the current document is kept.
    /// </summary>
    public void LoadFromFileLicensed(string filename, RuntimeLicenseCollection licenses)
    {
      Document doc = null;

      if (!string.IsNullOrEmpty(filename))
      { doc = Application.Documents.CreateDocLicensed(filename, false, true, licenses); }
      else
      { doc = Application.Documents.CreateDocLicensed("", false, true, licenses); }

      if (doc == null)
      { return; }

      // The old document is detached through the Document setter before it is closed, so the
      // control never holds a closed document.
      if (this.Document != null)
      {
        var olddoc = Document;
        Document = null;
        olddoc.Modified = false;
        olddoc.Close();
      }

      Document = doc;
    }


    /// <summary>
    /// Resolves to the shared Application.Current each time; hidden from designer serialization.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Application Application => Application.Current;

    #region fields
    private Document m_Document;
    #endregion fields

    /// <summary>
    /// Subscribes to the document's view and sheet changes and applies the current ShowWorkspace to
    /// all of its sheets before storing it.
    /// </summary>
    private void AttachDocument(Document doc)
    {
      if (doc == null)
      {
        return;
      }

      doc.ViewStateChanged += new EventHandler(this.EasymapControl_ViewStateChanged);
      doc.CurrentSheetChanged += new EventHandler(this.Form_ActivePageChanged);
      InternalShowWorkspace(doc, m_ShowWorkspace);

      m_Document = doc;
    }

    /// <summary>
    /// Unsubscribes and resets every sheet's workspace to shown. Sheet = null runs while m_Document
    /// still holds the old document; the old sheet's saved values are restored by the setter's
    /// later UpdateView, once m_Document has changed.
    /// </summary>
    private void DetachDocument(Document doc)
    {
      if (doc == null)
      {
        return;
      }

      doc.ViewStateChanged -= new EventHandler(this.EasymapControl_ViewStateChanged);
      doc.CurrentSheetChanged -= new EventHandler(this.Form_ActivePageChanged);
      InternalShowWorkspace(doc, true);

      this.Sheet = null;

      m_Document = null;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Document Document
    {
      get { return m_Document; }
      set
      {
        // Assigning the same instance raises nothing and does not re-attach the view.
        if (m_Document == value)
        {
          return;
        }

        if (m_Document != null)
        {
          DetachDocument(m_Document);
        }

        if (value != null)
        {
          AttachDocument(value);
        }

        // ReAttach returns the tab control to the previous form before taking the new one;
        // UpdateView then syncs the active sheet, and DocumentChanged is raised last.
        ReAttach();
        UpdateView();

        FireDocumentChanged();
      }
    }

    public event EventHandler DocumentChanged;
    /// <summary>
    /// Handler exceptions are traced and swallowed, so the Document setter always finishes.
    /// </summary>
    private void FireDocumentChanged()
    {
      try
      {
        if (DocumentChanged != null)
        { DocumentChanged(this, EventArgs.Empty); }

      }
      catch (Exception ex)
      {
        TraceHelper.TraceError(ex, true);
      }
    }

    /// <summary>
    /// Created on first access; the same instance is returned afterwards.
    /// </summary>
    EMCtlEvents _Events;
    public EMCtlEvents Events
    {
      get
      {
        if (_Events == null)
        {
          _Events = new EMCtlEvents(this);
        }

        return _Events;
      }
    }

    /// <summary>
    /// Removes only DocumentChanged subscribers; the document and view stay attached.
    /// </summary>
    public void BeginDestroy()
    {
      DocumentChanged = null;
    }

    #region attach view
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Sheet Sheet
    {
      // Null when there is no document; otherwise the document's current sheet.
      get
      {
        if (m_Document == null)
        {
          return null;
        }

        return m_Document.CurrentSheet;
      }
      set
      {
        // Compared with the last sheet handled, not with CurrentSheet. A null value leaves
        // CurrentSheet unchanged but still runs UpdateView.
        if (m_LastActiveSheet == value)
        {
          return;
        }

        if (value != null)
        {
          m_Document.CurrentSheet = value;
        }

        UpdateView();
      }
    }

    /// <summary>
    /// The flag stops a re-entrant DetachView when the document raises this during the control's
    /// own AttachView or DetachView.
    /// </summary>
    private void EasymapControl_ViewStateChanged(object sender, EventArgs e)
    {
      if (!m_AttachingView)
      {
        DetachView();
      }
    }

    /// <summary>
    /// Container, index and ShowAddTab hold the tab control's original parent, child index and
    /// add-tab setting so DetachView can restore them.
    /// </summary>
    private BriveVik.Easymap.Controls.Controls.ITabControl m_AttachedControl;
    private Control m_AttachedControlContainer;
    private int m_AttachedControlContainerIndex;
    private bool m_AttachedControlShowAddTab;
    private bool m_AttachingView;
    private Document m_AttachedDocument;

    /// <summary>
    /// The try/finally resets m_AttachingView on the early returns as well.
    /// </summary>
    private void AttachView()
    {
      m_AttachingView = true;
      try
      {
        if (this.Document == null)
        {
          return;
        }

        if (this.Document.EMDocument == null || this.Document.EMDocument.Form == null)
        {
          return;
        }

        System.Windows.Forms.Control ctl;
        ITabControl ti;

        ti = ((IEMMainForm)this.Document.EMDocument.Form).TabControl;
        ctl = ti.Control;

        m_AttachedControl = ti;

        m_AttachedControl.ShowTabs = ShowTabs;

        // The form's add-tab setting is saved and forced off while hosted here.
        m_AttachedControlShowAddTab = m_AttachedControl.ShowAddTab;
        m_AttachedControl.ShowAddTab = false;

        // Parent and index are read before Remove below; afterwards the control would no longer be
        // in that collection.
        m_AttachedControlContainer = ctl.Parent;
        m_AttachedControlContainerIndex = m_AttachedControlContainer.Controls.IndexOf(ctl);

        ((IDocumentViewState)this.Document.EMDocument).AttachView(this);
        m_AttachedDocument = this.Document;

        m_AttachedControlContainer.Controls.Remove(ctl);

        panelContent.Controls.Add(ctl);

        ctl.Dock = System.Windows.Forms.DockStyle.Fill;
      }
      finally
      {
        m_AttachingView = false;
      }
    }

    /// <summary>
    /// Does nothing when no tab control is attached.
    /// </summary>
    private void DetachView()
    {
      m_AttachingView = true;
      try
      {
        if (m_AttachedControl == null || m_AttachedControlContainer == null)
        {
          return;
        }

        panelContent.Controls.Clear();

        m_AttachedControlContainer.Controls.Add(m_AttachedControl.Control);
        // Re-inserting at the saved index restores its original order among the container's
        // children.
        m_AttachedControlContainer.Controls.SetChildIndex(m_AttachedControl.Control, m_AttachedControlContainerIndex);

        // ShowTabs goes back to true, not to a saved value; ShowAddTab gets its saved value.
        m_AttachedControl.ShowTabs = true;
        m_AttachedControl.ShowAddTab = m_AttachedControlShowAddTab;

        m_AttachedControl.Control.Dock = System.Windows.Forms.DockStyle.Fill;

        m_AttachedControl = null;
        m_AttachedControlContainer = null;

        // Fields are cleared before the document is told, so the control counts as detached
        // whatever DetachView triggers.
        var attachedDoc = m_AttachedDocument;
        m_AttachedDocument = null;
        if ((attachedDoc != null) && (attachedDoc.EMDocument != null))
        {
          ((IDocumentViewState)attachedDoc.EMDocument).DetachView(this);
        }
      }
      finally
      {
        m_AttachingView = false;
      }
    }

    /// <summary>
    /// Routes through Form_ActivePageChanged with a null sender; skipped in the designer, during
    /// construction and while a view is being attached or detached.
    /// </summary>
    public void UpdateView()
    {
      if (DesignMode || _Construct)
      {
        return;
      }
      if (m_AttachingView)
      {
        return;
      }

      Form_ActivePageChanged(null, EventArgs.Empty);
    }

    /// <summary>
    /// Detach comes first so the previous document's tab control goes home before the new one is
    /// taken.
    /// </summary>
    void ReAttach()
    {
      if (DesignMode || _Construct)
      {
        return;
      }
      if (m_AttachingView)
      {
        return;
      }

      DetachView();
      AttachView();
    }
    #endregion attach view

    #region Properties
    /// <summary>
    /// ReadOnly, Selectable and ShowProperties reach the active sheet at once and are reapplied to
    /// each sheet that becomes active.
    /// </summary>
    private bool m_ReadOnly;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ReadOnly
    {
      get { return m_ReadOnly; }
      set
      {
        if (m_ReadOnly == value)
        {
          return;
        }

        m_ReadOnly = value;
        if (Sheet != null)
        {
          Sheet.ReadOnly = value;
        }

        UpdateToolbar();
      }
    }

    /// <summary>
    /// Also pushed to the hosted tab control when one is attached.
    /// </summary>
    private bool m_ShowTabs;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowTabs
    {
      get { return m_ShowTabs; }
      set
      {
        if (m_ShowTabs == value)
        {
          return;
        }

        m_ShowTabs = value;
        if (m_AttachedControl != null)
        {
          m_AttachedControl.ShowTabs = m_ShowTabs;
        }

        UpdateView();
      }
    }

    /// <summary>
    /// Unlike the per-sheet flags, this applies to every sheet of the current document.
    /// </summary>
    private bool m_ShowWorkspace;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowWorkspace
    {
      get { return m_ShowWorkspace; }
      set
      {
        if (m_ShowWorkspace == value)
        {
          return;
        }

        m_ShowWorkspace = value;
        InternalShowWorkspace(m_Document, value);
      }
    }

    private void InternalShowWorkspace(Document doc, bool show)
    {
      if (doc == null)
      {
        return;
      }

      foreach (Sheet sht in doc.Sheets)
      {
        sht.ShowWorkspace = show;
      }
    }

    private bool m_Selectable;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Selectable
    {
      get { return m_Selectable; }
      set
      {
        if (m_Selectable == value)
        {
          return;
        }

        m_Selectable = value;
        if (Sheet != null)
        {
          Sheet.Selectable = value;
        }

        UpdateToolbar();
      }
    }

    private bool m_ShowProperties;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowProperties
    {
      get { return m_ShowProperties; }
      set
      {
        if (m_ShowProperties == value)
        {
          return;
        }

        m_ShowProperties = value;
        if (Sheet != null)
        {
          Sheet.ShowProperties = value;
        }

        UpdateToolbar();
      }
    }

    private bool m_ShowToolbar;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowToolbar
    {
      get { return m_ShowToolbar; }
      set
      {
        if (m_ShowToolbar == value)
        {
          return;
        }

        m_ShowToolbar = value;
        UpdateToolbar();
      }
    }

    /// <summary>
    /// ToolStripItem.Visible reads false while toolStrip1 is hidden, so the getter can return false
    /// after true was set.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowSaveAsButton
    {
      get
      {
        return toolSaveAs.Visible;
      }
      set
      {
        toolSaveAs.Visible = value;
        toolStripSeparatorSave.Visible = value;
      }
    }

    /// <summary>
    /// Exposes the strip so hosts can change its items.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ToolStrip ToolStrip
    {
      get { return toolStrip1; }
    }
    #endregion Properties

    #region toolbars
    private void UpdateToolbar()
    {
      if (DesignMode || _Construct)
      {
        return;
      }

      UpdateToolbar2();
    }

    /// <summary>
    /// The strip shows only with ShowToolbar on and a current sheet present. Select-mode entries
    /// follow Selectable, but pick stays enabled; pan and zoom are checked from the map view's
    /// mode.
    /// </summary>
    private void UpdateToolbar2()
    {
      toolStrip1.Visible = ShowToolbar && (m_Document != null) && (m_Document.CurrentSheet != null);
      if (!toolStrip1.Visible)
      {
        return;
      }

      toolSelectPolygon.Enabled = Selectable;
      toolSelectRadius.Enabled = Selectable;
      toolSelectRectangle.Enabled = Selectable;

      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      toolPan.Checked = m_Document.CurrentSheet.MapView.CurrentMode == MapView.CurrentModeEnum.Pan;
      toolZoom.Checked = m_Document.CurrentSheet.MapView.CurrentMode == MapView.CurrentModeEnum.Zoom;
    }
    #endregion toolbars

    /// <summary>
    /// The sheet whose ViewChanged is subscribed and whose flags were overridden; the m_Old fields
    /// hold that sheet's own values.
    /// </summary>
    Sheet m_LastActiveSheet;
    private bool m_OldReadOnly;
    private bool m_OldSelectable;
    private bool m_OldShowProperties;

    /// <summary>
    /// Example: sheet A has ReadOnly false and the control has true; A is set to true while active
    /// and gets false back when B becomes active. ShowWorkspace is pushed but not saved.
    /// </summary>
    private void Form_ActivePageChanged(object sender, System.EventArgs e)
    {
      // Same sheet as before: only the toolbar is refreshed.
      if ((m_Document != null) && (m_LastActiveSheet == m_Document.CurrentSheet))
      {
        UpdateToolbar();
        return;
      }

      if (m_LastActiveSheet != null)
      {
        m_LastActiveSheet.ViewChanged -= this.viewChanged;
        m_LastActiveSheet.ReadOnly = m_OldReadOnly;
        m_LastActiveSheet.Selectable = m_OldSelectable;
        m_LastActiveSheet.ShowProperties = m_OldShowProperties;
        m_LastActiveSheet = null;
      }

      m_LastActiveSheet = (m_Document == null ? null : m_Document.CurrentSheet);
      if (m_LastActiveSheet != null)
      {
        m_LastActiveSheet.ViewChanged += new EventHandler(this.viewChanged);
        m_OldReadOnly = m_LastActiveSheet.ReadOnly;
        m_OldSelectable = m_LastActiveSheet.Selectable;
        m_OldShowProperties = m_LastActiveSheet.ShowProperties;
        m_LastActiveSheet.ReadOnly = m_ReadOnly;
        m_LastActiveSheet.Selectable = m_Selectable;
        m_LastActiveSheet.ShowProperties = m_ShowProperties;
        m_LastActiveSheet.ShowWorkspace = m_ShowWorkspace;
      }

      UpdateToolbar();
    }

    /// <summary>
    /// Keeps the pan and zoom check states in line with mode changes made in the map view.
    /// </summary>
    private void viewChanged(object sender, System.EventArgs e)
    {
      UpdateToolbar();
    }

    /// <summary>
    /// Also wired to the split button's own click. Like every handler below, it does nothing
    /// without a current sheet.
    /// </summary>
    private void toolSelectPick_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      m_Document.CurrentSheet.MapView.SetDefaultMode();
    }

    private async void toolSelectRadius_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      await m_Document.CurrentSheet.MapView.SetSelectRadiusModeAsync();
    }

    private async void toolSelectRectangle_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      await m_Document.CurrentSheet.MapView.SetSelectRectModeAsync();
    }

    private async void toolSelectPolygon_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      await m_Document.CurrentSheet.MapView.SetSelectPolyModeAsync();
    }

    private void toolPan_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      m_Document.CurrentSheet.MapView.SetPanMode();
    }

    private void toolZoom_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      m_Document.CurrentSheet.MapView.SetZoomMode();
    }

    private void toolZoomSelected_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      m_Document.CurrentSheet.MapView.ZoomSelection();
    }

    private void toolZoomAll_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      m_Document.CurrentSheet.MapView.ZoomAll();
    }

    private void toolZoomIn_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      m_Document.CurrentSheet.MapView.ZoomIn();
    }

    private void toolZoomOut_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null) || (m_Document.CurrentSheet == null))
      {
        return;
      }

      m_Document.CurrentSheet.MapView.ZoomOut();
    }

    /// <summary>
    /// The file name is restored in finally, so after a save-as, or a failed save, the document
    /// keeps its original file name.
    /// </summary>
    private void toolSaveAs_Click(object? sender, EventArgs e)
    {
      if ((m_Document == null))
      {
        return;
      }

      var orig = m_Document.Filename;
      try
      {
        m_Document.Save(true);
      }
      finally
      {
        m_Document.Filename = orig;
      }
    }

    /// <summary>
    /// Subscribers are removed first, so setting Document to null raises no DocumentChanged;
    /// clearing Sheet and Document unhooks the sheet and document and returns the tab control
    /// before the components are disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      DocumentChanged = null;
      this.Sheet = null;
      this.Document = null;
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }
  }
}
