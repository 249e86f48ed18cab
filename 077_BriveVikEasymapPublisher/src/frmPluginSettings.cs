/*
 * Hosts a plugin's configuration web page in a browser control and exchanges data with it through
 * a script object. On load it builds the plugin's config URL on the surrogate model's server and
 * navigates there. The page script can then call back for the surrogate's settings, the plugin's
 * stored settings and the UI locale. On Finish the page calls the script's saveSettings function
 * asynchronously, stores a usable result on the plugin model, and raises Finish again once saving
 * is done.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using System.Runtime.InteropServices;
using System.Web;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using EasyView.Api.V1.Plugin;
using Newtonsoft.Json;
using System.Resources;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Publisher
{
    public class frmPluginSettings : WizardPage
    {
        /// <summary>
        /// Set after saveSettings has returned; lets the repeated FinishPressed pass without
        /// cancelling.
        /// </summary>
        private bool _SettingsSaved;
        private System.ComponentModel.IContainer components;
        private BriveVik.Common.Webbrowser.WebbrowserControl browser;

        public frmPluginSettings()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the browser.
            browser.InitializeWebView2CachePath();
        }

        /// <summary>
        /// Supplies the config path used in the URL; it must be set before Load.
        /// </summary>
        public PluginModel Provider { get; set; }

        /// <summary>
        /// Supplies the server credentials for the URL and the settings given to the script; it
        /// must be set before Load.
        /// </summary>
        public IBaseModel SurrogateModel { get; set; }

        private void frmPluginSettings_Load(object sender, EventArgs e)
        {
            BriveVik.Theming.Winforms.AmbientColorTheming.ApplyColorScheme(this, BriveVik.Theming.Winforms.ApplyColorSchemeArgs.UnthemedDialogDefault(this));
            string url = Management.CreateUrl(this.SurrogateModel.Management.Credentials.Server, Provider.Settings.pluginConfig, new Dictionary<string, string>(), false);

            // The script object is attached before navigation so the page's script can reach it as
            // soon as it loads.
            browser.ObjectForScripting = new ScriptObject(this);
            this.browser.Navigate(url);
        }

        /// <summary>
        /// Marked ComVisible so the browser host can expose its public methods to page script; each
        /// method forwards to a private method of the page.
        /// </summary>
        [ComVisible(true)]
        public class ScriptObject
        {
            private frmPluginSettings _Frm;

            public ScriptObject(frmPluginSettings frm)
            {
                _Frm = frm;
            }

            public string GetSurrogateSettings()
            {
                return _Frm.GetSurrogateSettings();
            }

            public string ReadLocale()
            {
                return _Frm.ReadLocale();
            }

            public string ReadSettings()
            {
                return _Frm.ReadSettings();
            }
        }

        private void frmPluginSettings_PageActivating(object sender, EventArgs e)
        {
        }

        private string GetSurrogateSettings()
        {
            // A ViewModel is returned as JSON of its settings model; any other model returns its
            // caption, so the script receives either JSON or plain text.
            if (SurrogateModel is ViewModel)
            {
                var view = (ViewModel)SurrogateModel;
                var x = view.ToSettingsModel(view.WorkbookInfo);
                var str = JsonConvert.SerializeObject(x);
                return str;
            }
            return SurrogateModel.Caption;
        }

        private string ReadSettings()
        {
            // Models that are not IPlugin have no stored settings, and the script gets an empty
            // string.
            if (SurrogateModel is IPlugin)
            {
                var plugin = (IPlugin)SurrogateModel;
                return plugin.PluginSettings;
            }
            return "";
        }

        private string ReadLocale()
        {
            // Prefers the neutral parent culture: with de-DE the parent is de and de is returned.
            // For a neutral culture the parent is the invariant culture, whose name is empty, so
            // the culture's own name is used.
            if (!string.IsNullOrEmpty(Application.CurrentCulture.Parent.Name))
            {
                return Application.CurrentCulture.Parent.Name;
            }
            return Application.CurrentCulture.Name;
        }

        /// <summary>
        /// Being async void, this returns to FinishPressed at the first await, so the handler still
        /// sees _SettingsSaved false and cancels Finish. The continuation later sets the flag and
        /// calls GoFinish, which raises FinishPressed again; that call now passes.
        /// </summary>
        private async void SaveSettings(CancelEventArgs e)
        {
            if (_SettingsSaved)
            {
                return;
            }

            var data = await this.browser.InvokeScriptFunctionAsync("saveSettings") ;


            // An empty result or the text null, as for a script returning nothing, leaves the
            // plugin's settings unchanged but still counts as saved.
            if (!string.IsNullOrEmpty(data) && data != "null")
            {
                if (SurrogateModel is IPlugin)
                {
                    var plugin = (IPlugin)SurrogateModel;
                    plugin.PluginSettings = data;
                }
            }
            _SettingsSaved = true;
            // e.Cancel is true here only if FinishPressed already cancelled, that is, the await
            // did not complete at once. If it did, the handler sees the flag set and lets Finish
            // go ahead without GoFinish.
            if (e.Cancel)
            {
                ParentWizard.GoFinish();
            }
        }

        private void frmPluginSettings_FinishPressed(object sender, CancelEventArgs e)
        {
            if (_SettingsSaved)
            {
                //Prevent multiple calls
                return;
            }
            this.SaveSettings(e);
            e.Cancel = !_SettingsSaved;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPluginSettings));
            this.browser = new BriveVik.Common.Webbrowser.WebbrowserControl();
            this.SuspendLayout();
            // 
            // browser
            // 
            resources.ApplyResources(this.browser, "browser");
            this.browser.IsWebBrowserContextMenuEnabled = false;
            this.browser.Name = "browser";
            // 
            // frmPluginSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browser);
            this.Name = "frmPluginSettings";
            this.PageActivating += new System.EventHandler(this.frmPluginSettings_PageActivating);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.frmPluginSettings_FinishPressed);
            this.Load += new System.EventHandler(this.frmPluginSettings_Load);
            this.ResumeLayout(false);
        }
    }
}
