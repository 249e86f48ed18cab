/*
 * Holds the settings of the graphic export and stores them as XML through IXmlSerializable.
 * WriteXml writes the plain settings as attributes of the current element, then the image format
 * as a child element named ImageFormat. ReadXml reads the same attribute names, then that child. A
 * static helper repairs loaded settings in which a format with fixed resolution was saved with
 * another DPI, by scaling Height and resetting DPI.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Export.ImageFormats;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Export.Grafikexport
{
    public class GrafikExportSettings : IXmlSerializable
    {
        /// <summary>
        /// Values for SelectedTargetType, which is saved under the attribute name TargetType;
        /// nothing here checks that a stored value lies in 0 to 3.
        /// </summary>
        public const int TargetTypeAll = 0;
        public const int TargetTypePrintArea = 1;
        public const int TargetTypeReport = 2;
        public const int TargetTypeVisibleArea = 3;

        public GrafikExportSettings()
        {
        }

        public BaseImageFormat ImageFormat { get; set; }

        public string ReportName { get; set; }
        public string PrintAreaName { get; set; }

        public bool ExportBackground { get; set; }
        public bool OpenInBrowser { get; set; }

        /// <summary>
        /// Height and DPI are kept as strings; FixWrongResolutionSettings leaves the settings
        /// unchanged when either does not parse as an integer.
        /// </summary>
        public string Height { get; set; }
        public string DPI { get; set; }

        public string Filename { get; set; }

        public int SelectedTargetType { get; set; }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // All attributes are read before ReadElements, while the reader still sits on the
            // settings element. The names must match WriteXml (e.g. TargetType for
            // SelectedTargetType), or values are lost on the round trip.
            this.ReportName = helper.GetAttribute("ReportName", this.ReportName);
            this.PrintAreaName = helper.GetAttribute("PrintAreaName", this.PrintAreaName);

            this.ExportBackground = helper.GetAttribute("ExportBackground", this.ExportBackground);
            this.OpenInBrowser = helper.GetAttribute("OpenInBrowser", this.OpenInBrowser);

            this.Height = helper.GetAttribute("Height", this.Height);
            this.DPI = helper.GetAttribute("DPI", this.DPI);
            this.SelectedTargetType = helper.GetAttribute("TargetType", this.SelectedTargetType);

            this.Filename = helper.GetAttribute("Filename", this.Filename);

            helper.ReadElements(null);

            // Read as IXmlSerializable and cast back to BaseImageFormat, matching the type
            // WriteXml uses for this element.
            this.ImageFormat = (BaseImageFormat)helper.Read<IXmlSerializable>("ImageFormat", this.ImageFormat);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            helper.WriteAttributeString("ReportName", this.ReportName);
            helper.WriteAttributeString("PrintAreaName", this.PrintAreaName);

            helper.WriteAttributeString("ExportBackground", this.ExportBackground);
            helper.WriteAttributeString("OpenInBrowser", this.OpenInBrowser);

            helper.WriteAttributeString("Height", this.Height);
            helper.WriteAttributeString("DPI", this.DPI);
            helper.WriteAttributeString("TargetType", this.SelectedTargetType);

            helper.WriteAttributeString("Filename", this.Filename);

            // Written last because an XmlWriter cannot add attributes to an element once its child
            // content has started.
            helper.Write<IXmlSerializable>("ImageFormat", this.ImageFormat);
        }

        #endregion
    }

    public static class GrafikExportSettingsExtensions
    {
        /// <summary>
        /// Bei Bildformaten mit fester Auflösung wurde bei Änderung der Auflösung nicht die Höhe
        /// geändert. Daraus ergibt sich im Settingsdialog für den Grafikexporter eine inkonsistente
        /// Einstellung. Diese Routine korrigiert das.
        /// </summary>
        public static void FixWrongResolutionSettings(GrafikExportSettings grafikExportSettings)
        {
            IFormatWithFixedResolution formatWithFixedResolution = grafikExportSettings.ImageFormat as IFormatWithFixedResolution;

            if (formatWithFixedResolution == null)
                return;

            int dpi;
            if (!int.TryParse(grafikExportSettings.DPI, out dpi))
                return;

            // Ratio of stored DPI to the format's average fixed resolution, e.g. DPI 600 with an
            // average of 300 gives 2.0.
            float relativeResolution = (float)dpi / formatWithFixedResolution.GetAvgFixedResolution();

            // Only reports a mismatch; a ratio of exactly 1 still runs the steps below, which keep
            // the height and rewrite DPI as the rounded average.
            TraceHelper.Assert(relativeResolution == 1.0, "Für ein Bildformat mit fester Auflösung wurde eine ungültige Auflösung gespeichert. Höhe wird korrigiert.");

            int height = 0;
            if (!int.TryParse(grafikExportSettings.Height, out height))
                return;

            // Scales the height back to the fixed resolution, e.g. height 2000 at ratio 2.0
            // becomes 1000, and stores that resolution as DPI, so a second call leaves both as
            // they are.
            height = (int)Math.Round(height / relativeResolution);
            grafikExportSettings.Height = height.ToString();
            // DPI becomes the rounded average resolution, e.g. 300, so height and DPI agree with
            // the format again.
            grafikExportSettings.DPI = ((int)Math.Round(formatWithFixedResolution.GetAvgFixedResolution())).ToString();

        }
    }
}
