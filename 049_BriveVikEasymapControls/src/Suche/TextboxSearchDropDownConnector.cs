using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Controls.Suche.GeocoderSearch;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.Suche
{
    /// <summary>
    /// Einstellungen des Schnellsuchfelds: ob die Geocoder-Vorschläge abgefragt werden und mit
    /// welcher Lizenz und welchem Anbieter.
    /// </summary>
    public class TextboxSearchDropDownConnectorOptions
    {
        /// <summary>Geocoder-Vorschläge abfragen; ohne Einstellungen aus.</summary>
        public bool Enabled { get; set; }

        public string LicenseKey { get; set; }

        public string Provider { get; set; }
    }

    /// <summary>
    /// Einstellungen, die das Hauptfenster für das Schnellsuchfeld liefert: dazu das Dokument,
    /// in dessen Kartenansichten gesucht wird.
    /// </summary>
    public class SearchDropDownOptions : TextboxSearchDropDownConnectorOptions
    {
        public IObjectNavigator Document { get; set; }
    }

    /// <summary>
    /// Verbindet ein Textfeld mit der Suche in der Kartenansicht: Enter sucht (und sucht weiter),
    /// während der Eingabe zeigt eine Liste die Treffer der Karte und, wenn eingeschaltet, die
    /// Vorschläge des Geocoders.
    /// </summary>
    public class TextboxSearchDropDownConnector : Component
    {
        private const int MaxDropDownItems = 20;

        private TextBox m_textBox;
        private ToolStripTextBox m_tsTextBox;
        private MapView m_mv;
        private StdSearch m_activeSearch;
        private string m_lastContent;
        private SingleLineGeocoderSearchExtension m_geocoderExtension;
        private ToolStripDropDown m_dropDown;
        private bool m_suppressTextChanged;

        public TextboxSearchDropDownConnector()
        {
        }

        public TextboxSearchDropDownConnector(IContainer c)
        {
            if (c != null)
                c.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DetachTextBox();
                Abbrechen();
                m_geocoderExtension?.Dispose();
                m_geocoderExtension = null;
                m_dropDown?.Dispose();
                m_dropDown = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Liefert die aktuellen Einstellungen; null gilt als Standardeinstellung.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<TextboxSearchDropDownConnectorOptions> OptionsHandler { get; set; } = () => null;

        #region Textbox
        public TextBox TextBox
        {
            get { return m_textBox; }
            set
            {
                DetachTextBox();
                m_textBox = value;
                AttachTextBox();
            }
        }

        public bool ShouldSerializeTextBox()
        {
            return TextBox != null && ToolStripTextBox == null;
        }

        public ToolStripTextBox ToolStripTextBox
        {
            get { return m_tsTextBox; }
            set
            {
                m_tsTextBox = value;
                TextBox = m_tsTextBox?.TextBox;
            }
        }

        private void AttachTextBox()
        {
            if (TextBox == null)
                return;
            TextBox.KeyDown += TextBox_KeyDown;
            TextBox.TextChanged += TextBox_TextChanged;
        }

        private void DetachTextBox()
        {
            if (TextBox == null)
                return;
            TextBox.KeyDown -= TextBox_KeyDown;
            TextBox.TextChanged -= TextBox_TextChanged;
        }
        #endregion

        /// <summary>
        /// Kartenansicht, in der gesucht wird. Ohne Angabe die erste Kartenansicht des Dokuments
        /// aus <see cref="SearchDropDownOptions.Document"/>.
        /// </summary>
        [DefaultValue(null)]
        public MapView MapView
        {
            get { return m_mv; }
            set
            {
                m_mv = value;
                Abbrechen();
            }
        }

        private TextboxSearchDropDownConnectorOptions GetOptions()
        {
            TextboxSearchDropDownConnectorOptions options = null;
            try
            {
                options = OptionsHandler?.Invoke();
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex);
            }
            return options ?? new TextboxSearchDropDownConnectorOptions();
        }

        private MapView GetSearchedMapView()
        {
            if (m_mv != null && !m_mv.IsDisposed)
                return m_mv;
            var document = (GetOptions() as SearchDropDownOptions)?.Document;
            return document?.FindTypedObject(typeof(MapView), false).OfType<MapView>().FirstOrDefault(mv => !mv.IsDisposed);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                HideDropDown();
                ReturnPressed();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                HideDropDown();
            }
            else if (e.KeyCode == Keys.Down && m_dropDown != null && m_dropDown.Visible && m_dropDown.Items.Count > 0)
            {
                e.Handled = true;
                m_dropDown.Focus();
                m_dropDown.Items[0].Select();
            }
        }

        private void ReturnPressed()
        {
            string content = TextBox.Text;
            bool changed = content != m_lastContent;
            m_lastContent = content;
            if (string.IsNullOrEmpty(content))
            {
                Abbrechen();
                return;
            }
            if (changed || m_activeSearch == null)
            {
                if (!StartNewSearch(content))
                    return;
            }
            m_activeSearch.ManualWeitersuchen(null);
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_suppressTextChanged)
                return;
            string content = TextBox.Text;
            m_lastContent = content;
            if (string.IsNullOrEmpty(content))
            {
                Abbrechen();
                HideDropDown();
                return;
            }
            if (!StartNewSearch(content))
            {
                HideDropDown();
                return;
            }
            try
            {
                if (m_geocoderExtension == null)
                {
                    m_geocoderExtension = new SingleLineGeocoderSearchExtension(this);
                    m_geocoderExtension.AddedSearchResults += GeocoderExtension_AddedSearchResults;
                }
                m_geocoderExtension.CurrentSearch = m_activeSearch;
                m_geocoderExtension.HandleNewInput(content);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex);
            }
            ShowDropDown();
        }

        private void GeocoderExtension_AddedSearchResults(object sender, EventArgs e)
        {
            // Die Geocoder-Antwort kommt aus einem Hintergrund-Task.
            if (TextBox == null || TextBox.IsDisposed)
                return;
            if (TextBox.InvokeRequired)
                TextBox.BeginInvoke(new Action(ShowDropDown));
            else
                ShowDropDown();
        }

        #region Search
        private bool StartNewSearch(string content)
        {
            Abbrechen();
            var mv = GetSearchedMapView();
            if (mv?.MapContainer?.Root == null)
                return false;

            m_activeSearch = new StdSearch();
            m_activeSearch.SearchedRoot = mv.MapContainer.Root;
            if (content.Length >= 2 && content.StartsWith("\"") && content.EndsWith("\""))
            {
                m_activeSearch.SearchPattern = content.Substring(1, content.Length - 2);
                m_activeSearch.WholeWordMatch = true;
                m_activeSearch.UseLikeSyntax = false;
                m_activeSearch.LazyComparison = false;
            }
            else
            {
                m_activeSearch.SearchPattern = content;
                m_activeSearch.WholeWordMatch = false;
                m_activeSearch.UseLikeSyntax = content.Contains("*") || content.Contains("?") || content.Contains("#") || (content.Contains("[") && content.Contains("]"));
                m_activeSearch.LazyComparison = !m_activeSearch.UseLikeSyntax;
            }
            m_activeSearch.IgnoreCase = true;
            m_activeSearch.SearchIndication = SearchIndications.ZoomTo;
            m_activeSearch.SearchResultsCollected += ActiveSearch_SearchResultsCollected;
            m_activeSearch.ManualStartSearch();
            return true;
        }

        private void ActiveSearch_SearchResultsCollected(object sender, SearchResultsArgs e)
        {
            SmartSearchResults.CondenseResults(e.CollectedResults);
            if (e.CollectedResults != null)
                e.CollectedResults.Reverse();
            SmartSearchResults.SortResults(e.CollectedResults);
        }

        private void Abbrechen()
        {
            if (m_activeSearch != null)
            {
                m_activeSearch.ManualAbbrechen();
                m_activeSearch.SearchResultsCollected -= ActiveSearch_SearchResultsCollected;
            }
            m_activeSearch = null;
            if (m_geocoderExtension != null)
                m_geocoderExtension.CurrentSearch = null;
        }
        #endregion

        #region DropDown
        private void ShowDropDown()
        {
            if (TextBox == null || !TextBox.IsHandleCreated || m_activeSearch == null)
                return;
            var results = m_activeSearch.Results.Take(MaxDropDownItems).ToList();
            if (results.Count == 0)
            {
                HideDropDown();
                return;
            }
            if (m_dropDown == null)
            {
                m_dropDown = new ToolStripDropDown { AutoClose = true };
            }
            m_dropDown.SuspendLayout();
            m_dropDown.Items.Clear();
            foreach (var wc in results)
            {
                var item = new ToolStripMenuItem(wc.Caption ?? wc.ToString()) { Tag = wc };
                item.Click += DropDownItem_Click;
                m_dropDown.Items.Add(item);
            }
            m_dropDown.ResumeLayout();
            if (!m_dropDown.Visible)
            {
                m_dropDown.Show(TextBox, new System.Drawing.Point(0, TextBox.Height));
                TextBox.Focus();
            }
        }

        private void HideDropDown()
        {
            if (m_dropDown != null && m_dropDown.Visible)
                m_dropDown.Close();
        }

        private void DropDownItem_Click(object sender, EventArgs e)
        {
            var wc = (sender as ToolStripItem)?.Tag as WindowlessComponent;
            if (wc == null || m_activeSearch == null)
                return;
            HideDropDown();
            if (m_activeSearch.SetNextResult(wc))
                m_activeSearch.ManualWeitersuchen(null);
        }
        #endregion
    }
}
