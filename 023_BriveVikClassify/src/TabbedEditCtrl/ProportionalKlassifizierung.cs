using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ExtensionMethods = System.ExtensionMethodsCommon;
using BriveVik.Classify.Helper;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using Math = System.Math;

namespace BriveVik.Classify.TabbedEditCtrl
{
    public partial class ProportionalKlassifizierung : UserControl, ISupportInitialize
    {
        private Klassifizierung m_klassifizierung;

        private double m_dMin = double.NaN;
        private double m_dMax = double.NaN;
        private double m_dAvg = double.NaN;
        private bool m_bKlassifizierungUsesDummyData;

        private bool m_bMaintainAvgBoxValue;

        private bool m_bIgnoreValueChanged;
        private IEnumerable m_daten;
        private object m_savedAvg;

        public ProportionalKlassifizierung()
        {
            InitializeComponent();
            tbAvg.TypeConverter = new SizeFloatConverterCm();
            tbMin.TypeConverter = new SizeFloatConverterCm();
            tbMax.TypeConverter = new SizeFloatConverterCm();
            cbGroessenanpassung.TypeConverter = new KlassenlosProportionalDataChangeModesTypeConverter();
        }

        /// <summary>
        /// Replaces the cm converters set in the constructor for all three size fields.
        /// </summary>
        public void SetSizeTypeConverter(TypeConverter tc)
        {
            tbAvg.TypeConverter = tc;
            tbMin.TypeConverter = tc;
            tbMax.TypeConverter = tc;
        }

        /// <summary>
        /// Gets or sets the klassifizierung to display and edit.
        /// </summary>
        /// <value>The klassifizierung.</value>
        /// <exception cref="System.Exception">Thrown when getting: Fehler beim Editieren:\nBriveVik.Classify.TabbedEditCtrl.ProportionalKlassifizierung liefert falschen Typ der Klassifizierung</exception>
        /// <exception cref="System.ArgumentNullException">Thrown when setting, if value is null</exception>
        public Klassifizierung Klassifizierung
        {
            get
            {
                // This also throws a NullReferenceException until the setter has run once. The
                // Daten setter reads this getter, so Klassifizierung must be set before Daten.
                if (!m_klassifizierung.Klassenlos)
                {
                    throw new Exception("Fehler beim Editieren:\nBriveVik.Classify.TabbedEditCtrl.ProportionalKlassifizierung liefert falschen Typ der Klassifizierung");
                }
                return m_klassifizierung;
            }
            set
            {
                if (value == null) throw new ArgumentNullException();
                m_klassifizierung = value.CloneTyped();

                // This must run before UpdateSizeFields, which reads through the getter and would
                // throw for a non-Klassenlos classification.
                ChangeKlassifizierungToProportional();

                // Werte in den Feldern aktualisieren
                UpdateSizeFields();
            }
        }

        #region Helperfunktionen

        /// <summary>
        /// Makes sure that the stored klassifizierung is a proportional one
        /// </summary>
        private void ChangeKlassifizierungToProportional()
        {
            // if klassifizierung is not proportional, just replace it with a proportional one
            if (m_klassifizierung.Klassenlos == false || IsSupportedKlassenlosMode(m_klassifizierung.KlassenlosMode) == false ||
                m_bKlassifizierungUsesDummyData == true)
            {
                double dMin = m_dMin;
                double dAvg = m_dAvg;
                double dMax = m_dMax;

                // In case that no data was set
                if (double.IsNaN(dMin)) dMin = 0;
                // With no data the range 0..100 and the midpoint 50 are used. The dummy flag
                // forces a rebuild once real data arrives, even if the mode is already
                // proportional.
                if (double.IsNaN(dMax)) dMax = 100;

                if (double.IsNaN(dAvg))
                {
                    dAvg = ((dMax + dMin) / 2d);
                    m_bKlassifizierungUsesDummyData = true;
                }
                else
                {
                    m_bKlassifizierungUsesDummyData = false;
                }

                // The size the current classification gives the average becomes the reference size
                // of the new one. 0.25 is used when the average falls into Restklasse.
                Werteklasse wk = m_klassifizierung.Analyse(dAvg);
                // default size
                double fsize = 0.25;
                if (wk != m_klassifizierung.Restklasse)
                {
                    fsize = wk.Symbolsize;
                }

                // Every mode other than ProportionalSqrt becomes ProportionalLinear.
                KlassenlosModes mk = KlassenlosModes.ProportionalLinear;
                if (m_klassifizierung.KlassenlosMode == KlassenlosModes.ProportionalSqrt)
                {
                    mk = KlassenlosModes.ProportionalSqrt;
                }

                // remove forced values
                m_klassifizierung.ForceMin = null;
                m_klassifizierung.ForcedMax = null;

                // save so that the whole thing keeps its coloring the user might have done
                m_klassifizierung.SaveColors();
                m_klassifizierung.GenKlassenlos(0d, dAvg, mk);
                m_klassifizierung.ApplySizes(0, fsize);
                m_klassifizierung.RestoreColors();
            }
        }

