/*
 * Keeps a capacity text field and a CalcVersorgungsgrad calculation in sync in both directions.
 * Assigning Berechnung moves the PropertyChanged subscription to the new object and shows its
 * Kapazitaet; later Kapazitaet changes refresh the field, and committed edits are written back.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Geometry;
using BriveVik.Maps.Layout;
using BriveVik.Common.Conversion;

namespace BriveVik.Maps.Aggregation.Calculations.UI
{
    public partial class PanelVersorgungsgrad : UserControl
    {
        private BriveVik.Maps.Aggregation.Calculations.DistanceCalculation.CalcVersorgungsgrad m_berechnung;
        
        public PanelVersorgungsgrad()
        { InitializeComponent(); }

        protected override void Dispose(bool disposing)
        {
            // Clearing the calculation here unsubscribes the handler before the controls are
            // disposed.
            this.Berechnung = null;

            if (disposing && (components != null)) { components.Dispose(); }
            
            base.Dispose(disposing);
        }
        public BriveVik.Maps.Aggregation.Calculations.DistanceCalculation.CalcVersorgungsgrad Berechnung
        {
            get { return m_berechnung; }
            set
            {
                // The old calculation is detached first, so a replaced calculation no longer
                // updates this panel.
                if (m_berechnung!=null)
                { m_berechnung.PropertyChanged -= new PropertyChangedEventHandler(m_berechnung_PropertyChanged); }
                m_berechnung = value;
                SyncToUI();
                if (m_berechnung != null)
                { m_berechnung.PropertyChanged += new PropertyChangedEventHandler(m_berechnung_PropertyChanged); }
            }
        }
        private void SyncToUI()
        { if (m_berechnung!=null) { ctbKapazitaet.Text=m_berechnung.Kapazitaet.ToString(); } }


        void m_berechnung_PropertyChanged(object sender, PropertyChangedEventArgs e)
        { if (e.PropertyName=="Kapazitaet") { SyncToUI(); } }

        private void ctbKapazitaet_CommitChange(object sender, EventArgs e)
        {
            if (m_berechnung == null) { return; }
            double value = 0.0;
            LTConvert.TryToDouble(ctbKapazitaet.Text, out value);
            // Only a changed value is written, so committing the same number leaves the
            // calculation untouched.
            if ((m_berechnung.Kapazitaet!=value))
            {
                // A value of zero or less switches automatic capacity on; for example, committing
                // 0 sets AutoUpdateKapazitaet to true and Kapazitaet to 0, while 12.5 switches it
                // off.
                m_berechnung.AutoUpdateKapazitaet = value <= 0;
                m_berechnung.Kapazitaet = value;
            }
        }
    }
}
