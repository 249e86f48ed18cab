/*
 * Writes a SQL Server script that drops and recreates a table for a geographic layer and fills it
 * with one INSERT per WKT geometry, then adds a spatial index, an SRID check and a metadata block.
 * The base command's OnExecute calls BeforeExec, which reloads the last-used settings from the
 * registry when a parent window exists. It then shows the property dialog and the save dialog, and
 * finally calls WriteContent. WriteContent emits the statements in a fixed order (drop, create,
 * inserts, index, constraint, metadata) and stores the settings again only after the file is
 * closed. Table creation and inserts share UseColumn and GetColumnOutputName, so the column list
 * and every value list line up.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Data.Common;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
    public class CommandCreateSqlServerImportScript : CommandExportWktBase
    {
        /// <summary>
        /// Handed to the base constructor as the command's name; holds the class name.
        /// </summary>
        public static string CommandName = nameof(CommandCreateSqlServerImportScript);

        /// <summary>
        /// Saved and restored with the last-used settings; true when the registry holds no value.
        /// </summary>
        [Category("Optionen"), LTProperty("Metadatentabelle anpassen")]
        [DefaultValue(true)]
        public bool InsertMetadata { get; set; } = true;

        static CommandCreateSqlServerImportScript()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(CommandCreateSqlServerImportScript));
        }

        public CommandCreateSqlServerImportScript(GeographicLayer gl)
            : base(gl, CommandName, "Wkt\\MSSQL Importskript erzeugen")
        {
            // TableName is not persisted, so it starts as the layer caption on every construction.
            // The other values set here are only fallbacks that RestoreSettings replaces with
            // stored values.
            TableName = gl.Caption;
            DatabaseName = "Database";
            RestoreSettings();
        }

        [Category("Datenbank"), LTProperty("Tabellenname")]
        public string TableName { get; set; }

        [Category("Datenbank"), LTProperty("Datenbankname")]
        public string DatabaseName { get; set; }

        [Category("Optionen"), LTProperty("Eigene laufende Nummer als ID")]
        public bool UseOwnID { get; set; }

        /// <summary>
        /// Not persisted. When false, UseMultiLineStrings returns false, ToWkt is told to split
        /// collections, and every polyline of an element becomes its own LINESTRING row.
        /// </summary>
        [Category("Optionen"), LTProperty("Komplexe Poly-Linien als MULTILINESTRING exportieren")]
        public bool _UseMultiLineStrings { get; set; }

        /// <summary>
        /// Decides the column type in WriteCreateTable, the cast in each insert, and whether the
        /// spatial index gets a bounding box.
        /// </summary>
        [Category("Optionen"), LTProperty("Geometriespeicherung")]
        public SqlServerGeoTypes SqlServerGeoType { get; set; }

        #region Last-Used-Settings

        /// <summary>
        /// Stores the settings under the same key and names that RestoreSettings reads, with the
        /// enum as its integer value. It is called only at the end of WriteContent, so a failed
        /// export leaves the stored settings unchanged.
        /// </summary>
        private void SaveSettings()
        {
            Registry.Default.WriteValue(@"Settings\WktExport", nameof(DatabaseName), DatabaseName);
            Registry.Default.WriteValue(@"Settings\WktExport", nameof(SqlServerGeoType), (int)SqlServerGeoType);
            Registry.Default.WriteValue(@"Settings\WktExport", nameof(UseOwnID), UseOwnID);
            Registry.Default.WriteValue(@"Settings\WktExport", nameof(InsertMetadata), InsertMetadata);
        }

        /// <summary>
        /// Each current value is passed as the fallback, so a missing registry value keeps it; the
        /// geo type round-trips through int.
        /// </summary>
        private void RestoreSettings()
        {
            DatabaseName = Registry.Default.ReadValue(@"Settings\WktExport", nameof(DatabaseName), DatabaseName);
            SqlServerGeoType = (SqlServerGeoTypes)Registry.Default.ReadValue(@"Settings\WktExport", nameof(SqlServerGeoType), (int)SqlServerGeoType);
            UseOwnID = Registry.Default.ReadValue(@"Settings\WktExport", nameof(UseOwnID), UseOwnID);
            InsertMetadata = Registry.Default.ReadValue(@"Settings\WktExport", nameof(InsertMetadata), InsertMetadata);
        }

        #endregion Last-Used-Settings

        protected override bool UseMultiLineStrings() => _UseMultiLineStrings;

        /// <summary>
        /// Closing brackets are doubled so the name stays one identifier: a caption A]B gives
        /// [dbo].[A]]B].
        /// </summary>
        public string FullTableName => "[dbo].[" + EscapeIdentifier(TableName) + "]";

        private static string EscapeIdentifier(string name) => name?.Replace("]", "]]");

        /// <summary>
        /// Doubles single quotes for use inside a string literal, so O'Neil becomes O''Neil; null
        /// stays null through the ?. operator.
        /// </summary>
        private static string EscapeLiteral(string text) => text?.Replace("'", "''");

        protected override void BeforeExec(IWin32Window parentWindow)
        {
            base.BeforeExec(parentWindow);

            // Only when running interactively: reloads the stored settings so the dialog shows
            // values saved by any export finished after this instance was constructed.
            if (parentWindow != null)
            {
                RestoreSettings();
            }
        }

        protected override bool AskFilename(IWin32Window parentWindow)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "SQL-Dateien|*.sql";
            sfd.FileName = Layer.Caption + ".sql";
            // Cancelling returns false, which makes OnExecute stop before anything is written.
            if (sfd.ShowDialog(parentWindow) != DialogResult.OK)
            {
                return false;
            }
            Filename = sfd.FileName;
            return true;
        }

        protected override bool AskExportSettings(IWin32Window parentWindow)
        {
            // Edits this object's properties in a dialog; the result tells OnExecute whether to go
            // on to the file dialog.
            return PageProperties.EditPropertiesSimple(parentWindow, "SQL-Importskript erzeugen", "Einstellungen", this);
        }

        /// <summary>
        /// Doubles become [float], ints [int], everything else [nvarchar](255).
        /// </summary>
        private static string ToDbTypeString(Type t)
        {
            if (t == typeof(double))
            {
                return "[float]";
            }
            if (t == typeof(int))
            {
                return "[int]";
            }
            // Type checks are exact, so float, long, decimal, bool and DateTime columns all become
            // nvarchar(255). This matches the insert code, which writes such values as quoted
            // strings.
            return "[nvarchar](255)";
        }

        private static string ToDbTypeString(Column c)
        {
            return ToDbTypeString(c.DataType);
        }

        protected override void WriteContent(PointFTransformation trans, bool flaechig)
        {
            // The inserts need a LogicalLayerDataSource; any other source throws before the file
            // is opened.
            if (!(Layer.ToDataSource() is LogicalLayerDataSource ds))
            {
                throw new Exception("99750683 ToDataSource failed");
            }

            using (StreamWriter sw = new StreamWriter(Filename))
            {
                sw.WriteLine("USE [" + EscapeIdentifier(DatabaseName) + "]");

                // The drop precedes the create so the script can be run again on the same
                // database. The constraint is added after the inserts, so its WITH CHECK validates
                // the rows already loaded.
                WriteDropExistingTable(sw);
                WriteCreateTable(sw, ds);
                WriteFeaturesInsertStatement(sw, ds, trans, flaechig);
                WriteCreateSpatialIndexStatement(sw);
                WriteTableConstraints(sw);

                WriteModifyMetadataTable(sw);
            }

            // Reached only after the writer has been closed without an exception.
            SaveSettings();
        }

        private bool UseColumn(Column c)
        {
            // These four names are always skipped, even when visible; every other column must be
            // visible and not an infrastructure column. WriteCreateTable and
            // WriteFeaturesInsertStatement both call this, which keeps their column lists
            // identical.
            switch (c.Name)
            {
                case "BaseColor":
                case "Area":
                case "AnzahlTeilpolygone":
                case "AnzahlKoordinaten":
                    return false;
            }
            return c.Visible && !c.IsInfrastructureColumn;
        }

        private static string GetColumnOutputName(Column c)
        {
            // The output name is the caption, not Name. A caption of ID in any letter case, such
            // as id, would collide with the generated identity column, so it becomes ID_2.
            if (string.Equals(c.Caption, "ID", StringComparison.InvariantCultureIgnoreCase))
            {
                return "ID_2";
            }
            return c.Caption;
        }

        private void WriteCreateTable(StreamWriter outputFile, IDataSource ds)
        {
            outputFile.WriteLine("CREATE TABLE " + FullTableName + " (");
            // The identity column always comes first; inserts name it only when UseOwnID is set.
            outputFile.WriteLine("   [ID] [int] IDENTITY(1,1) NOT NULL,");
            foreach (Column c in ds.Columns)
            {
                if (!UseColumn(c))
                {
                    continue;
                }
                outputFile.WriteLine("   [" + EscapeIdentifier(GetColumnOutputName(c)) + "] " + ToDbTypeString(c) + " NULL,");
            }
            if (SqlServerGeoType == SqlServerGeoTypes.Geography)
            {
                outputFile.WriteLine("   [geom] [geography] NULL");
            }
            else
            {
                outputFile.WriteLine("   [geom] [geometry] NULL");
            }
            outputFile.WriteLine("   PRIMARY KEY CLUSTERED([ID] ASC)");
            outputFile.WriteLine(")");
        }

        private void WriteDropExistingTable(StreamWriter outputFile)
        {
            // The lookup matches TABLE_NAME only, without the schema, and quotes the name as a
            // literal, while DROP uses the bracketed identifier.
            outputFile.WriteLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'" + EscapeLiteral(TableName) + "') BEGIN DROP TABLE " + FullTableName + " END");
        }

        private void WriteTableConstraints(StreamWriter outputFile)
        {
            // The constraint name embeds the table name, so each table gets its own. SRID 4326 is
            // the value every insert passes to STGeomFromText, and the second statement enables
            // the constraint.
            string cname = "[enforce_srid_geometry_" + EscapeIdentifier(TableName) + "]";
            outputFile.WriteLine("ALTER TABLE " + FullTableName + "  WITH CHECK ADD  CONSTRAINT " + cname + " CHECK  (([geom].[STSrid]=(4326)))");
            outputFile.WriteLine("ALTER TABLE " + FullTableName + " CHECK CONSTRAINT " + cname);
        }

        private string GetGeometryType()
        {
            // Same test that OnExecute uses for flaechig. The reported type is always a multi
            // type, even though rows may hold POLYGON or LINESTRING.
            if (IsFlaechig(Layer.LogicalLayer))
            {
                return "MultiPolygon";
            }
            return "MultiLineString";
        }

        private void WriteModifyMetadataTable(StreamWriter outputFile)
        {
            // Replace substitutes every occurrence of each placeholder in the template. Write
            // rather than WriteLine keeps the template's own line breaks as they are.
            string ss = SqlServerSkriptNonLocalizedResources.SQLCreateGeometryColumns;
            ss = ss.Replace("_DB_NAME_", DatabaseName);
            ss = ss.Replace("_TAB_NAME_", TableName);

            ss = ss.Replace("_GEOM_TYPE_", GetGeometryType());
            outputFile.Write(ss);
        }

        private static string ToImportScriptString(object value)
        {
            // null and DBNull become the SQL keyword NULL. Anything else is turned into text with
            // ToString, gets its quotes doubled and an N prefix, so O'Neil becomes N'O''Neil'.
            if (!value.IsNotNullOrDBNull())
            {
                return "NULL";
            }
            string s = value.ToString();
            string ss = s.Replace("'", "''");
            return "N'" + ss + "'"; // N-Prefix für Unicode!!!
        }

        private void WriteFeaturesInsertStatement(StreamWriter outputFile, LogicalLayerDataSource ds, PointFTransformation trans, bool flaechig)
        {
            // Writes one INSERT per WKT string, not per element, so an element whose polylines are
            // split yields several rows.
            StringBuilder insertStatement = new StringBuilder();

            CommaSeparatedStringBuilder columnNames = new CommaSeparatedStringBuilder();
            if (UseOwnID)
            {
                columnNames.Append("[ID]");
            }
            foreach (Column c in ds.Columns)
            {
                if (UseColumn(c))
                {
                    columnNames.Append("[" + EscapeIdentifier(GetColumnOutputName(c)) + "]");
                }
            }
            columnNames.Append("[geom]");

            insertStatement.Append("INSERT " + FullTableName + " (" + columnNames.ToString() + ") VALUES (");
            // prefix is captured here, e.g. INSERT [dbo].[T] ([ID], [Name], [geom]) VALUES (, and
            // is written at the start of every row; s1 closes each row.
            string prefix = insertStatement.ToString();
            string s1 = ")";
            insertStatement.Append(columnNames.ToString() + " (");

            // Used columns are collected once. Values are still taken in ds.Columns order, so they
            // match the column-name order built above.
            var cs = new System.Collections.Generic.HashSet<Column>();
            foreach (Column c in ds.Columns)
            {
                if (UseColumn(c))
                {
                    cs.Add(c);
                }
            }

            if (UseOwnID)
            {
                // Explicit values for the identity column ID are accepted only while
                // IDENTITY_INSERT is ON; it is switched OFF after the last row.
                outputFile.WriteLine("SET IDENTITY_INSERT " + FullTableName + " ON");
            }

            int n = 0;
            foreach (ILayerElement lel in Layer.LogicalLayer.Elements)
            {
                foreach (string wktGeom in ToWkt(lel, trans, flaechig, NormalizeOrientation, !UseMultiLineStrings()))
                {
                    outputFile.Write(prefix);
                    CommaSeparatedStringBuilder values = new CommaSeparatedStringBuilder();

                    // n counts rows, not elements: an element split into three LINESTRINGs gets
                    // three consecutive IDs.
                    n++;
                    if (UseOwnID)
                    {
                        values.Append(n.ToString());
                    }

                    foreach (Column c in ds.Columns)
                    {
                        if (cs.Contains(c))
                        {
                            // Cells are addressed by the column and the element's Index.
                            object value = ds[c, (int)lel.Index];

                            if (!value.IsNotNullOrDBNull())
                            {
                                values.Append("NULL");
                            }
                            else if (c.DataType == typeof(int))
                            {
                                // Casts assume non-null values; null and DBNull cells are written
                                // as NULL above.
                                values.Append(XmlConvert.ToString((int)value));
                            }
                            else if (c.DataType == typeof(double))
                            {
                                // XmlConvert formats independently of the current culture, so 1.5
                                // is written as 1.5, not 1,5.
                                values.Append(XmlConvert.ToString((double)value));
                            }
                            else
                            {
                                values.Append(ToImportScriptString(value));
                            }
                        }
                    }

                    string geoType1 = "geography";
                    // Any value other than Geometry keeps geography.
                    if (SqlServerGeoType == SqlServerGeoTypes.Geometry)
                    {
                        geoType1 = "geometry";
                    }

                    // ToWkt output holds only keywords, numbers, spaces, commas and parentheses,
                    // so it goes into the literal as is; 4326 must match the CHECK constraint.
                    string geoText = geoType1 + "::STGeomFromText('" + wktGeom + "', 4326)";
                    values.Append(geoText);
                    outputFile.Write(values.ToString());
                    outputFile.WriteLine(s1);
                }
            }

            if (UseOwnID)
            {
                outputFile.WriteLine("SET IDENTITY_INSERT " + FullTableName + " OFF");
            }
        }

        private void WriteCreateSpatialIndexStatement(StreamWriter outputFile)
        {
            // A geography index takes no bounding box; a geometry index needs one, taken from the
            // layer bounds below.
            if (SqlServerGeoType == SqlServerGeoTypes.Geography)
            {
                outputFile.WriteLine("CREATE SPATIAL INDEX [geog_sidx] ON " + FullTableName + " ([geom])");
                return;
            }

            // Projection is set by OnExecute only while WriteContent runs, so here it holds the
            // layer-to-WGS84 projection.
            var bounds = Layer.Bounds;

            // Transformation der Bounds ins WGS84
            if (Projection != null)
            {
                bounds = Projection.TransformBounds(bounds);
            }

            outputFile.WriteLine("CREATE SPATIAL INDEX [geog_sidx] ON " + FullTableName + " ([geom])"
                                 + " WITH (BOUNDING_BOX =(" + XmlConvert.ToString(bounds.Left) + ", " + XmlConvert.ToString(bounds.Top) + ", " + XmlConvert.ToString(bounds.Right) + ", " + XmlConvert.ToString(bounds.Bottom) + "))");
        }
    }
}