        public bool MaintainAvgBoxValue
        {
            get { return m_bMaintainAvgBoxValue; }
            set { m_bMaintainAvgBoxValue = value; }
        }

        private static bool IsSupportedKlassenlosMode(KlassenlosModes mk)
        {
            if (mk == KlassenlosModes.ProportionalLinear ||
                mk == KlassenlosModes.ProportionalSqrt)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Wird diese Einstellung gesetzt, so werden die Werte aufgrund des Datenbestandes gesetzt, der hier übergeben wird.
        /// </summary>
        /// <value>The values to calc the avg. default value.</value>
        public IEnumerable Daten
        {
            get
            {
                return m_daten;
            }
            set
            {
                m_daten = value;

                // Statistics are only gathered for non-string data types.
                bool klassifizierungSupportsNumericalDataOnly = Klassifizierung.DataType != typeof(string);

                if (m_daten != null)
                {
                    if (klassifizierungSupportsNumericalDataOnly)
                    {
                        GetSpecificMinMaxAvg(m_daten, out m_dMin, out m_dMax, out m_dAvg);

                        // adjust klassifizierung
                        ChangeKlassifizierungToProportional();
                        // adjust gui
                        UpdateSizeFields();
                        return;
                    }
                }

                // For null or string data the statistics are cleared, but the classification and
                // the fields are left as they are.
                m_dMin = double.NaN;
                m_dMax = double.NaN;
                m_dAvg = double.NaN;
            }
        }

        /// <summary>
        /// expects a klassifizierung that is already prepared for proportional display (e.g. via loading or via GenProportional)
        /// </summary>
        /// <param name="dWert">reference size, where the person seeing the map will understand soundly the point resembles wert</param>
        /// <param name="dSize">size of the point that warrants a sound understanding of wert by the person seeing the map</param>
        protected void SetSizeRelation(double dWert, double dSize)
        {
            // Rebuilds the classification with dWert as the reference value and dSize as its size,
            // then refreshes all fields from it.
            if (LinearSizing)
            {
                Klassifizierung.GenKlassenlos(0d, dWert, KlassenlosModes.ProportionalLinear);
            }
            else
            {
                Klassifizierung.GenKlassenlos(0d, dWert, KlassenlosModes.ProportionalSqrt);
            }

            Klassifizierung.ApplySizes(0, dSize);

            // Werte in den Feldern aktualisieren
            UpdateSizeFields();
        }

        private void tbAvg_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreValueChanged) return;

            float fSize = (float)tbAvg.Value;

            SetSizeRelation(m_dAvg, fSize);
        }

