/*
 * Holds a document-wide switch for aggregation operations, which is gated by plugin permission and
 * a license, and saves it as an XML attribute. Construction can turn it on at once from a global
 * start setting. ReadXml sends the stored value through the same activation path, so loading a
 * document can also try to acquire a license. Each change is announced through PropertyChanged
 * with the property name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Drawing = BriveVik.Drawing.Winforms.Extensions;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Layout;
using BriveVik.WindowlessComponents.Special.Predefined;


namespace BriveVik.Easymap.Aggregation
{
    public class AggregationDocWideProperties : IXmlSerializable
    {
        public AggregationDocWideProperties()
        {
            // The document is null here, and no one can have subscribed yet, so the
            // PropertyChanged raised during activation reaches no handler.
            if (AggregationPluginState.AllowDistrictMode(null) && GlobalSettings.Current.StartWithPlanungsmodus)
            {
                this.ActivateAggregationOps(null, null);
            }
        }

        public Boolean UsePlanungsmodus { get; private set; }

        /// <summary>
        /// Returns true at once when already active, without checking the license again. Returns
        /// false when the plugin disallows it or the license cannot be acquired, and the flag then
        /// stays off.
        /// </summary>
        public Boolean ActivateAggregationOps(EMDocument doc, IWin32Window wnd)
        {
            if (this.UsePlanungsmodus) return true;
            if (!AggregationPluginState.AllowDistrictMode(doc)) return false;
            EMApplication.LicenseInfo li = EMApplication.Current.GetLicenseInfo(doc);
            // Demo versions skip license acquisition entirely.
            if (!li.IsDemoVersion && !li.AcquireDMLicense(wnd)) return false;
            this.UsePlanungsmodus = true;
            this.RaisePropertyChanged("UsePlanungsmodus");
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged even when the flag was already false.
        /// </summary>
        public void DeactivateAggregationOps()
        {
            this.UsePlanungsmodus = false;
            this.RaisePropertyChanged("UsePlanungsmodus");
        }

        public Boolean AllowChangeMehrfachzuordnungMode { get { return true; } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(String propname)
        {
            if (this.PropertyChanged == null) return;
            this.PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper ir = new LTXmlReaderHelper(reader);
            // The current value is the fallback, so a missing attribute leaves the state
            // unchanged.
            Boolean bUsePlanungsmodus = ir.GetAttribute("UsePlanungsmodus", this.UsePlanungsmodus);
            if (bUsePlanungsmodus)
            {
                // A failing activation is only logged, so reading continues. A false return is
                // ignored, which leaves the flag off.
                try { ActivateAggregationOps(null, null); }
                catch (Exception ex) { TraceHelper.TraceAndReportError(ex); }
            }
            else if (this.UsePlanungsmodus)
            {
                DeactivateAggregationOps();
            }
            ir.ReadElements(null);
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper iw = new LTXmlWriterHelper(writer);
            iw.WriteAttributeString("UsePlanungsmodus", this.UsePlanungsmodus);
            // This value is always true and is never read back by ReadXml.
            iw.WriteAttributeString("AllowChangeMehrfachzuordnungMode", this.AllowChangeMehrfachzuordnungMode);
        }

        #endregion
    }
}
