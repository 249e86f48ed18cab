/*
 * Copies values from a source column chosen by the user into the target column of the same data
 * source, row by row, converting each value to the target type. The menu item gets a dropdown of
 * visible columns, rebuilt on each opening and reset to a placeholder on close. Clicking a column
 * sets SourceColumn for one run, executes the command and restores the previous SourceColumn.
 * Execution wraps the row loop in batch updates of the data source and, when one is found, its
 * geographic layer. It reports progress with cancel support through ProgressChanged, and after the
 * loop it throws if any row failed to convert or had an empty source value.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.CommandSupport;
using BriveVik.Common.Conversion;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.TableCommands
{
    internal class CommandSpaltenwerteUebernehmen : Command, IProgressReporter, Common.Controls.CommandSupport.ICommandCustomToolStripItem
    {
        /// <summary>
        /// Target column, fixed at construction; every written value goes into this column.
        /// </summary>
        private Column m_column;
        private ToolStripMenuItem m_menuItem;

        public CommandSpaltenwerteUebernehmen(Column col)
            : base((typeof (CommandSpaltenwerteUebernehmen)).FullName, "Werte übernehmen aus")
        {
            m_column = col;
            // Created here, so FireProgress always finds a non-null event and always builds and
            // fires progress arguments.
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // Visible only with extended editing; enabled only when the column and its data source
            // exist, are not deleted, the source allows editing and the column is not read-only.
            Visible = Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing();
            Enabled = !m_column.IsNullOrDeleted() && m_column.DataSource != null && !m_column.DataSource.Deleted &&
                      m_column.DataSource.AllowEdit && m_column.ReadOnly == false
                ;
            base.OnUpdate(updateArgs);
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // The checks are repeated because execution can run without a fresh update; this step
            // also requires a SourceColumn from the same data source.
            if (m_column.IsNullOrDeleted() || m_column.ReadOnly) return;

            DataSourceBase ds = m_column.DataSource;
            if (ds.IsNullOrDeleted() || ds.AllowEdit == false) return;

            if (SourceColumn.IsNullOrDeleted() || SourceColumn.DataSource != ds) return;

            // First conversion route: the source column's TypeConverter, kept only if it reports
            // that it can convert to the target DataType.
            System.ComponentModel.TypeConverter sourceTypeConverterNewWay = SourceColumn.TypeConverter;
            if (sourceTypeConverterNewWay != null)
            {
                if (!sourceTypeConverterNewWay.CanConvertTo(m_column.DataType))
                {
                    sourceTypeConverterNewWay = null;
                }
            }

            // Last route, tried after a failed conversion: the source value is turned into a
            // string and the string is parsed by the target converter, allowed only when both
            // converters support strings.
            bool canConvertbothToString = SourceColumn.TypeConverter != null
                                          && SourceColumn.TypeConverter.CanConvertTo(typeof(string))
                                          && m_column.TypeConverter != null
                                          && m_column.TypeConverter.CanConvertFrom(typeof(string));

            ds.BeginDataBatchUpdate();

            Common.Interfaces.IBatchUpdate gl = null;

            // The geographic layer comes either from a GeographicLayerDataSource directly or from
            // the InnerList of a DataSource; when neither matches, only the data source batch is
            // opened.
            GeographicLayerDataSource gds = ds as GeographicLayerDataSource;
            if (gds == null && ds is DataSource)
            {
                gds = ((DataSource)ds).InnerList as GeographicLayerDataSource;
            }

            if (gds != null)
            {
                gl = gds.GeographicLayer;
            }

            if (gl != null)
            {
                gl.BeginBatchUpdate();
            }

            bool error = false;

            int findValuesFailedRows = 0;
            int typeConversionErrorsNewWay = 0;
            int typeConversionErrorsRawWay = 0;
            int typeConverterStringErrors = 0;

            // Despite its name, this flag gates the LTConvert route, which runs only while
            // sourceTypeConverterNewWay is null.
            bool convertNewWay = true;

            for (int r = 0; r < ds.Count; r++)
            {
                // gibt ungünstiges Speichernutzer-Verhalten bei größeren Datensätzen!
                // während dieses ProgressBar zum Abbrechen ermöglicht
                if (!FireProgress((r * 100f) / ds.Count, false))
                {
                    break;
                }

                try
                {
                    bool ok = false;

                    object wantedObject;

                    //wir holen uns den Wert vom Setting Key
                    wantedObject = SourceColumn[r];

                    // Null, DBNull and empty-string values are counted and the target cell is left
                    // unchanged.
                    if (wantedObject.IsNullOrDBNullOrEmptyString())
                    {
                        findValuesFailedRows++;
                    }
                    else
                    {
                        object convertedObject = null;

                        if (sourceTypeConverterNewWay != null)
                        {
                            ok = true;
                            try
                            {
                                convertedObject = sourceTypeConverterNewWay.ConvertTo(wantedObject, m_column.DataType);
                                // Each route is dropped only after more than
                                // MaxExceptionsWithoutSuccess failures in a row, i.e. 21 at the
                                // default of 20; any success resets its count to zero.
                                typeConversionErrorsNewWay = 0; //ein Erfolg, daher resetten
                            }
                            catch
                            {
                                ok = false;
                                typeConversionErrorsNewWay++;
                                if (typeConversionErrorsNewWay > MaxExceptionsWithoutSuccess)
                                {
                                    // Once the converter is dropped, later rows fall through to
                                    // the LTConvert route in the else branch.
                                    sourceTypeConverterNewWay = null;
                                }
                            }
                        }
                        // wird der TypeConverter nun nicht benutzt, so wird einfach normale Typumwandlung (Conversion) benutzt
                        else if (convertNewWay)
                        {
                            convertedObject = LTConvert.TryChangeType(wantedObject, m_column.DataType, out ok);

                            if (ok == false)
                            {
                                typeConversionErrorsRawWay++;
                                if (typeConversionErrorsRawWay > MaxExceptionsWithoutSuccess)
                                {
                                    convertNewWay = false;
                                }
                            }
                            else
                            {
                                typeConversionErrorsRawWay = 0;
                            }
                        }

                        // Tried whenever the earlier routes did not succeed, including rows where
                        // neither of them ran.
                        if (ok == false && canConvertbothToString)
                            {
                                try
                                {
                                    string temp = SourceColumn.TypeConverter.ConvertToString(wantedObject);
                                    convertedObject = m_column.TypeConverter.ConvertFromString(temp);
                                    ok = true;
                                    typeConverterStringErrors = 0; //ein Erfolg, daher resetten
                                }
                                catch
                                {
                                    typeConverterStringErrors++;
                                    if (typeConverterStringErrors > MaxExceptionsWithoutSuccess)
                                    {
                                        canConvertbothToString = false;
                                    }
                                }
                            }

                        if (ok)
                        {
                            ds[m_column, r] = convertedObject;
                        }
                        else //da ist noch was kaputt
                            {
                                error = true;
                            }
                    }
                }
                catch (Exception)
                {
                    // An exception from reading or writing a row marks the run as failed, but the
                    // loop continues with the next row.
                    error = true;
                }
            }

            // batchends
            if (gl != null)
            {
                gl.EndBatchUpdate();
            }
            ds.EndDataBatchUpdate();

            // finished=true forces the event to fire and then clears m_pea for the next run.
            FireProgress(100, true);

            // A conversion error takes precedence over the empty-value message; both are thrown
            // only after the batches are closed.
            if (error) //da ist noch was kaputt
            {
                throw new Exception("Aufgrund von Typumwandlungsfehlern konnten nicht alle Daten übernommen werden");
            }

            if (findValuesFailedRows > 0)
            {
                throw new Exception(String.Format(
                    "In {0} Zeilen war der Quellwert leer und wurde nicht übernommen.",
                    findValuesFailedRows));
            }
        }

        public Column SourceColumn { get; set; }

        /// <summary>
        /// The placeholder item keeps the menu entry a submenu before any columns are listed; the
        /// real items are filled in by DropDownOpening.
        /// </summary>
        public ToolStripMenuItem InternalCreateCustomToolStripMenuItem()
        {
            m_menuItem = new CommandBoundToolStripMenuItem(this);

            ToolStripDropDown tsd = new ToolStripDropDown(); //fürs erste unden Eintrag
            m_menuItem.DropDown = tsd; //fürs erste unden Eintrag
            m_menuItem.DropDownItems.Add("Dummy");

            m_menuItem.DropDownOpening += tsi_DropDownOpening;
            m_menuItem.DropDownClosed += tsi_DropDownClosed;

            return m_menuItem;
        }

        /// <summary>
        /// Putting the placeholder back means the next opening builds the list again from the
        /// columns present at that time.
        /// </summary>
        private void tsi_DropDownClosed(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = sender as ToolStripMenuItem;

            if (mi == null) return;

            mi.DropDownItems.Clear();

            mi.DropDownItems.Add("Dummy");
        }

        private void tsi_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = sender as ToolStripMenuItem;

            if (mi == null) return;

            mi.DropDownItems.Clear();

            DataSourceBase ds = m_column.DataSource;

            if (ds == null) return;

            // Every visible, non-hidden column is listed, including the target column itself.
            foreach (Column c in ds.Columns)
            {
                if (c.Visible && !c.Hidden)
                {
                    ToolStripMenuItem tsi;
                    tsi = new ToolStripMenuItem(c.Caption);
                    tsi.Tag = c;
                    tsi.Click += tsiDropDown_Click;
                    mi.DropDownItems.Add(tsi);
                }
            }
        }

        private async void tsiDropDown_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsi = sender as ToolStripMenuItem;
            if (tsi == null) return;

            // SourceColumn is swapped in for this run only; a missing tag or a column from another
            // data source restores the previous value and returns.
            var currentSourceColumn = SourceColumn; // in case something goes wrong.
            SourceColumn = tsi.Tag as Column;
            if (SourceColumn == null || SourceColumn.DataSource!=m_column.DataSource)
            {
                SourceColumn = currentSourceColumn;
                return;
            }

            await ExecuteAsync();

            SourceColumn = currentSourceColumn;
        }
        
        /// <summary>
        /// Number of consecutive failures a conversion route may reach before it is abandoned for
        /// the rest of the run.
        /// </summary>
        private static int MaxExceptionsWithoutSuccess = 20;

        /// <summary>
        /// Returns true to continue and false when a listener set Cancel. An unfinished report is
        /// skipped if its integer percent matches the last one, e.g. 25.3 after 25.9 both give 25,
        /// so only the first of the two fires.
        /// </summary>
        private bool FireProgress(float f, bool finished)
        {
            if (ProgressChanged == null)
            {
                return true;
            }
            bool cancel = false;
            if (m_pea != null && !finished)
            {
                if (m_pea.Percent.HasValue)
                {
                    if ((int)m_pea.Percent.Value == (int)f)
                    {
                        return true; //schon angezeigt, da sparen wir uns den Event
                    }
                }
            }

            if (m_pea == null)
            {
                m_pea = new ProgressEventArgs(this, "Werte übernehmen");
            }

            m_pea.CancelSupported = true;
            m_pea.Percent = f;
            m_pea.Finished = finished;

            ProgressChanged.Fire(new object[] { this, m_pea});

            cancel = m_pea.Cancel;
            if (finished)
            {
                m_pea = null;
            }
            return !cancel; //Progress-Rückgabe ist true zum Weitermachen, false zum Abbruch
        }

        /// <summary>
        /// Returns null, so a custom item is supplied only through the menu-item variant below.
        /// </summary>
        ToolStripItem ICommandCustomToolStripItem.CreateToolStripItem()
        {
            return null;
        }

        ToolStripMenuItem ICommandCustomToolStripItem.CreateToolStripMenuItem()
        {
            return InternalCreateCustomToolStripMenuItem();
        }

        #region IProgressReporter Member

        /// <summary>
        /// Reused across the calls of one run so that repeated percentages can be detected; reset
        /// after the finished report.
        /// </summary>
        private ProgressEventArgs m_pea;

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

        #endregion
    }
}
