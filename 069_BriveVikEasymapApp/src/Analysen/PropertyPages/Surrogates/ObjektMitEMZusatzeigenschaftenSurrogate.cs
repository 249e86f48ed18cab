/*
 * Shows an analysis in a property grid together with EM-specific visibility, scaling, group,
 * report and comment settings. InnerDetails carries the wrapped details object. When the analysis
 * already has a layer, most properties read and write that layer directly. When it has none yet,
 * the constructor builds temporary scaling and visibility controllers and listens for
 * AnalyseLayerCreated. The handler then copies those controllers and the stored comment onto the
 * new layer. The Condition strings in the attributes name the Show… properties, which hide entries
 * that do not apply.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Design;

namespace BriveVik.Easymap.App.Analysen.PropertyPages.Surrogates
{
  /// <summary>
  /// Fügt EM-Spezifische Eigenschaften hinzu, u.A:
  /// Skaliersteuerung über CustomSignatureScalingController
  /// Sichtbarkeitssteuerung über CustomVisibilityController
  /// Gruppen-Sichtbarkeit
  /// </summary>
  [DefaultResourceClass(typeof(Analysen_PropertyPages_Resources))]
  class ObjektMitEMZusatzeigenschaftenSurrogate:IWindowlessComponentSurrogate
  {
    static ObjektMitEMZusatzeigenschaftenSurrogate()
    {
      // Runs once per type, before the first instance, so the type description provider knows this
      // class before any grid describes it.
      LtPropertySpecTypeDescriptionProvider.Register(typeof(ObjektMitEMZusatzeigenschaftenSurrogate));
    }

    Maps.Analysis.Analysis m_a;
    /// <summary>
    /// Set only when the analysis had no layer at construction, and then kept for the object's
    /// lifetime.
    /// </summary>
    BriveVik.WindowlessComponents.ICustomSignatureScalingController m_tempScalController;
    BriveVik.WindowlessComponents.ICustomVisibilityController m_tempVisController;
    /// <summary>
    /// Grid wrapper around the visibility controller. It stays null when there is no
    /// DisplayRangeSettings controller, so the nested entry shows nothing.
    /// </summary>
    Easymap.Controls.WindowlessComponents.DisplayRangeSettingsSurrogate m_visControllerSurrogate;
    /// <summary>
    /// Cached so that a comment edited before the layer exists can be applied later.
    /// </summary>
    string m_comment;

    public ObjektMitEMZusatzeigenschaftenSurrogate(Doc.EMDocument doc, Maps.Analysis.Analysis a, object innerDetailsObject)
    {
      m_a = a;
      InnerDetails = innerDetailsObject;

      DisplayRangeSettings visController = null;

      if (m_a.AnalyseLayer != null)
      {
         // Only a DisplayRangeSettings controller gets a surrogate. Other controller types leave
         // visController null.
         visController = m_a.AnalyseLayer.CustomVisibilityController as DisplayRangeSettings;
        m_comment = m_a.AnalyseLayer.Comment;
      }

      // Without a layer, ShowCustomVisibilityController is always true.
      // ShowCustomSignatureScalingController then depends only on the analysis type.
      if (m_a.AnalyseLayer == null)
      {

        #region Temporärer Skalierungs- und Sichtbarkeitscontroller

        if (ShowCustomSignatureScalingController)
        {
          DefaultScaleController scalController = new DefaultScaleController();

          if (m_a is ILayerBoundPointAnalysis)
          {
            // Only layer-bound point analyses take the document's adaption weight. Other analyses
            // keep the controller's own value.
            scalController.SignatureScaleAdaptionWeight = doc.DocumentSettings.SignatureScaleAdaptionWeight; // hack
          }

          m_tempScalController = scalController;
        }

        if (ShowCustomVisibilityController)
        {
          DisplayRangeSettings tempVisController = new BriveVik.Easymap.Controls.WindowlessComponents.DisplayRangeSettings();
          // default Zoombereichsetzung übernehmen
          tempVisController.Enabled = doc.DocumentSettings.EnableZoomDependentVisibilities;
          m_tempVisController = tempVisController;
          visController = tempVisController;
        }

        #endregion

        // Subscribed only when there is no layer yet. The handler removes itself after the first
        // call.
        m_a.AnalyseLayerCreated += new EventHandler(m_a_AnalyseLayerCreated);
      }

      if (visController != null)
      {
        m_visControllerSurrogate = new BriveVik.Easymap.Controls.WindowlessComponents.DisplayRangeSettingsSurrogate(visController);
      }
    }

    [LtNestedObject]
    public object InnerDetails { get; set; }

    #region EM-spezifische Eigenschaften

    #region Darstellungsbereich

    protected virtual bool ShowCustomVisibilityController
    {
      // True without a layer, because a temporary controller is created in that case, or when the
      // layer has its own controller.
      get { return m_a.AnalyseLayer == null || m_a.AnalyseLayer.CustomVisibilityController != null; }
    }

    [CategoryRes("Cat_Sichtbarkeit", 20)]
    [LtNestedObject(Condition = "ShowCustomVisibilityController")]
    public object CustomVisibilityController
    {
      get { return m_visControllerSurrogate; }
    }


    #endregion Darstellungsbereich
    #region Report-Sichtbarkeit

    [LTPropertyRes("ShowInReportumgebung", Order=15, Condition = "ShowShowIfPartialReportUmgebung")]
    [CategoryRes("Cat_Sichtbarkeit", 20)]
    [TypeConverter(typeof(ShowInReportUmgebungConverter))]
    public bool ShowIfPartialReportUmgebung
    {
      get
      {
        // Without a report-aware layer, the getter reports true and the setter discards the value.
        if (ReportVisibilityEx == null) return true;
        return ReportVisibilityEx.ShowIfPartialReportUmgebung;
      }
      set
      {
        if (ReportVisibilityEx != null)
          ReportVisibilityEx.ShowIfPartialReportUmgebung = value;
      }
    }

    #endregion
    #region Kommentar

    [LTPropertyRes("Kommentar", Order=14)]
    [CategoryRes("Misc", 19)]
    [TypeConverter(typeof(MultilineTextConverter))]
    [Editor(typeof(MultilineTextEditorWinforms), typeof(LTTypeEditor))]
    public string Comment
    {
      get { return m_comment; }
      set
      {
        m_comment = value;
        // Before the layer exists, ApplyComment does nothing. The value reaches the layer through
        // the creation handler.
        this.ApplyComment();
      }
    }

    #endregion
    #region private

    private void ApplyComment()
    {
      if (m_a == null || m_a.AnalyseLayer == null)
        return;

      m_a.AnalyseLayer.Comment = m_comment;
    }
    private void ApplyTempControllerToLayer()
    {
      if (m_a == null || m_a.AnalyseLayer == null)
        return;

      // Both fields are copied as they are, so a controller not created during construction is
      // copied as null.
      m_a.AnalyseLayer.CustomSignatureScalingController = m_tempScalController;
      m_a.AnalyseLayer.CustomVisibilityController = m_tempVisController;
    }

    #endregion

    #region Für EM relevante Eigenschaften: AnalyseLayer Wrappers

    #region Darstellungbereich

    private bool ShowGroupExclusive
    {
      get
      {
        // Also governs GroupUniform, which uses the same condition.
        return (m_a.AnalyseLayer is IVisibilityGroup);
      }
    }

    #region Exclusive-Gruppen

    [LTPropertyRes("GroupExclusive", Order = 40, Condition = "ShowGroupExclusive")]
    [CategoryRes("Cat_Sichtbarkeit", 20)]
    [TypeConverter(typeof(GroupExclusiveConverter))]
    public string GroupExclusive
    {
      get
      {
        IVisibilityGroup ivg = m_a.AnalyseLayer as IVisibilityGroup;
        // Returns null when the layer is missing or does not implement IVisibilityGroup. The
        // setter then ignores the value.
        return (ivg != null) ? ivg.GroupExclusive : null;
      }
      set
      {
        if (m_a.AnalyseLayer is IVisibilityGroup)
          ((IVisibilityGroup)m_a.AnalyseLayer).GroupExclusive = value;
      }
    }

    #endregion
    #region Uniform-Gruppen

    [LTPropertyRes("GroupUniform", Order = 41, Condition = "ShowGroupExclusive")]
    [CategoryRes("Cat_Sichtbarkeit", 20)]
    [TypeConverter(typeof(GroupUniformConverter))]
    public string GroupUniform
    {
      get
      {
        IVisibilityGroup ivg = m_a.AnalyseLayer as IVisibilityGroup;
        return (ivg != null) ? ivg.GroupUniform : null;
      }
      set
      {
        var vg = m_a.AnalyseLayer as IVisibilityGroup;
        if (vg != null) vg.GroupUniform = value;
      }
    }
    #endregion

    #endregion
    #region CustomSignatureScalingController

    protected virtual bool ShowCustomSignatureScalingController
    {
      get
      {
        // With a layer, only its own controller matters. The type checks below apply only before
        // the layer exists.
        if (m_a.AnalyseLayer != null)
          return m_a.AnalyseLayer.CustomSignatureScalingController != null;
        // Für Vektorenschaffende der Flächenfärbung is Scaling nich gut.
        if (m_a is Maps.Analysis.Mapbased.Flaechenfaerbung) return false;
        if (m_a is Rasteranalyse) return false;
        if (m_a is Isolinienanalyse) return false;

        return true;
      }
    }

    [CategoryRes("Cat_Sichtbarkeit", 20)]
    [LtNestedObject(Condition = "ShowCustomSignatureScalingController")]
    public ICustomSignatureScalingController CustomSignatureScalingController
    {
      get
      {
        // The temporary controller takes precedence even after layer creation. By then the layer
        // holds the same instance, so both paths agree.
        if (m_tempScalController != null) return m_tempScalController;

        WindowlessComponent c = m_a == null ? null : m_a.AnalyseLayer; // analyse layer may be null
        if (c != null)
          return c.CustomSignatureScalingController;
        return null;
      }
    }
    #endregion
    #region CustomVisibilityController

    #region AllgemeinerSichtbarkeitsbereich

    protected virtual bool ShowCustomVisibility
    {
      get
      {
        // Shown only when the layer has a visibility controller and does not inherit one. A
        // missing layer makes the ?? true fallback hide the entry.
        return (m_a?.AnalyseLayer?.CustomVisibilityController != null) &&
        !(m_a?.AnalyseLayer?.InheritCustomVisibilityController ?? true);
      }
    }


    [LTPropertyRes("Generell", Order = 0, Condition = "ShowCustomVisibility")]
    [CategoryRes("Cat_Sichtbarkeit", 20)]
    [TypeConverter(typeof(CustomVisibilityConverter))]
    public CustomVisibility CustomVisibility
    {
      set
      {
        // Dereferences AnalyseLayer without a check. ShowCustomVisibility keeps this property
        // hidden unless a layer exists.
        switch (value)
        {
          case CustomVisibility.Always:
            // Always turns off a DefaultScaleVisibilityController so its range stops applying.
            // Other controller types are left untouched.
            if (m_a.AnalyseLayer.CustomVisibilityController is DefaultScaleVisibilityController)
              ((DefaultScaleVisibilityController)m_a.AnalyseLayer.CustomVisibilityController).Enabled = false;
            m_a.AnalyseLayer.Visible = true;
            break;
          case CustomVisibility.Never:
            m_a.AnalyseLayer.Visible = false;
            break;
          case CustomVisibility.Custom:
            if (m_a.AnalyseLayer.CustomVisibilityController is DefaultScaleVisibilityController)
              ((DefaultScaleVisibilityController)m_a.AnalyseLayer.CustomVisibilityController).Enabled = true;
            m_a.AnalyseLayer.Visible = true;
            break;
        }
      }

      get
      {
        // Order matters here. An invisible layer reads as Never whatever its controller says. A
        // visible layer with an enabled controller reads as Custom. A visible layer whose
        // controller is disabled reads as Always.
        if (m_a?.AnalyseLayer?.Visible == false)
          return CustomVisibility.Never;
        if (m_a?.AnalyseLayer?.CustomVisibilityController?.Enabled == true)
          return CustomVisibility.Custom;

        return CustomVisibility.Always;
      }
    }

    #endregion Darstellungsbereich
    #region Reportumgebung


    public IReportVisibilityEx ReportVisibilityEx
    {
      get
      {
        // Null when there is no layer or the layer does not implement IReportVisibilityEx. This
        // also hides ShowIfPartialReportUmgebung.
        if (m_a != null && m_a.AnalyseLayer != null)
          return m_a.AnalyseLayer as IReportVisibilityEx;
        return null;
      }
    }

    protected virtual bool ShowShowIfPartialReportUmgebung { get { return ReportVisibilityEx != null; } }


    #endregion

    #endregion
    #endregion Für EM relevante Eigenschaften
    #region Event-Handler

    void m_a_AnalyseLayerCreated(object sender, EventArgs e)
    {
      // Unsubscribes first so the copy runs only for the first layer created.
      m_a.AnalyseLayerCreated -= new EventHandler(m_a_AnalyseLayerCreated);

      // Temporary controllers are copied before the comment.
      this.ApplyTempControllerToLayer();
      this.ApplyComment();
    }

    #endregion

    #endregion EM-spezifische Eigenschaften
    #region IWindowlessComponentSurrogate Members

    public BriveVik.WindowlessComponents.WindowlessComponent GetWindowlessComponent()
    {
      // Returns null while the analysis has no layer.
      return m_a?.AnalyseLayer;
    }

    #endregion
  }
}
