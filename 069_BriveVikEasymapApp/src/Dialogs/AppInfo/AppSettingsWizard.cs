using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using GlobalSettings = BriveVik.Easymap.GlobalSettings;
using GlobalSettingsTabs = BriveVik.Easymap.GlobalSettingsTabs;
using GlobalSettingsTabAttribute = BriveVik.Easymap.GlobalSettingsTabAttribute;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
    /// <summary>
    /// The settings of the program: one page per settings tab (<see cref="GlobalSettingsTabs"/>),
    /// each a property grid with the settings that name that tab. The grids edit the given
    /// settings object directly.
    /// </summary>
    public class AppSettingsWizard : WizardDialog
    {
        private GlobalSettings m_settings;
        private readonly PropertyGrid[] m_grids;

        private static readonly string[] s_TabCaptions =
        {
            "Allgemein", "Kartenobjekte", "Tabellen", "Analysen", "Gebietsorganisation", "Voreinstellungen"
        };

        public AppSettingsWizard()
        {
            Title = "Einstellungen";
            WizardMode = WizardModes.Tabbed;

            // Aggregation is another name of the Gebietsorganisation tab.
            GlobalSettingsTabs[] tabs = Enum.GetValues(typeof(GlobalSettingsTabs)).Cast<GlobalSettingsTabs>().Distinct().ToArray();
            m_grids = new PropertyGrid[tabs.Length];
            int i = 0;
            foreach (GlobalSettingsTabs tab in tabs)
            {
                WizardPage page = new WizardPage();
                int index = (int)tab;
                page.Caption = index >= 0 && index < s_TabCaptions.Length ? s_TabCaptions[index] : tab.ToString();
                PropertyGrid grid = new PropertyGrid
                {
                    Dock = DockStyle.Fill,
                    ToolbarVisible = false,
                    PropertySort = PropertySort.Categorized,
                };
                // Mono's grid ignores the first filter it is given unless its default filter has
                // been read before; reading it first makes the tab filter apply.
                _ = grid.BrowsableAttributes;
                grid.BrowsableAttributes = new AttributeCollection(new GlobalSettingsTabAttribute(tab));
                page.Controls.Add(grid);
                m_grids[i++] = grid;
                AddPage(page);
            }
            SetShowCloseOnly();
        }

        /// <summary>
        /// The settings shown and edited; null empties the grids. While the dialog is open a change asks over it
        /// whether it applies to the document or to all documents (DlgAskModifyGlobalSetting).
        /// </summary>
        public GlobalSettings GlobalSettings
        {
            get { return m_settings; }
            set
            {
                m_settings = value;
                if (value != null)
                    value.ParentWindow = this;
                // The Gebietsorganisation tab shows the territory planning's own settings object, held by the settings;
                // a tab's value is its page's index.
                for (int i = 0; i < m_grids.Length; i++)
                {
                    m_grids[i].SelectedObject = i == (int)GlobalSettingsTabs.Aggregation ? value?.AggregationSettings : value;
                }
            }
        }
    }
}
