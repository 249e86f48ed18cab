/*
 * Wizard page for choosing the key column of each physical layer and editing its plural entity
 * name. SetGeographicLayers collects the distinct logical layers that support key selection,
 * groups them by map file and physical-layer name, and fills one grid row per group. Finish writes
 * each row's chosen key and name back to every layer of that group and derives a singular name
 * when the naming service can. SetGeographicLayers has to run before Finish, which relies on the
 * affected layers and on the row tags.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Services;

namespace BriveVik.Easymap.App.Dialogs.SelectKeyColumns
{
    public partial class PageSelectKeyColumns : WizardPage
    {
        List<GeographicLayer> m_affectedLayers = new List<GeographicLayer>();

        /// <summary>
        /// Default column indexes; the constructor replaces the name and key indexes with those of
        /// the designer columns.
        /// </summary>
        int COL_NAME = 0;
        int COL_KEYS = 1;
        int COL_BEZ = 2;

        public PageSelectKeyColumns()
        {
            InitializeComponent();

            dataGridView1.DefaultDataError();

            COL_NAME = ColumnName.Index;
            COL_KEYS = ColumnKeys.Index;
        }

        /// <summary>
        /// One grid row: all logical layers that share one physical layer.
        /// </summary>
        class _Entry
        {
            public string caption;
            public List<IHasSelectableKeyColumn> iHasSelCols = new List<IHasSelectableKeyColumn>();
        }

        public bool SomethingToSelect { get; private set; }

        protected void InitListView(System.Collections.IEnumerable value)
        {
            dataGridView1.Rows.Clear();
            SomethingToSelect = false;

            foreach (_Entry e in value)
            {
                // The group's first layer supplies the offered names, the default key and the
                // caption for the whole row.
                var ctrl = e.iHasSelCols[0];

                int index = dataGridView1.Rows.Add();
                var r = dataGridView1.Rows[index];

                var cmb = r.Cells[COL_KEYS] as DataGridViewComboBoxCell;

                var defaultKey = ctrl.KeyColumnName;
                // A preferred key replaces the current key only when it is non-empty.
                if (ctrl.SupportsPreferredKeyColumn)
                {
                    // wenn es eine bevorzugte Schlüsselspalte gibt, dann nimmt man die
                    var preferredKey = ctrl.GetPreferredKeyColumnName();
                    if (!string.IsNullOrEmpty(preferredKey))
                    {
                        defaultKey = preferredKey;
                    }
                }

                foreach (var name in ctrl.AvalailableKeyColumnNames)
                {
                    cmb.Items.Add(name);
                    // The first name offered becomes the value until the default key is seen, so
                    // an unset cell never stays null while names exist.
                    if (name == defaultKey || cmb.Value == null)
                    {
                        cmb.Value = name;
                    }

                    //entweder es gibt eine Wahlmöglichkeit, oder nicht
                    SomethingToSelect |= cmb.Items.Count > 1;
                }

                var caption = ctrl.ToString();
                var logLayer = ctrl as ILogicalLayer;
                if (logLayer != null)
                {
                    // If the physical layer's name cannot be read, the caption stays
                    // ctrl.ToString().
                    try
                    {
                        caption = logLayer.PhysicalLayer.Name;
                    }
                    catch { }
                }
                r.Cells[COL_NAME].Value = caption;

                // The tag links the row to its entry, so Finish can write back to every layer of
                // the group.
                r.Tag = e;

                var editable = ctrl as IHasEditableEntityNames;
                var cell = r.Cells[COL_BEZ] as DataGridViewTextBoxCell;

                // The name cell is editable only for a logical layer that supports editable names
                // and has a non-empty caption.
                var ok = editable != null && logLayer != null && !string.IsNullOrEmpty(caption);
                cell.ReadOnly = !ok;
                cell.Value = logLayer.GetEntityName(EntityNameArgs.Plural);
            }
        }

        /// <summary>
        /// Builds the grouping key "file#name", so map file a.map with layer Roads gives
        /// "a.map#Roads". It returns null when there is no physical map, and SetGeographicLayers
        /// leaves such layers out.
        /// </summary>
        static string GetPhysicalLayerKey(IPhysicalLayer pl)
        {
            var pm = pl?.PhysicalMap;

            if (pm is null)
            {
                return null;
            }

            return pm.Filename + "#" + pl.Name;
        }

        public bool SetGeographicLayers(IEnumerable<GeographicLayer> gls)
        {
            // welche LogicalLayer sind betroffen?
            var l = new List<ILogicalLayer>();

            m_affectedLayers.Clear();
            foreach (var g in gls)
            {
                // Null entries are skipped. Every other geographic layer is kept for Finish, even
                // when its logical layer is a duplicate or lacks key selection.
                if (g != null)
                {
                    if (!l.Contains(g.LogicalLayer))
                    {
                        if (g.LogicalLayer is IHasSelectableKeyColumn)
                        {
                            l.Add(g.LogicalLayer);
                        }
                    }
                    m_affectedLayers.Add(g);
                }
            }

            // Gruppieren nach IPhysicalLayer

            Dictionary<string, _Entry> d = new Dictionary<string, _Entry>();
            foreach (var ll in l)
            {
                var caption = ll.GetEntityName(EntityNameArgs.Plural);
                var key = GetPhysicalLayerKey(ll.PhysicalLayer);
                if (key == null)
                {
                    continue;
                }
                // The first layer with a given key creates the entry, and later layers with the
                // same key join it.
                if (!d.TryGetValue(key, out var e))
                {
                    e = new _Entry();
                    e.caption = caption;
                    d[key] = e;
                }
                e.iHasSelCols.Add(ll as IHasSelectableKeyColumn);
            }

            InitListView(d.Values);

            // Reports whether any row was produced.
            return d.Count > 0;
        }

        public override bool Finish()
        {
            //get a layer naming support from one of the layer physical maps
            var naming = m_affectedLayers.FirstOrDefault().GetService<ILayerNamingSupport>();
            TraceHelper.Assert(naming != null);

            foreach (DataGridViewRow dr in dataGridView1.Rows)
            {
                var cmb = dr.Cells[COL_KEYS] as DataGridViewComboBoxCell;
                var entry = dr.Tag as _Entry;

                foreach (var ctrl in entry.iHasSelCols)
                {
                    // An empty combo cell sets a null key column name.
                    ctrl.KeyColumnName = cmb.Value?.ToString();

                    var editable = ctrl as IHasEditableEntityNames;
                    if (editable != null)
                    {
                        //from cell value
                        var plural = dr.Cells[COL_BEZ].Value.ToString();

                        editable.SetEntityName(EntityNameArgs.Plural, plural);
                        // The singular is derived from the plural only when the naming service
                        // supports that.
                        if (naming != null && naming.SupportsPluralToSingular())
                        {
                            //from plural
                            var singular = naming.PluralToSingular(plural);
                            editable.SetEntityName(EntityNameArgs.Singular, singular);
                        }
                    }
                }
            }

            Telemetry.LogAction("SelectKeyColumns");
            return base.Finish();
        }
    }
}
