/*
 * Scans a typed list and counts how many distinct values in one column map to more than one
 * distinct value in another column, then shows the counts in a formatted label. Setting List,
 * FromColumn or ToColumn stores the value and reruns the scan, so the label stays empty until all
 * three are usable. CalMatchResult does the scan and is also called by the details page in this
 * namespace, which builds its grid from the same MatchResult. All value equality goes through
 * LTGeneralKeyComparer.Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Comparison;
using BriveVik.Common.List;
using BriveVik.Data.Aggregation;
using System.Collections;

namespace BriveVik.Data.Matching
{
    public class ReferenceMatchStatistik : UserControl
    {
        private ITypedList m_list;
        private string m_fromCol;
        private string m_toCol;
        private IContainer components;
        private BriveVik.Common.Controls.Textfields.RtfLabel labelErgebnis;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextXVonYNichtEindeutig;
        /// <summary>
        /// Result of one scan. zuordnungen holds the first target seen for each from-value.
        /// alleZuordnungen starts with that target and gets each later target that differs from it,
        /// so a repeated second target appears more than once. doppelzuordnungen holds the
        /// from-values that have any differing target, fromValues holds every distinct from-value,
        /// and zuordnungenZeilen is the number of rows scanned.
        /// </summary>
        internal class MatchResult {
            public int               zuordnungenZeilen;
            public Dictionary<object, object>         zuordnungen   = new Dictionary<object, object>        (LTGeneralKeyComparer.Instance);
            public Dictionary<object, List<object>>   alleZuordnungen = new Dictionary<object, List<object>>(LTGeneralKeyComparer.Instance);
            public HashSet<object>   doppelzuordnungen = new HashSet<object>(LTGeneralKeyComparer.Instance);
            public HashSet<object>   fromValues = new HashSet<object>(LTGeneralKeyComparer.Instance);
        }
        public ReferenceMatchStatistik()
        {
            InitializeComponent();
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITypedList List
        {
            get { return m_list; }
            set
            {
                m_list = value;
                CalcMatch();
            }
        }
        /// <summary>
        /// Spalte deren Werte definitiv matchen müssen
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FromColumn
        {
            get { return m_fromCol; }
            set
            {
                m_fromCol = value;
                CalcMatch();
            }
        }
        /// <summary>
        /// Spalte in der vermutlich eine einzelner Wert existiert gegen den der FromColumn-Wert verglichen wird. Er wird als bekannt vorausgesetzt.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToColumn
        {
            get { return m_toCol; }
            set
            {
                m_toCol = value;
                CalcMatch();
            }
        }


        [DefaultValue(ContentAlignment.TopLeft)]
        public ContentAlignment TextAlign
        {
            get { return labelErgebnis.TextAlign; }
            set { labelErgebnis.TextAlign = value; }
        }

        private void CalcMatch()
        {
            // Cleared first so the label is empty whenever CalMatchResult returns null, for
            // example while a column name is still unset.
            labelErgebnis.Text = String.Empty;
            var result = CalMatchResult();
            if (result != null)
            {
                // The label gets the ambiguous key count and the count of distinct keys: 3 rows
                // A→1, A→2, B→1 give 1 and 2.
                labelErgebnis.Text = String.Format(localizedTextXVonYNichtEindeutig.Value, result.doppelzuordnungen.Count, result.fromValues.Count);
            }
        }

        internal MatchResult CalMatchResult()
        {
            // Only lists that also implement IList can be read row by row; any other ITypedList
            // yields null.
            IList items = List as IList;
            if (items == null) return null;
            if (String.IsNullOrEmpty(FromColumn) || String.IsNullOrEmpty(ToColumn)) return null;
            var p1 = List.GetPropertyDescriptor(FromColumn);
            var p2 = List.GetPropertyDescriptor(ToColumn);
            // A column name with no matching property descriptor also yields null rather than an
            // empty result.
            if (p1 == null || p2 == null) return null;
            var result = new MatchResult();
            for (int i = 0; i < items.Count; i++)
            {
                object item = items[i];
                var value1 = p1.GetValue(item);
                var value2 = p2.GetValue(item);
                result.fromValues.Add(value1);
                object zielAlsBefore;
                // Each row is compared only with the first target stored for its key: rows A→1,
                // A→2, A→2 give alleZuordnungen[A] = [1, 2, 2] and mark A as ambiguous once.
                if (result.zuordnungen.TryGetValue(value1, out zielAlsBefore))
                {
                    if (!LTGeneralKeyComparer.Instance.Equals(value2, zielAlsBefore))
                    {
                        result.doppelzuordnungen.Add(value1);
                        result.alleZuordnungen[value1].Add(value2);
                    }
                }
                else
                {
                    result.zuordnungen[value1] = value2;
                    // Created together with the zuordnungen entry, so every key in fromValues has
                    // a list here; the details page relies on this when it indexes by from-value.
                    result.alleZuordnungen[value1] = new List<object>(new object[] { value2 });
                }
            }
            // Counts every row, including rows whose key was already known.
            result.zuordnungenZeilen = items.Count;
            return result;
        }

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReferenceMatchStatistik));
            this.labelErgebnis = new BriveVik.Common.Controls.Textfields.RtfLabel();
            this.localizedTextXVonYNichtEindeutig = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.SuspendLayout();
            // 
            // labelErgebnis
            // 
            resources.ApplyResources(this.labelErgebnis, "labelErgebnis");
            this.labelErgebnis.ConvertSimpleHtmlTags = true;
            this.labelErgebnis.Name = "labelErgebnis";
            this.labelErgebnis.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // localizedTextXVonYNichtEindeutig
            // 
            resources.ApplyResources(this.localizedTextXVonYNichtEindeutig, "localizedTextXVonYNichtEindeutig");
            // 
            // ReferenceMatchStatistik
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelErgebnis);
            this.Name = "ReferenceMatchStatistik";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
