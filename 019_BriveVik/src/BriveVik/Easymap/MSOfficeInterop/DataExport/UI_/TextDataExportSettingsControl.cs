/*
 * Binds a TextDataExport's culture, field delimiter, text delimiter and filtered-view flag to
 * three combo boxes and a checkbox. On load it lists the current culture and en-US ahead of every
 * specific culture, selects the export's culture, and mirrors its delimiters and flag into the
 * controls. Choosing a preset in a delimiter box writes the matching character to the export at
 * once. A typed custom value reaches the export only in Validating, which accepts exactly one
 * character. Picking a culture also resets the field delimiter to that culture's list separator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;

namespace BriveVik.Easymap.MSOfficeInterop.DataExport.UI_
{
    [ToolboxItem(false)]
    public partial class TextDataExportSettingsControl : UserControl
    {
        public TextDataExportSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be assigned before Load. Load, UpdateTextDelimiter and the checkbox handler read it
        /// without a null check, while the combo handlers return early when it is null.
        /// </summary>
        public TextDataExport Export { get; set; }

        #region Control events

        private void TextDataExportSettingsControl_Load(object sender, EventArgs e)
        {
            cmbCultures.DisplayMember = "DisplayName";
            List<CultureInfo> cultures = new List<CultureInfo>();
            cultures.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
            cultures.Insert(0, CultureInfo.CurrentCulture);
            cultures.Insert(1, CultureInfo.CreateSpecificCulture("en-US"));
            // Culture and delimiter are captured first because assigning DataSource and
            // SelectedIndex can raise cmbCultures_SelectedIndexChanged, which overwrites both on
            // the export.
            var culture = Export.Culture;
            var delimiter = Export.Delimiter;
            cmbCultures.DataSource = cultures.ToArray();
            // The current culture sits at index 0 and again later in the list, so IndexOf returns
            // the first match. A culture not in the list gives -1, which Math.Max turns into 0.
            cmbCultures.SelectedIndex = culture == null ? 0 : Math.Max(0, cultures.IndexOf(culture));

            // With a saved culture, the export's culture and delimiter are restored after the
            // selection handler may have replaced them, and the saved delimiter is shown.
            // Otherwise the delimiter box follows Export.Culture as the selection handler left it.
            if (culture != null) {
                Export.Culture = culture;
                Export.Delimiter = delimiter;
                UpdateDelimiter(delimiter);
            }
            else {
                UpdateDelimiter(Export.Culture);
            }
            UpdateTextDelimiter();
            chkUseFilteredView.Checked = Export.UseFilteredView;
        }

        private void cmbCultures_Format(object sender, ListControlConvertEventArgs e)
        {
            var culture = e.ListItem as CultureInfo;
            // Appends the culture's currency format of 1234.56 to its display name, for example
            // "$1,234.56" for en-US.
            var sampleStr = String.Format(" ({0})", 1234.56.ToString("C", culture));
            e.Value = e.Value?.ToString() + sampleStr;
        }

        private void cmbCultures_SelectedIndexChanged(object sender, EventArgs e)
        {
            var export = Export;
            if (export == null) return;

            if (cmbCultures.SelectedItem is CultureInfo) {
                export.Culture = (CultureInfo)cmbCultures.SelectedItem;
                export.Delimiter = UpdateDelimiter(export.Culture);
            }
        }

        /// <summary>
        /// Only the first character of the list separator is used, so a ',' separator selects item
        /// 1.
        /// </summary>
        private char UpdateDelimiter(CultureInfo culture)
        {
            return UpdateDelimiter(culture.TextInfo.ListSeparator.First());
        }

        /// <summary>
        /// Maps ';' to item 0, ',' to item 1 and tab to item 2. Any other character is put into the
        /// box as custom text for Validating to pick up. The character is returned so the caller
        /// can store it.
        /// </summary>
        private char UpdateDelimiter(char c)
        {

            switch (c) {
                case ';':
                    cmbDelimiter.SelectedIndex = 0;
                    break;

                case ',':
                    cmbDelimiter.SelectedIndex = 1;
                    break;

                case '\t':
                    cmbDelimiter.SelectedIndex = 2;
                    break;

                default:
                    cmbDelimiter.Text = c.ToString();
                    break;
            }

            return c;
        }

        private void cmbDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            var export = Export;
            if (export == null) return;

            // Only preset indexes write to the export. Index -1, meaning custom text, is handled
            // in Validating.
            switch (cmbDelimiter.SelectedIndex) {
                case 0:
                    // ';'
                    export.Delimiter = ';';
                    break;
                case 1:
                    // ','
                    export.Delimiter = ',';
                    break;
                case 2:
                    // '\t'
                    export.Delimiter = '\t';
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the same mapping for the text delimiter: '"' to item 0, '\'' to item 1 and '\0' to
        /// item 2, with any other character shown as text.
        /// </summary>
        private char UpdateTextDelimiter()
        {
            var c = Export.TextDelimiter;

            switch (c) {
                case '"':
                    cmbTextDelimiter.SelectedIndex = 0;
                    break;

                case '\'':
                    cmbTextDelimiter.SelectedIndex = 1;
                    break;

                case '\0':
                    cmbTextDelimiter.SelectedIndex = 2;
                    break;

                default:
                    cmbTextDelimiter.Text = c.ToString();
                    break;
            }

            return c;
        }

        private void cmbTextDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            var export = Export;
            if (export == null) return;

            switch (cmbTextDelimiter.SelectedIndex) {
                case 0:
                    // '"'
                    export.TextDelimiter = '"';
                    break;
                case 1:
                    // '\''
                    export.TextDelimiter = '\'';
                    break;
                case 2:
                    // '\0'
                    export.TextDelimiter = '\0';
                    break;
                default:
                    break;
            }
        }

        private void TextDataExportSettingsControl_Validated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Custom text must be exactly one character. "|" sets '|', while "" or "||" cancels
        /// validation, shows the error and skips the text-delimiter check.
        /// </summary>
        private void TextDataExportSettingsControl_Validating(object sender, CancelEventArgs e)
        {
            if (Export == null) return;
            var export = Export;

            #region cmbDelimiter

            // Custom value?
            if (cmbDelimiter.SelectedIndex < 0) {
                // Verify user entry
                if (String.IsNullOrEmpty(cmbDelimiter.Text) || cmbDelimiter.Text.Length > 1) {
                    e.Cancel = true;
                    MessageBox.Show(this, Resources.ErrTextExportDelimiter, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else {
                    export.Delimiter = cmbDelimiter.Text.First();
                }
            }

            #endregion cmbDelimiter

            #region cmbTextDelimiter

            // Custom value?
            if (cmbTextDelimiter.SelectedIndex < 0) {
                // Verify user entry
                if (String.IsNullOrEmpty(cmbTextDelimiter.Text) || cmbTextDelimiter.Text.Length > 1) {
                    e.Cancel = true;
                    MessageBox.Show(this, Resources.ErrTextExportDelimiter, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else {
                    export.TextDelimiter = cmbTextDelimiter.Text.First();
                }
            }

            #endregion cmbTextDelimiter
        }

        /// <summary>
        /// Writes straight to the export, without the null check the combo handlers use.
        /// </summary>
        private void chkUseFilteredView_CheckedChanged(object sender, EventArgs e)
        {
            Export.UseFilteredView = chkUseFilteredView.Checked;
        }

        #endregion
    }
}
