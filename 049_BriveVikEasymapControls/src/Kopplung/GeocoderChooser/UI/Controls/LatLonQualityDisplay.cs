using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls
{
    /// <summary>
    /// Shows how well the chosen latitude and longitude columns of a table fit the map: a sample of
    /// rows is read, and the rows whose coordinates are numbers inside the area covered by the map
    /// (in degrees; without a map, inside the valid range of degrees) are counted.
    /// <see cref="IsTotalMismatch"/> is true when both columns are chosen, rows were read and not
    /// one of them fits.
    /// </summary>
    [ToolboxItem(false)]
    public class LatLonQualityDisplay : UserControl
    {
        /// <summary>
        /// Number of rows read for the check; larger tables are judged by their first rows.
        /// </summary>
        private const int SampleRowCount = 200;

        private readonly Label m_label;
        private ILTComponent m_dataSource;
        private GeographicArea m_map;
        private string m_latColumnName;
        private string m_lonColumnName;
        private int m_sampled;
        private int m_matching;

        public LatLonQualityDisplay()
        {
            m_label = new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(m_label);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent DataSource
        {
            get { return m_dataSource; }
            set { m_dataSource = value; Recalculate(); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GeographicArea Map
        {
            get { return m_map; }
            set { m_map = value; Recalculate(); }
        }

        [DefaultValue(null)]
        public string LatColumnName
        {
            get { return m_latColumnName; }
            set { m_latColumnName = value; Recalculate(); }
        }

        [DefaultValue(null)]
        public string LonColumnName
        {
            get { return m_lonColumnName; }
            set { m_lonColumnName = value; Recalculate(); }
        }

        /// <summary>
        /// True when rows were checked and none of them has coordinates inside the map.
        /// </summary>
        [Browsable(false)]
        public bool IsTotalMismatch => m_sampled > 0 && m_matching == 0;

        private void Recalculate()
        {
            m_sampled = 0;
            m_matching = 0;
            try
            {
                IDataSource ds = m_dataSource?.ToDataSource();
                if (ds != null && !string.IsNullOrEmpty(m_latColumnName) && !string.IsNullOrEmpty(m_lonColumnName))
                {
                    Column latCol = ds.Columns[m_latColumnName];
                    Column lonCol = ds.Columns[m_lonColumnName];
                    if (latCol != null && lonCol != null)
                    {
                        BriveVik.Drawing.RectangleF area = m_map != null ? m_map.CoveredGeographicArea : BriveVik.Drawing.RectangleF.Empty;
                        int n = Math.Min(ds.Count, SampleRowCount);
                        for (int i = 0; i < n; i++)
                        {
                            object row = ds[i];
                            m_sampled++;
                            double lat, lon;
                            if (!TryGetDegrees(latCol[row], out lat) || !TryGetDegrees(lonCol[row], out lon)) continue;
                            if (lat < -90 || lat > 90 || lon < -180 || lon > 180) continue;
                            if (!area.IsEmpty && !area.Contains((float)lon, (float)lat)) continue;
                            m_matching++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
                m_sampled = 0;
                m_matching = 0;
            }
            UpdateDisplay();
        }

        private static bool TryGetDegrees(object value, out double result)
        {
            result = 0;
            if (value == null || value is DBNull) return false;
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return !double.IsNaN(result);
                }
                catch (FormatException) { return false; }
                catch (InvalidCastException) { return false; }
            }
            string s = value.ToString().Trim();
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out result)
                || double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        private void UpdateDisplay()
        {
            if (m_sampled == 0)
            {
                m_label.Text = string.Empty;
                m_label.ForeColor = ForeColor;
                return;
            }
            m_label.Text = string.Format("{0} von {1} geprüften Datensätzen liegen im Kartenbereich.", m_matching, m_sampled);
            if (m_matching == 0) m_label.ForeColor = Color.Red;
            else if (m_matching < m_sampled) m_label.ForeColor = Color.DarkOrange;
            else m_label.ForeColor = Color.Green;
        }
    }
}
