/*
 * A WinForms control that checks how well address geocoding settings fit a data source and shows
 * the outcome as a text and a traffic-light value. Assigning DataSource or GeocodeSettings resets
 * the display and enables the check button only when both are set. A click shows a stored settings
 * error if one is set. Otherwise it runs a matching pass that treats missing geocodes as pending,
 * shows a pending text and starts forced geocoding of the document. When that finishes, a second
 * pass, with results available, supplies the counts and quality shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Data.Common.Matching;
using BriveVik.Data.Matching;
using BriveVik.Data.Common;
using Controls = BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls;
using AmpelValues = BriveVik.Data.Common.Matching.MatchCalculator.AmpelValues;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Easymap.App.Geocoder.AnalysisGeocoder.Matching;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.Scripting;
using BriveVik.Maps.Services;
using BriveVik.Maps.Analysis;
using BriveVik.Easymap.App.Geocoder;
using BriveVik.Easymap.App.Doc;
using static BriveVik.Easymap.Controls.Kopplung.KopplungDefinitionIconProvider;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression
{
    public class GeocoderResultCheck : UserControl
    {
        #region Felder

        private ILTComponent _dataSource;
        private AdressGeocodeSettings _geocodeSettings;

        #endregion

        #region Constructor

        public GeocoderResultCheck()
        {
            InitializeComponent();

            // Must follow InitializeComponent, since the label and its designer text exist only
            // after it; ResetErgebnisText later restores this captured text.
            DefaultText = rtfLabelErgebnisbeschreibung.Text;
        }

        #endregion

        #region Public Properties

        public string DefaultText { get; private set; }

        public void ResetErgebnisText()
        {
            rtfLabelErgebnisbeschreibung.Text = DefaultText;
            ampel1.Wert = AmpelValues.Grey;
        }

        /// <summary>
        /// Called from both property setters, so the button tracks each change; a check needs both
        /// a data source and settings.
        /// </summary>
        void CheckEnableButton()
        {
            buttonCheck.Enabled =
                DataSource != null &&
                GeocodeSettings != null;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // Assigning the same data source again returns early and keeps the current result
                // text, while the GeocodeSettings setter has no such check and resets on every
                // assignment.
                if (_dataSource == value)
                    return;

                _dataSource = value;
                ResetErgebnisText();
                CheckEnableButton();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AdressGeocodeSettings GeocodeSettings
        {
            get
            {
                return _geocodeSettings;
            }
            set
            {
                _geocodeSettings = value;
                ResetErgebnisText();
                CheckEnableButton();
            }
        }
        /// <summary>
        /// Set from outside; when it is non-empty, a click shows this text instead of running any
        /// check.
        /// </summary>
        public string CurrentGeocodeSettingsError { get; set; }
        #endregion

        #region Private Methods

        private EMDocument GetDocument()
        {
            // Callers make sure DataSource is not null before calling; a null document is treated
            // by them as a failure.
            EMDocument document = DataSource.ToDataSource().EMDocument(false);
            return document;
        }

        private void ShowResult(GeocoderSettingsMatchingResult result)
        {
            // Math.Round uses banker's rounding by default, so an average of 72.5 shows as 72 and
            // 73.5 as 74; the values go to the localized format as success count, checked count,
            // rounded quality.
            int x = (int)Math.Round(result.AvgQuality, 0);
            string text = string.Format(localizedTextFmtResult.Value, result.SuccessCount, result.CheckedCount, x);
            rtfLabelErgebnisbeschreibung.Text = text;

            AmpelValues ampelWert = ToAmpelValue(result.GetRowValuesMatchQuality());
            ampel1.Wert = ampelWert;
        }

        private void ShowErrorResult()
        {
            rtfLabelErgebnisbeschreibung.Text = localizedTextError.Value;
            ampel1.Wert = AmpelValues.Grey;
        }

        private void ShowCurrentGeocodeSettingsError()
        {
            rtfLabelErgebnisbeschreibung.Text = CurrentGeocodeSettingsError;
            ampel1.Wert = AmpelValues.Grey;
        }

        private void ShowPending()
        {
            rtfLabelErgebnisbeschreibung.Text = $"({localizedTextCheckExecuting})";
            ampel1.Wert = AmpelValues.Grey;
        }

        private void ButtonCheck_Click(object sender, EventArgs e)
        {
            // A pending settings error takes priority over the check, and the light stays grey.
            if (!string.IsNullOrEmpty(CurrentGeocodeSettingsError))
            {
                ShowCurrentGeocodeSettingsError();
                return;
            }

            // On success RequestResults has already replaced the text with the pending message.
            bool success = RequestResults();
            if (!success)
            {
                ShowErrorResult();
                return;
            }

            EMDocument document = GetDocument();
            // If no document is found here, no geocoding starts and the pending text stays.
            if (document != null)
            {
                ForcedGeocoding gc = new ForcedGeocoding(document);
                // GeocodeTaskCompleted runs once the geocoding tasks finish and replaces the
                // pending text with the final result or the error text.
                gc.CompleteGeocodingTasks(GeocodeTaskCompleted, this);
            }
        }

        GeocoderSettingsMatching CreateGeocoderSettingsMatching(bool resultsAvailable)
        {
            GeocoderSettingsMatching geocoderSettingsMatching = new GeocoderSettingsMatching();
            geocoderSettingsMatching.DataSource = DataSource;
            geocoderSettingsMatching.GeocodeSettings = GeocodeSettings;
            // Before geocoding (false) missing geocode results count as pending; after completion
            // (true) they do not.
            geocoderSettingsMatching.TreatNullAsPending = !resultsAvailable;
            return geocoderSettingsMatching;
        }

        private bool RequestResults()
        {
            if ((GeocodeSettings == null) ||
                (DataSource == null))
                return false;

            EMDocument document = GetDocument();
            if (document == null)
                return false;

            GeocoderSettingsMatching geocoderSettingsManager = CreateGeocoderSettingsMatching(false);
            // The result of this pass is not used here; only the pending text is shown afterwards.
            geocoderSettingsManager.CalcMatching();

            ShowPending();
            return true;
        }

        private bool CalcAndShowMatchingResult()
        {
            if ((GeocodeSettings == null) ||
                (DataSource == null))
                return false;

            EMDocument document = GetDocument();
            if (document == null)
                return false;

            GeocoderSettingsMatching geocoderSettingsManager = CreateGeocoderSettingsMatching(true);

            GeocoderSettingsMatchingResult matchingResult = geocoderSettingsManager.CalcMatching();
            // A null result counts as failure, and the caller then shows the error text.
            if (matchingResult == null)
                return false;

            ShowResult(matchingResult);
            return true;
        }

        private void GeocodeTaskCompleted(object context)
        {
            // Any failure in the second pass, including settings or data source cleared meanwhile,
            // ends in the error text with a grey light.
            bool success = CalcAndShowMatchingResult();
            if (!success)
                ShowErrorResult();
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private Button buttonCheck;
        private BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls.PanelWithRoundFrame panelZuordnungsergebnis;
        private Panel panelErgebnis;
        private Label labelZuordnungsergebnis;
        private BriveVik.Common.Controls.Textfields.RtfLabel rtfLabelErgebnisbeschreibung;
        protected BriveVik.Data.Matching.Ampel ampel1;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextError;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextCheckExecuting;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFmtResult;
        private Panel panelOben;
        private Panel panelFill;

        /// <summary>
        /// The components container owns the three localized text components created with it, so
        /// disposing it releases them too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeocoderResultCheck));
            this.buttonCheck = new System.Windows.Forms.Button();
            this.panelZuordnungsergebnis = new BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls.PanelWithRoundFrame();
            this.panelErgebnis = new System.Windows.Forms.Panel();
            this.rtfLabelErgebnisbeschreibung = new BriveVik.Common.Controls.Textfields.RtfLabel();
            this.ampel1 = new BriveVik.Data.Matching.Ampel();
            this.labelZuordnungsergebnis = new System.Windows.Forms.Label();
            this.localizedTextError = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextCheckExecuting = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFmtResult = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelOben = new System.Windows.Forms.Panel();
            this.panelFill = new System.Windows.Forms.Panel();
            this.panelZuordnungsergebnis.SuspendLayout();
            this.panelErgebnis.SuspendLayout();
            this.panelOben.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCheck
            // 
            resources.ApplyResources(this.buttonCheck, "buttonCheck");
            this.buttonCheck.Name = "buttonCheck";
            this.buttonCheck.UseVisualStyleBackColor = true;
            this.buttonCheck.Click += new System.EventHandler(this.ButtonCheck_Click);
            // 
            // panelZuordnungsergebnis
            // 
            this.panelZuordnungsergebnis.Controls.Add(this.panelErgebnis);
            this.panelZuordnungsergebnis.Controls.Add(this.labelZuordnungsergebnis);
            resources.ApplyResources(this.panelZuordnungsergebnis, "panelZuordnungsergebnis");
            this.panelZuordnungsergebnis.Name = "panelZuordnungsergebnis";
            // 
            // panelErgebnis
            // 
            this.panelErgebnis.Controls.Add(this.rtfLabelErgebnisbeschreibung);
            this.panelErgebnis.Controls.Add(this.ampel1);
            resources.ApplyResources(this.panelErgebnis, "panelErgebnis");
            this.panelErgebnis.Name = "panelErgebnis";
            // 
            // rtfLabelErgebnisbeschreibung
            // 
            resources.ApplyResources(this.rtfLabelErgebnisbeschreibung, "rtfLabelErgebnisbeschreibung");
            this.rtfLabelErgebnisbeschreibung.ConvertSimpleHtmlTags = true;
            this.rtfLabelErgebnisbeschreibung.Name = "rtfLabelErgebnisbeschreibung";
            // 
            // ampel1
            // 
            resources.ApplyResources(this.ampel1, "ampel1");
            this.ampel1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ampel1.Name = "ampel1";
            // 
            // labelZuordnungsergebnis
            // 
            resources.ApplyResources(this.labelZuordnungsergebnis, "labelZuordnungsergebnis");
            this.labelZuordnungsergebnis.Name = "labelZuordnungsergebnis";
            // 
            // localizedTextError
            // 
            resources.ApplyResources(this.localizedTextError, "localizedTextError");
            // 
            // localizedTextCheckExecuting
            // 
            resources.ApplyResources(this.localizedTextCheckExecuting, "localizedTextCheckExecuting");
            // 
            // localizedTextFmtResult
            // 
            resources.ApplyResources(this.localizedTextFmtResult, "localizedTextFmtResult");
            // 
            // panelOben
            // 
            this.panelOben.Controls.Add(this.buttonCheck);
            resources.ApplyResources(this.panelOben, "panelOben");
            this.panelOben.Name = "panelOben";
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.panelZuordnungsergebnis);
            resources.ApplyResources(this.panelFill, "panelFill");
            this.panelFill.Name = "panelFill";
            // 
            // GeocoderResultCheck
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.panelOben);
            resources.ApplyResources(this, "$this");
            this.Name = "GeocoderResultCheck";
            this.panelZuordnungsergebnis.ResumeLayout(false);
            this.panelErgebnis.ResumeLayout(false);
            this.panelOben.ResumeLayout(false);
            this.panelOben.PerformLayout();
            this.panelFill.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
