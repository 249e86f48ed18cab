using System;
using System.Globalization;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Projection;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    /// <summary>
    /// Page of the coordinate calculator: converts a point between Lat/Lon (WGS84, EPSG 4326) and a
    /// projection given as EPSG number, "+proj=..." string or semicolon-separated settings.
    /// </summary>
    internal class PageKoordinatenrechner : WizardPage
    {
        private readonly TextBox m_projection;
        private readonly TextBox m_lon;
        private readonly TextBox m_lat;
        private readonly TextBox m_x;
        private readonly TextBox m_y;
        private readonly Label m_status;

        public PageKoordinatenrechner()
        {
            ShowNext = false;
            ShowBack = false;
            ShowApply = false;
            ShowFinish = false;

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

            m_projection = AddRow(table, "Projektion (EPSG, +proj oder Einstellungen):");
            m_lon = AddRow(table, "Länge (Lon):");
            m_lat = AddRow(table, "Breite (Lat):");
            m_x = AddRow(table, "X:");
            m_y = AddRow(table, "Y:");

            Button toProjection = new Button { Text = "Lat/Lon -> X/Y", AutoSize = true };
            toProjection.Click += (s, e) => Convert(true);
            Button toLatLon = new Button { Text = "X/Y -> Lat/Lon", AutoSize = true };
            toLatLon.Click += (s, e) => Convert(false);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.Add(toProjection);
            buttons.Controls.Add(toLatLon);
            table.Controls.Add(buttons);
            table.SetColumnSpan(buttons, 2);

            m_status = new Label { AutoSize = true, Dock = DockStyle.Fill };
            table.Controls.Add(m_status);
            table.SetColumnSpan(m_status, 2);

            Controls.Add(table);
        }

        private static TextBox AddRow(TableLayoutPanel table, string caption)
        {
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            TextBox textBox = new TextBox { Dock = DockStyle.Fill };
            table.Controls.Add(textBox);
            return textBox;
        }

        private SpatialReference GetProjection()
        {
            string text = m_projection.Text.Trim();
            int epsg;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out epsg))
                return SpatialReference.FromEpsg(epsg);
            return SpatialReference.FromStringAutodetectFormat(text);
        }

        private static double Parse(TextBox textBox)
        {
            return double.Parse(textBox.Text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static string Format(double value)
        {
            return value.ToString("R", CultureInfo.CurrentCulture);
        }

        private void Convert(bool toProjection)
        {
            m_status.Text = string.Empty;
            try
            {
                SpatialReference latLon = SpatialReference.FromEpsg(4326);
                SpatialReference projection = GetProjection();
                if (toProjection)
                {
                    using (BriveVik.Projection.Projection p = new BriveVik.Projection.Projection(latLon, projection))
                    {
                        var result = p.Transform(Parse(m_lon), Parse(m_lat), double.NaN, true);
                        m_x.Text = Format(result.x);
                        m_y.Text = Format(result.y);
                    }
                }
                else
                {
                    using (BriveVik.Projection.Projection p = new BriveVik.Projection.Projection(projection, latLon))
                    {
                        var result = p.Transform(Parse(m_x), Parse(m_y), double.NaN, true);
                        m_lon.Text = Format(result.x);
                        m_lat.Text = Format(result.y);
                    }
                }
            }
            catch (Exception ex)
            {
                m_status.Text = ex.Message;
            }
        }
    }
}
