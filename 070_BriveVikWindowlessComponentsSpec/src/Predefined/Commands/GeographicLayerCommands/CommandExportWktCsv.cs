/*
 * Exports a layer as a semicolon-separated CSV file with a header line and then one line per
 * element, holding its key, its quoted name and its WKT geometry.
 */
using System.IO;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
    public class CommandExportWktCsv : CommandExportWktBase
    {
        public static string CommandName = nameof(CommandExportWktCsv);

        public CommandExportWktCsv(GeographicLayer gl)
            : base(gl, CommandName, "Wkt\\Csv-Datei mit WKT-Geometrie exportieren")
        {
        }
        protected override bool AskFilename(IWin32Window parentWindow)
        {
            // The dialog is disposed when the method returns; cancelling makes OnExecute stop.
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "CSV-Dateien|*.csv";
                sfd.FileName = Layer.Caption + ".csv";
                if (sfd.ShowDialog(parentWindow) != DialogResult.OK)
                {
                    return false;
                }
                Filename = sfd.FileName;
                return true;
            }
        }

        protected override void WriteContent(PointFTransformation trans, bool flaechig)
        {
            using (StreamWriter sw = new StreamWriter(Filename))
            {
                sw.WriteLine("Nummer;Name;WKT");

                foreach (ILayerElement lel in Layer.LogicalLayer.Elements)
                {
                    // UseMultiLineStrings is not overridden here, so splitCollections is false and
                    // each element yields at most one WKT string.
                    foreach (string icf in ToWkt(lel, trans, flaechig, NormalizeOrientation, !UseMultiLineStrings()))
                    {
                        // The name is quoted with inner quotes doubled; the key and WKT
                        // are not quoted.
                        sw.Write($"{lel.Key};\"{GetText(lel)?.Replace("\"", "\"\"")}\";{icf}");
                    }
                    // Ends the element's line even when ToWkt yielded nothing, which leaves a
                    // blank line.
                    sw.WriteLine();
                }
            }
        }
    }
}
