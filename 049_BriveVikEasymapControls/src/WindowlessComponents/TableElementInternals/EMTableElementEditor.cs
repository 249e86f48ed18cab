/*
 * Table element editor that adds three image-only toolbar buttons: column settings, filter and
 * remove filter. Each click creates a short-lived PageTableElementSettings, points it at the
 * edited element and delegates the action to it. The same helper decides whether remove-filter is
 * enabled whenever the toolbar is updated.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors;
using BriveVik.Drawing;

namespace BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals
{
    internal class EMTableElementEditor : TableElementEditor
    {
        private XamlToolStripButton m_btnSpalteneigenschaften;
        private XamlToolStripButton m_btnFilter;
        private LocalizedText localizedTextSpalteneigenschaften;
        private LocalizedText localizedTextFilter;
        private LocalizedText localizedTextFilterEntfernen;
        private System.ComponentModel.IContainer components;
        private XamlToolStripButton m_btnFilterEntfernen;

        /// <summary>
        /// InitializeComponent must run first, because AddToolstripButtons reads button texts from
        /// the localized text components it creates.
        /// </summary>
        public EMTableElementEditor()
        {
            InitializeComponent();

            AddToolstripButtons();
        }

        /// <summary>
        /// The button texts serve as labels and tooltips only, since the display style shows just
        /// the image.
        /// </summary>
        private void AddToolstripButtons()
        {
            m_btnSpalteneigenschaften = new XamlToolStripButton();
            m_btnSpalteneigenschaften.Text = localizedTextSpalteneigenschaften.Value;
            m_btnSpalteneigenschaften.XamlImageDefinition = BriveVik.Common.Resources.Properties;
            m_btnSpalteneigenschaften.Click += btn_Click;
            m_btnSpalteneigenschaften.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStrip.Items.Add(m_btnSpalteneigenschaften);

            m_btnFilter = new XamlToolStripButton();
            m_btnFilter.Text = localizedTextFilter.Value;
            m_btnFilter.XamlImageDefinition = BriveVik.Common.Resources.Filter;
            m_btnFilter.Click += btnFilter_Click;
            m_btnFilter.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStrip.Items.Add(m_btnFilter);

            m_btnFilterEntfernen = new XamlToolStripButton();
            m_btnFilterEntfernen.Text = localizedTextFilterEntfernen.Value;
            m_btnFilterEntfernen.XamlImageDefinition = BriveVik.Common.Resources.RemoveFilter;
            m_btnFilterEntfernen.Click += btnFilterEntf_Click;
            m_btnFilterEntfernen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStrip.Items.Add(m_btnFilterEntfernen);
        }

        /// <summary>
        /// The remove-filter button is enabled only when the settings helper reports that a filter
        /// can be removed for the current element.
        /// </summary>
        protected override void UpdateToolbar()
        {
            base.UpdateToolbar();

            // The helper is disposed right after use. The element is passed via "as", so an
            // element that is not an EMTableElement arrives as null.
            using (var es = new PageTableElementSettings())
            {
                es.TableElement = TableElement as EMTableElement;
                m_btnFilterEntfernen.Enabled = es.EnableFilterEntfernen();
            }
        }
    
        /// <summary>
        /// The three click handlers follow the same pattern: a fresh settings helper bound to the
        /// current element performs one action and is disposed immediately.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            using (var es = new PageTableElementSettings())
            {
                es.TableElement = TableElement as EMTableElement;
                es.PerformFilterClick();
            }
        }

        private void btn_Click(object sender, EventArgs e)
        {
            using (var es = new PageTableElementSettings())
            {
                es.TableElement = TableElement as EMTableElement;
                es.PerformSettingsClick();
            }
        }

        private void btnFilterEntf_Click(object sender, EventArgs e)
        {
            using (var es = new PageTableElementSettings())
            {
                es.TableElement = TableElement as EMTableElement;
                es.PerformFilterEntfernenClick();
            }
        }

        /// <summary>
        /// Creates the localized text components in the components container and loads their values
        /// from this editor's resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMTableElementEditor));
            this.localizedTextSpalteneigenschaften = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFilter = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFilterEntfernen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.SuspendLayout();
            // 
            // localizedTextSpalteneigenschaften
            // 
            resources.ApplyResources(this.localizedTextSpalteneigenschaften, "localizedTextSpalteneigenschaften");
            // 
            // localizedTextFilter
            // 
            resources.ApplyResources(this.localizedTextFilter, "localizedTextFilter");
            // 
            // localizedTextFilterEntfernen
            // 
            resources.ApplyResources(this.localizedTextFilterEntfernen, "localizedTextFilterEntfernen");
            // 
            // EMTableElementEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "EMTableElementEditor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