        private void tbMax_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreValueChanged) return;
            float fSize = (float)tbMax.Value;

            SetSizeRelation(m_dMax, fSize);
        }

        private void tbMin_ValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreValueChanged) return;
            float fSize = (float)tbMin.Value;

            SetSizeRelation(m_dMin, fSize);
        }

        private void tbProp_CommitChange(object sender, EventArgs e)
        {
            if (m_bIgnoreValueChanged) return;
            float value;
            float fSize = 1.0f;
            // Unparsable text is ignored. Parsing uses the current culture.
            if (float.TryParse(tbProp.Text, out value) == false) return;
            if (!LinearSizing)
            {
                // 2·√(1/π) ≈ 1.128 is the diameter of a circle with area 1, so in square-root mode
                // the entered factor is the value shown by one unit of area. In linear mode a size
                // of 1 stands for the entered value.
                fSize = 2.0f * (float)Math.Sqrt(1d / Math.PI);
            }
            SetSizeRelation(value, fSize);
        }

        protected bool LinearSizing
        {
            get
            {
                return rbLinear.Checked;
            }
        }

        /// <summary>
        /// For the 3 Symbolsize values:
        /// Changes klassifizierung so that when using it elsewhere the relative sizes will still be the same as currently set by the user
        /// Called when switching between linear and quadratic sizing
        /// 
        /// Reason: Currently doing tbAvg_ValueChanged(null, EventArgs.Empty); or SetSizeRelation(m_dAvg, fSize); would
        /// initalize klassifizierung so that the avg value is always 0.25f, no matter what setting for Klassenlos Mode or size factors are used.
        /// But if a user changes the proportion setting (e.g. using the linear setting), computer rules should not change
        /// the other existing values.
        /// </summary> 
        private void UpdateSizeFieldsPreserve()
        {
            // check if avg is 0, which means it can't be used as mirror
            float fAvg = 0f;
            float.TryParse(tbAvg.Text, out fAvg);
            // An average size of 0 cannot be used as the reference, so it is replaced by 1 before
            // the rebuild.
            if (fAvg == 0)
            {
                // set a value that can be used
                fAvg = 1;
                tbAvg.Value = 1f;
            }
            tbAvg_ValueChanged(null, EventArgs.Empty);
        }


        private string FormatSpec(double d)
        {
            var lg = (d == 0 ? 1 : Math.Log10(d));
            var precision = 2;
            if (lg < -2)
            {
                // Small values get more decimals. Example: d = 0.0005 gives lg ≈ -3.3 and
                // precision 4, so "0.0005". From lg ≥ -2 the precision stays 2, and 0 is treated
                // as lg 1.
                precision = (int)-(lg - 1);
            }
            if (precision < 0 || precision > 10)
            {
                return d.ToString();
            }
            var spec = "F" + precision;
            return d.ToString(spec);
        }

        private void UpdateSizeFields()
        {
            // Writing the fields would otherwise fire the ValueChanged and CheckedChanged
            // handlers, and each would regenerate the classification from half-updated fields.
            m_bIgnoreValueChanged = true;
            try
            {
                Werteklasse wkMin = null;
                Werteklasse wkAvg = null;
                Werteklasse wkMax = null;
                if (double.IsNaN(m_dMin))
                {
                    tbMin.Text = string.Empty;
                    tbMin.Enabled = false;
                }
                else
                {
                    wkMin = Klassifizierung.Analyse(m_dMin);
                    tbMin.Value = System.Convert.ToSingle(wkMin.Symbolsize);
                    // A data value of 0 cannot serve as the reference, so its size is not
                    // editable.
                    tbMin.Enabled = !(m_dMin == 0);
                }

                if (double.IsNaN(m_dAvg))
                {
                    tbAvg.Text = string.Empty;
                    tbAvg.Enabled = false;
                }
                else
                {
                    wkAvg = Klassifizierung.Analyse(m_dAvg, Common.Data.CmpModes.INKLUSIV);
                    tbAvg.Value = System.Convert.ToSingle(wkAvg.Symbolsize);
                    tbAvg.Enabled = !(m_dAvg == 0);
                }

                if (double.IsNaN(m_dMax))
                {
                    tbMax.Text = string.Empty;
                    tbMax.Enabled = false;
                }
                else
                {
                    wkMax = Klassifizierung.Analyse(m_dMax, Common.Data.CmpModes.INKLUSIV);
                    tbMax.Value = System.Convert.ToSingle(wkMax.Symbolsize);
                    tbMax.Enabled = !(m_dMax == 0);
                }

                double dProp = 0;

                if (Klassifizierung.KlassenlosMode == KlassenlosModes.ProportionalSqrt)
                {
                    rbWurzel.Checked = true;
                }
                else
                {
                    rbLinear.Checked = true;
                }

                // The factor is derived from the max, so it stays empty without data.
                if (wkMax != null && !double.IsNaN(m_dMax))
                {
                    // The unit comes from the size converter, so SetSizeTypeConverter also changes
                    // this label.
                    string sValue = tbAvg.TypeConverter.ConvertToString(1.0f);
                    if (Klassifizierung.KlassenlosMode == KlassenlosModes.ProportionalSqrt)
                    {
                        labelPropFaktor.Text = string.Format("{0}² {1}", sValue, localizedTextEntspricht.Value);
                        // In square-root mode the factor is the value per unit of circle area,
                        // taking the symbol size as the diameter. Example: max 100 at size 2 gives
                        // area π, so the factor is about 31.831.
                        dProp = m_dMax / (Math.PI * Math.Pow(wkMax.Symbolsize / 2.0d, 2));
                    }
                    else
                    {
                        labelPropFaktor.Text = string.Format("{0} {1}", sValue, localizedTextEntspricht.Value);
                        // In linear mode the factor is the value per unit of symbol size. Example:
                        // max 100 at size 2 gives 50.
                        dProp = m_dMax / wkMax.Symbolsize;
                    }

                    tbProp.Text = dProp.ToString("F3");
                }
                else
                {
                    tbProp.Text = string.Empty;
                }

                cbGroessenanpassung.Value = Klassifizierung.KlassenlosProportionalDataChangeMode;
            }
            catch
            {
                // we don't really care about this, so suppress it
            }
            // The catch-all above guarantees this line is reached, so the handlers never stay
            // blocked.
            m_bIgnoreValueChanged = false;
        }

        private static double GetAvg(IEnumerable daten)
        {
            double dAvg = 0;
            int iCount = 0;
            IEnumerator e = daten.GetEnumerator();
            while (e.MoveNext())
            {
                try
                {
                    // Entries that fail to convert are skipped, and negatives are counted. If
                    // nothing converts, the result is NaN.
                    double d = System.Convert.ToDouble(e.Current);
                    dAvg += d;
                    iCount++;
                }
                catch
                {
                }
            }
            if (iCount == 0)
            {
                return double.NaN;
            }

            return dAvg / iCount;
        }

        /// <summary>
        /// get avg, min and max from IEnumerable e
        /// precondition: e must be convertible to double
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dMin"></param>
        /// <param name="dMax"></param>
        /// <param name="dAvg"></param>
        protected static void GetSpecificMinMaxAvg(IEnumerable e, out double dMin, out double dMax,
            out double dAvg)
        {
            // These sentinels survive only if no value was accepted, and then they turn into NaN
            // below.
            dMin = double.MaxValue;
            dMax = double.MinValue;
            double dAvgNum = 0;
            int iCount = 0;

            foreach (object o in e)
            {
                if (Klassifizierung.CanAnalyse(o) && o is IConvertible)
                {
                    try
                    {
                        double d = System.Convert.ToDouble(o);
                        // negative Werte (z.B. -9999) gelten hier als noDataValue und werden ignoriert
                        if (d < 0)
                        {
                            continue;
                        }
                        dMin = Math.Min(d, dMin);
                        dMax = Math.Max(d, dMax);
                        dAvgNum += d;
                        iCount++;
                    }
                    catch
                    {
                    }
                }
            }

            if (dMin == double.MaxValue)
            {
                dMin = double.NaN;
            }
            if (dMax == double.MinValue)
            {
                dMax = double.NaN;
            }

            if (double.IsNaN(dMin) || double.IsNaN(dMax))
            {
                dAvg = double.NaN;
            }
            else
            {
                // Min is not NaN only if a value was counted, so iCount is at least 1 here.
                dAvg = dAvgNum / iCount;
            }
        }

        /// <summary>
        /// Stores the value of the dropdown box for later retreivel by RestoreAverage
        /// Store the applicable value of the size adaptation dropdown box until the user finishes editing parameters
        /// </summary>
        public void SaveAverage()
        {
            // MeanSymbolSize mode saves the average size and every other mode saves the max size.
            // RestoreAverage writes back into the box that matches the mode at that time.
            if (Klassifizierung.KlassenlosProportionalDataChangeMode == KlassenlosProportionalDataChangeModes.MeanSymbolSize)
            {
                m_savedAvg = tbAvg.Value;
            }
            else
            {
                m_savedAvg = tbMax.Value;
            }
        }

        /// <summary>
        /// Set applicable size value to previously stored value
        /// </summary>
        public void RestoreAverage()
        {
            if (m_savedAvg != null)
            {
                if (Klassifizierung.KlassenlosProportionalDataChangeMode == KlassenlosProportionalDataChangeModes.MeanSymbolSize)
                {
                    tbAvg.Value = m_savedAvg;
                }
                else
                {
                    tbMax.Value = m_savedAvg;
                }
            }
            else if (tbAvg.Value != null && ((float)tbAvg.Value) == 0) // an avg of 0 can't be used as reference
            {
                tbAvg.Value = 1f;
            }
        }

        /// <summary>
        /// Both radio buttons raise CheckedChanged on a switch, so this runs twice. It rebuilds the
        /// classification in the new mode around the current average size, so that size keeps its
        /// value.
        /// </summary>
        private void SizingModelChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreValueChanged) return;
            UpdateSizeFieldsPreserve();
        }

        private void cbGroessenanpassung_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This writes straight into the classification, so it is not blocked during
            // UpdateSizeFields. That method writes back the value it just read.
            Klassifizierung.KlassenlosProportionalDataChangeMode = (KlassenlosProportionalDataChangeModes)cbGroessenanpassung.Value;
        }

        private int m_nInitializing = 0;

        public void BeginInit()
        {
            m_nInitializing++;
        }

        public void EndInit()
        {
            m_nInitializing--;
        }
    }
}
