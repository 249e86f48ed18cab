/*
 * Lets the user pick a location layer that belongs to the current district structure and tick
 * which of its locations the optimisation should use. Setting Struktur fills the combo box with
 * the layers StructuralTree reports as directly dependent, filtered by its NurStandorte and
 * KeineGeloeschten helpers, and preselects one. The combo's SelectedItemChanged handler rebuilds
 * the grid with one row per location. OnEnterPage restores the ticks, OnCheckCanExitPage demands
 * at least one, and OnExitPage writes the layer, locations, districts and count back into the
 * wizard options. A counter mutes per-cell statistic updates during bulk changes, followed by a
 * single refresh.
 */
using BriveVik.Classify;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Localization;
using BriveVik.Data.Providers;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Providers;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Lt;
using SystemColors = System.Drawing.SystemColors;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
  public partial class PageAskLocationSet : BasicPage
  {
    /// <summary>
    /// District structure given through Struktur; it is the key into
    /// Optimierungswizard.LocationStructures and Optionen.EbenenOptionen.
    /// </summary>
    private AggregationStructure m_astDistrikte;
    /// <summary>
    /// Last combo selection that had at least one element; it is restored when the user picks a
    /// null or empty layer.
    /// </summary>
    private object m_lastValidItem;
    /// <summary>
    /// True until the first OnEnterPage, which ticks every editable row instead of restoring a
    /// saved selection.
    /// </summary>
    bool m_bFirstActivation = true;
    /// <summary>
    /// Nesting counter; while it is above zero, CellValueChanged does not recompute the statistic.
    /// </summary>
    int m_nIgnoreCellValueChanged = 0;

    public PageAskLocationSet()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Predicate used to preselect the first layer that actually has elements.
    /// </summary>
    private bool NonEmtpy(IGeographicStructure gs)
    {
      return gs != null && gs.Elements.Count > 0;
    }

    public AggregationStructure Struktur
    {
      get
      {
        return m_astDistrikte;
      }
      set
      {
        // Must be assigned first, because GetDirectDependentLayers is called with this field as
        // soon as the query expression is built.
        m_astDistrikte = value;
        var query = from AggregationStructure a in
                    BriveVik.Maps.Aggregation.Physical.StructuralTree.KeineGeloeschten(
                    BriveVik.Maps.Aggregation.Physical.StructuralTree.NurStandorte(
                            BriveVik.Maps.Aggregation.Physical.StructuralTree.GetDirectDependentLayers(this.m_astDistrikte, Optimierungswizard.Document.AggregationStructureManager.Strukturen)))
                    select a;

        this.cbLocationSet.Descriptor = BriveVik.Maps.Aggregation.UI.UITypeDescriptor.StructuralUIDescriptor.Default;
        this.cbLocationSet.DataSource = query;
        AggregationStructure optimierteEbene;
        if (Optimierungswizard.LocationStructures.TryGetValue(m_astDistrikte, out optimierteEbene))
        {
          this.cbLocationSet.SelectedItem = optimierteEbene;
        }
        else
        {
          // With no stored layer, the first non-empty candidate is chosen; FirstOrDefault gives
          // null when none has elements.
          this.cbLocationSet.SelectedItem = query.Where(NonEmtpy).FirstOrDefault();
        }

        this.Caption = string.Format(this.locTextFmt_X_StandorteAuswaehlen.Value, Struktur.GetEntityName(EntityNameArgs.Cases));
      }
    }

    public AggregationStructure Locations
    {
      get
      {
        return this.cbLocationSet.SelectedItem as AggregationStructure;
      }
      set
      {
        this.cbLocationSet.SelectedItem = value;
      }
    }

    protected override void OnEnterPage()
    {
      base.OnEnterPage();

      // Wizard structures must be initialised before LocationStructures and EbenenOptionen are
      // read below.
      if (!Optimierungswizard.EbenenOptionenOk)
      {
        Optimierungswizard.InitStructure();
      }

      if (Optimierungswizard.LocationStructures.ContainsKey(Struktur))
        Locations = Optimierungswizard.LocationStructures[Struktur];

      // Clears every tick without muting events, so each change refreshes the statistic through
      // CellValueChanged.
      for (int i = 0; i < dgvSelektierteStandorte.Rows.Count; i++)
      {
        var cellCheckbox = dgvSelektierteStandorte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
        cellCheckbox.Value = false;
      }

      if (m_bFirstActivation)
      {
        SuspendCellValueChanged();
        for (int i = 0; i < dgvSelektierteStandorte.Rows.Count; i++)
        {
          var cellCheckbox = dgvSelektierteStandorte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
          if (!cellCheckbox.ReadOnly)
            cellCheckbox.Value = true;
        }
        ResumeCellValueChanged();
        m_bFirstActivation = false;
      }
      else
      {
        //Alle ausgewählten Standorte und dazugehörige Distrikte laden
        SuspendCellValueChanged();
        // Saved keys are matched against each row's Tag with object.Equals; read-only rows stay
        // unticked even if their key was saved.
        foreach (object itemKey in Optimierungswizard.Optionen.EbenenOptionen[Struktur].VerwendeteStandorte)
        {
          for (int i = 0; i < dgvSelektierteStandorte.Rows.Count; i++)
          {
            object rowKey = dgvSelektierteStandorte.Rows[i].Tag;
            if (object.Equals(itemKey, rowKey))
            {
              var cellCheckbox = dgvSelektierteStandorte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
              if (!cellCheckbox.ReadOnly)
                cellCheckbox.Value = true;
            }
          }
        }
        ResumeCellValueChanged();
      }

      UpdateSelStatistik();
    }

    /// <summary>
    /// Lazily yields the Tag (element key) of each ticked row, so every enumeration re-reads the
    /// grid.
    /// </summary>
    private IEnumerable<object> AusgewaehlteStandorte
    {
      get
      {
        for (int i = 0; i < dgvSelektierteStandorte.Rows.Count; i++)
        {
          var cellCheckbox = dgvSelektierteStandorte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
          if ((bool)cellCheckbox.Value)
            yield return dgvSelektierteStandorte.Rows[i].Tag;
        }
      }
    }

    protected override bool OnCheckCanExitPage(bool allowUI)
    {
      // Leaving requires at least one ticked location; the message is only shown when UI is
      // allowed.
      int anz = AusgewaehlteStandorte.Count();
      if (anz <= 0)
      {
        if (allowUI)
          MessageBox.Show(this.locTextMsgBitteEinenAuswaehlen);
        return false;
      }

      return base.OnCheckCanExitPage(allowUI);
    }

    protected override void OnExitPage()
    {
      base.OnExitPage();

      Optimierungswizard.LocationStructures[Struktur] = Locations;

      //Alle ausgewählten Standorte und dazugehörige Distrikte laden
      List<object> selectedLocations = AusgewaehlteStandorte.ToList();
      List<object> selectedDistricts = new List<object>();

      // Each location contributes only its first non-DBNull district, and one with none
      // contributes nothing. Distinct then merges districts shared by several locations, e.g.
      // three locations in two districts give two entries.
      foreach (object location in selectedLocations)
      {
        foreach (object district in Locations.DualReference.ContainedSegments(location))
        {
          if (district is System.DBNull)
            continue;

          selectedDistricts.Add(district);
          break;
        }
      }

      selectedDistricts = new List<object>(selectedDistricts.Distinct());

      Optimierungswizard.Optionen.EbenenOptionen[Struktur].VerwendeteStandorte = selectedLocations;
      Optimierungswizard.Optionen.EbenenOptionen[Struktur].VerwendeteDistrikte = selectedDistricts;
      // Counts locations, not districts: in that example the value is 3.
      Optimierungswizard.Optionen.EbenenOptionen[Struktur].AnzahlGebiete = (uint)selectedLocations.Count;
    }

    private void cbLocationSet_SelectedIndexChanged(object sender, EventArgs e)
    {
      AggregationStructure loc = this.cbLocationSet.SelectedItem as AggregationStructure;
      // Null or empty layers are rejected and the previous valid layer is put back.
      if (loc == null || loc.Elements.Count == 0)
      {
        System.Windows.Forms.MessageBox.Show(this.locTextKeineStandorteInDieserEbene.Value);
        this.cbLocationSet.SelectedItem = m_lastValidItem;
        return;
      }

      m_lastValidItem = this.cbLocationSet.SelectedItem;
      dgvSelektierteStandorte.Rows.Clear();
      ((ISupportInitialize)dgvSelektierteStandorte).BeginInit();

      // The layer over the selected structure supplies the location elements listed in the grid.
      DistrictLocationsLayer locLay = new DistrictLocationsLayer();
      locLay.Structure = Locations;
      // Cloned so greying disabled rows does not change the grid's default style.
      var lightGrayStyle = (DataGridViewCellStyle)dgvSelektierteStandorte.DefaultCellStyle.Clone();
      lightGrayStyle.BackColor = System.Drawing.SystemColors.Control;
      lightGrayStyle.ForeColor = SystemColors.GrayText;
      SuspendCellValueChanged();
      foreach (ILayerElement locEle in locLay.Elements)
      {
        var ele = locEle as AggregationStructureElement;
        if (ele == null)
          return;

        bool mapable = true;
        // Only both coordinates at zero count as having no position; lat 0 with lon 12 stays
        // mapable.
        if (ele.LocationLatProperty == 0 && ele.LocationLonProperty == 0)
        {
          mapable = false;
        }

        // A location whose PropSperrung does not allow everything is treated like an unmapped one.
        if (!ele.PropSperrung.AllAllowed)
        {
          mapable = false;
        };

        BriveVik.Drawing.Brush color;
        if (mapable)
          color = ele.PropFill;
        else
          color = BriveVik.Drawing.SystemBrushes.GrayText;

        // Values follow the column order: unticked checkbox, brush, key text, name. Tag keeps the
        // original key object for matching saved keys.
        int newRow = dgvSelektierteStandorte.Rows.Add(new object[] { false, color, locEle.Key.ToString(), ele.Name });
        dgvSelektierteStandorte.Rows[newRow].Tag = locEle.Key;

        // Read-only rows are skipped by SetCheckForAll and by the restore in OnEnterPage, so they
        // can never be selected.
        if (!mapable)
        {
          foreach (DataGridViewCell cell in dgvSelektierteStandorte.Rows[newRow].Cells)
          {
            cell.ReadOnly = true;
            cell.Style = lightGrayStyle;
          }
        }
      }
      ResumeCellValueChanged();

      UpdateSelStatistik();

      ((ISupportInitialize)dgvSelektierteStandorte).EndInit();
    }

    /// <summary>
    /// Calls may nest; each must be paired with ResumeCellValueChanged.
    /// </summary>
    private void SuspendCellValueChanged()
    {
      m_nIgnoreCellValueChanged++;
    }

    private void ResumeCellValueChanged()
    {
      m_nIgnoreCellValueChanged--;
    }


    /// <summary>
    /// Events are muted while ticking so the statistic is computed once instead of once per row.
    /// </summary>
    private void SetCheckForAll(bool b)
    {
      SuspendCellValueChanged();
      for (int i = 0; i < dgvSelektierteStandorte.Rows.Count; i++)
      {
        var cellCheckbox = dgvSelektierteStandorte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
        if (!cellCheckbox.ReadOnly)
          cellCheckbox.Value = b;
      }
      ResumeCellValueChanged();

      UpdateSelStatistik();
    }

    private void btnMarkAll_Click(object sender, EventArgs e)
    {
      SetCheckForAll(true);
    }

    private void btnMarkNone_Click(object sender, EventArgs e)
    {
      SetCheckForAll(false);
    }

    private void dgvSelektierteStandorte_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if (m_nIgnoreCellValueChanged > 0)
        return;

      UpdateSelStatistik();
    }

    /// <summary>
    /// Commits the checkbox edit at once so CellValueChanged fires on the click, not only when the
    /// cell loses focus.
    /// </summary>
    private void dgvSelektierteStandorte_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      dgvSelektierteStandorte.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    /// <summary>
    /// Passes total rows and ticked rows to the label's format, e.g. 12 rows with 4 ticked give
    /// (12, 4).
    /// </summary>
    private void UpdateSelStatistik()
    {
      labelStatistikDerAuswahl.SetParameters(new object[] { dgvSelektierteStandorte.RowCount, AusgewaehlteStandorte.Count() });
    }
  }
}
