using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals
{
    /// <summary>
    /// Seite "Inhalt" des Tabellenelements: Einstellungen der Tabelle, Filter setzen und entfernen.
    /// Die Symbolleiste des Tabelleneditors verwendet dieselben Aktionen über die Perform-Methoden.
    /// </summary>
    public class PageTableElementSettings : WizardPage
    {
        private readonly PropertyGrid propertyGrid;
        private readonly Button buttonFilter;
        private readonly Button buttonFilterEntfernen;
        private EMTableElement m_tableElement;

        public PageTableElementSettings()
        {
            propertyGrid = new PropertyGrid
            {
                Dock = DockStyle.Fill,
                ToolbarVisible = false,
                HelpVisible = true,
            };
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                AutoSize = true,
                FlowDirection = FlowDirection.RightToLeft,
            };
            buttonFilterEntfernen = new Button { Text = "Filter entfernen", AutoSize = true };
            buttonFilterEntfernen.Click += (s, e) => PerformFilterEntfernenClick();
            buttonFilter = new Button { Text = "Filter...", AutoSize = true };
            buttonFilter.Click += (s, e) => PerformFilterClick();
            buttons.Controls.Add(buttonFilterEntfernen);
            buttons.Controls.Add(buttonFilter);

            Controls.Add(propertyGrid);
            Controls.Add(buttons);
            UpdateButtons();
        }

        /// <summary>
        /// Das bearbeitete Tabellenelement; null, wenn das Element kein <see cref="EMTableElement"/> ist.
        /// </summary>
        public EMTableElement TableElement
        {
            get { return m_tableElement; }
            set
            {
                m_tableElement = value;
                propertyGrid.SelectedObject = value;
                UpdateButtons();
            }
        }

        /// <summary>
        /// true, wenn das Element einen Filterausdruck hat, der entfernt werden kann.
        /// </summary>
        public bool EnableFilterEntfernen()
        {
            return m_tableElement != null && !string.IsNullOrEmpty(m_tableElement.FilterExpression);
        }

        /// <summary>
        /// Bittet den Besitzer des Elements, seinen Filtereditor zu öffnen.
        /// </summary>
        public void PerformFilterClick()
        {
            if (m_tableElement == null)
                return;
            m_tableElement.RaiseEditFilterRequested();
            RefreshPage();
        }

        /// <summary>
        /// Entfernt den Filterausdruck des Elements.
        /// </summary>
        public void PerformFilterEntfernenClick()
        {
            if (!EnableFilterEntfernen())
                return;
            m_tableElement.FilterExpression = null;
            RefreshPage();
        }

        /// <summary>
        /// Zeigt die Einstellungen des Elements in einem eigenen Dialog.
        /// </summary>
        public void PerformSettingsClick()
        {
            if (m_tableElement == null)
                return;
            using (var dlg = new Form())
            using (var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = m_tableElement })
            {
                dlg.Text = Caption ?? string.Empty;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ShowInTaskbar = false;
                dlg.Width = 420;
                dlg.Height = 520;
                dlg.Controls.Add(grid);
                dlg.ShowDialog(m_tableElement.Control as IWin32Window);
            }
            RefreshPage();
        }

        private void RefreshPage()
        {
            propertyGrid.Refresh();
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            buttonFilter.Enabled = m_tableElement != null;
            buttonFilterEntfernen.Enabled = EnableFilterEntfernen();
        }
    }
}
