/*
 * Lets the user type keys as single values and ranges, then returns those elements of a known set
 * that the text covers. Elements holds the candidates, sorted. Result parses the text box with the
 * current separators and filters the elements by their string form. The separators can be replaced
 * at any time before Result is read.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Comparison;
using BriveVik.Common.Strings;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    /// <summary>
    /// Personalisierter Dialog für das direkte Erfassen von Filter-Listen.
    /// </summary>
    public class PageHierarchicalEditList : WizardPage
    {
        private TextboxWithShortcuts tbList;
        private HintPanel panelHinweis;
        private object[] m_array;

        /// <summary>
        /// A single parser is reused for each read of Result, and its delimiters are reset from the
        /// properties before each parse.
        /// </summary>
        private KeyCollectionParser m_parser = new KeyCollectionParser();
        private System.ComponentModel.IContainer components;
        protected TextBoxBausteinContextMenu textBoxBausteinContextMenu1;

        public PageHierarchicalEditList()
        {
            this.InitializeComponent();
            this.CaptionXamlImageDefinition = Common.Resources.ListeErfassen;

            this.ListSeparators = KeyCollectionParser.DefaultListDelimiters.ToArray();
            // Adds " bis " and " to ", with their surrounding spaces, as range separators next to
            // the defaults; Union also removes duplicates.
            this.IntervalSeparators =  KeyCollectionParser.DefaultIntervalDelimiters.Union(new string[] { " bis ", " to " }).ToArray();
        }

        /// <summary>
        /// Enthaltene Elements
        /// </summary>
        public IEnumerable<object> Elements
        {
            get
            {
                // Until Elements is set, an empty array is returned instead of null.
                if (m_array != null)
                    return m_array;

                return new object[0];
            }
            set
            {
                // The input is copied into a new array and sorted with LTGeneralKeyComparer; value
                // must not be null, because ToArray throws on null.
                m_array = value.ToArray();
                System.Array.Sort(m_array, LTGeneralKeyComparer.Instance);
            }
        }

        /// <summary>
        /// Angebener KeyCollectionString
        /// </summary>
        public IEnumerable<object> Result
        {
            get
            {
                m_parser.ListDelimiters = this.ListSeparators.ToArray();
                m_parser.IntervalDelimiters = this.IntervalSeparators.ToArray();
                // Prefixes are switched off for every parse.
                m_parser.AllowPrefixes = false;

                IKeyCollectionParserTester parseRoot = m_parser.Parse(this.tbList.Text);
                // Matching uses each element's ToString(), null elements are skipped, and the
                // result keeps the sorted order of Elements, not the order in which keys were
                // typed.
                object[] result = Elements.Where(_elem => _elem != null && parseRoot.Contains(_elem.ToString())).ToArray();
                return result;
            }
        }

        /// <summary>
        /// Trennzeichen für einfache Listen
        /// </summary>
        public IEnumerable<string> ListSeparators { get; set; }

        /// <summary>
        /// Trennzeichen für intervalle
        /// </summary>
        public IEnumerable<string> IntervalSeparators { get; set; }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageHierarchicalEditList));
            this.tbList = new Common.Controls.Textfields.TextboxWithShortcuts();
            this.panelHinweis = new Common.Controls.Textfields.HintPanel();
            this.textBoxBausteinContextMenu1 = new Common.Controls.Textfields.TextBoxBausteinContextMenu(this.components);
            this.panelHinweis.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbList
            // 
            this.tbList.AcceptsReturn = true;
            this.tbList.ContextMenuStrip = this.textBoxBausteinContextMenu1;
            resources.ApplyResources(this.tbList, "tbList");
            this.tbList.Name = "tbList";
            // 
            // textBoxBausteinContextMenu1
            // 
            this.textBoxBausteinContextMenu1.Name = "textBoxBausteinContextMenu1";
            this.textBoxBausteinContextMenu1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.textBoxBausteinContextMenu1, "textBoxBausteinContextMenu1");
            this.textBoxBausteinContextMenu1.Textbox = this.tbList;
            // 
            // panelHinweis
            // 
            resources.ApplyResources(this.panelHinweis, "panelHinweis");
            this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelHinweis.BorderStyle = BorderStyle.FixedSingle;
            this.panelHinweis.Name = "panelHinweis";
            // 
            // PageHierarchicalEditList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tbList);
            this.Controls.Add(this.panelHinweis);
            this.Name = "PageHierarchicalEditList";
            this.panelHinweis.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
