/*
 * Adds an analysis's own columns to a result table at a moving insert position. AddResultColumns
 * picks a classified or unclassified layout, and the geocoder, moved-symbol and label methods add
 * further column groups. Every add method reuses a column already present under its generated
 * name, advances a local cursor per column and writes it back to InsertPosition, so successive
 * calls place their groups one after another. Subclasses supply only the base source and the
 * mapping from a data index to its column. When UsedColumns is set, each placed column is
 * recorded, and RemoveUnusedColumns drops the rest.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Collections;
using BriveVik.Data.Common;
using BriveVik.Data.FormatSettings;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Classify;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Data;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    /// <summary>
    /// Hilfsklasse zum Generieren der benötigten Spalten in der Ergebnistabelle zur Analyse.
    /// </summary>
    public abstract class ResultTableColumnsHelper
    {
        /// <summary>
        /// InsertColumn appends whenever the position is at or beyond the column count, so this
        /// start value appends at the end for any table with at most that many columns.
        /// </summary>
        public static int InsertBehindPosition = 5000;
        protected ResultTableColumnsHelper() {}

        /// <summary>
        /// Die für diese Analyse relevante Analysengrundlage.
        /// </summary>
        public Analysis Analyse { get; set; }

        /// <summary>
        /// Spezifiziert die Position, an welcher die Spalten eingefügt werden. Per Default ist diese auf 5000 gesetzt.
        /// </summary>
        public int InsertPosition { get; set; } = InsertBehindPosition;

        /// <summary>
        /// Liste aller Spalten, welche erzeugt wurden. Kann benutzt werden, um nicht verwendete Spalten entfernen
        /// zu können.
        /// </summary>
        public List<Column> UsedColumns { get; set; }

        /// <summary>
        /// Turns an EditedFeature into the display text used in captions of classification, index
        /// and null-based value columns.
        /// </summary>
        private EditedFeatureConverter m_efc = new EditedFeatureConverter();

        /// <summary>
        /// Ergänzt die Ergebnistabelle ds
        /// </summary>
        public void AddResultColumns(DataSourceBase ds)
        {
            // Analyse must be set before any column work, because the layout choice and both base
            // lookups read it.
            if (Analyse == null)
                throw new System.InvalidOperationException("950743707: Analyse==null");
            if (Analyse.DataColumnNames.Count == 0)
            {
                //Dann gibt es noch keine DataSource und somit auch keine Ergebnistabelle und auch keine Klassifizierung.
                //(Die Spaltennamen aus der ursprünglichen Datenbasis werden erst bei der Projektion bestimmt).
                //Somit können auch keine Spalten in die Ergebnistabelle geschrieben werden.
                AddLabelColumn(ds);
                return;
            }
            // The classified layout is used only when an implementation is provided and its count
            // is at most the base column count minus one. For example, 3 features with a 4-column
            // source qualify, but with a 3-column source they fall back to the unclassified
            // layout.
            IKlassifizierteAnalyseImplementation ai = (Analyse as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
            if (ai != null
                && ai.Count <= (GetBaseDataSource().Columns.Count - 1))
            {
                //Bei klassifizierten Analysen (Analysen, welche IKlassifizierteAnalyseImplementation bereitstellen) werden die im Ergebnisdatensatz
                //vorhandenen Spalten durch spezielle Klasse ersetzt, welche die Daten in Abhängigkeit der vorhandenen Klassifikation darstellen.
                //(i.e. bei Verwendung von mehreren parallelen Klassifikationen)

                //Ausserdem sind bei Grundlayeranalysen die Spalten um einen Verweis auf die benutzte Klassifikation erweitert, vor allem, um optional
                //die mit der Klassifikation verbundenen Farben in besonderen Darstellungsformen einsetzen zu koennen. (Bei Flaechenanalysen derzeit generell)
                InitColumnsKlassifiziert(ai, ds);
            }
            else
            {
                //ansonsten einfach alle mit einer entsprechenden Umsetzfunktion in die Ergebnis-Tabelle integrieren
                InitColumnsNichtKlassifiziert(ds);
            }
            // The label column lands after the data columns because the layout methods have
            // already advanced InsertPosition.
            AddLabelColumn(ds);
        }

        /// <summary>
        /// Appends when the index is at or past the end, so the default 5000 on a 12-column table
        /// simply appends; otherwise the column is inserted at that index.
        /// </summary>
        private static void InsertColumn(DataSourceBase ds, Column c, int insertAt)
        {
            if (insertAt >= ds.Columns.Count)
            {
                ds.Columns.Add(c);
                return;
            }
            ds.Columns.InsertAt(insertAt, c);
        }

        /// <summary>
        /// For each classified feature i, places a group of three columns: a value column, a
        /// classification column and a hidden class-index column. The latter two are linked to the
        /// value column by its name and to the analysis through the provider.
        /// </summary>
        private void InitColumnsKlassifiziert(IKlassifizierteAnalyseImplementation kai, DataSourceBase ds)
        {
            var kaip = this.Analyse as IKlassifizierteAnalyseImplementationProvider;
            // The created classification and index columns hold this provider reference, so
            // Analyse has to expose it as well as the passed implementation.
            if (kaip == null)
                throw new System.InvalidOperationException("6573478630: IKlassifizierteAnalyseImplementation belegt, obwohl kein IKlassifizierteAnalyseImplementationProvider");
            // Counts how often each feature has occurred so far in this loop, so a repeated
            // feature gets distinct column names.
            ObjectCounter<EditedFeature> ocEditedFeatures = new ObjectCounter<EditedFeature>();            
            int insertPos = this.InsertPosition;
            for (int i = 0; i < kai.Count; i++)
            {
                Column basedColumn = this.GetBaseDataColumn(i);
                // A null base column is tolerated only when the analysis allows a null name at i.
                // Otherwise the index is skipped with a warning, no group is created for it, and
                // the cursor does not move.
                if (basedColumn == null)
                {
                    if (!this.Analyse.AllowNullDataColumnNames(i))
                    {
                        TraceHelper.Assert(this.Analyse.AllowNullDataColumnNames(i));
                        AnalysisTrace.TraceWarning("GetBaseDataColumn liefert null.");
                        continue;
                    }
                }

                // Without a base column the value column is typed as string, and that type name
                // also goes into the column name.
                Type colDataType = basedColumn?.DataType ?? typeof(string);

                EditedFeature ef = kai.GetEditedFeature(i);

                
                // Because the count is read before Add, the first occurrence gets no suffix and
                // the second gets "1". This gives names such as "<feature>_W_Double" and then
                // "<feature>1_W_Double"; the same suffix is reused for the classification and
                // index column names.
                int substColCounter = ocEditedFeatures.GetCount(ef);
                string substColNamingSuffix = (substColCounter > 0) ? substColCounter.ToString() : string.Empty;
                ocEditedFeatures.Add(ef);

                string name = string.Format("{0}{1}_{2}_{3}", ef.ToString(), substColNamingSuffix, "W", colDataType.Name);

                Column c = null;
                if (ds.Columns.Contains(name))
                {
                    //Wir brauchen hier zunächst noch mal diese Prüfung:
                    if (!(ds.Columns[name] is WertColumn))
                    {
                        //In diesem Fall wurde ein 'WertColumn' erwartet, dies ist aber gegen geänderte Implementierungen
                        //passiert.
                        //Wir versuchen die Spalte durch eine neue Variante zu ersetzen. Es kann aber natürlich
                        //hier Datenverlust auftreten.
                        AnalysisTrace.TraceInformation("Spalte '" + ds.Columns[name].Caption + "' in Analyse-Ergebnistabelle '" + ds.Caption + "' ist nicht vom Typ 'WertColumn' wird durch eine neue Spalte mit Typ 'WertColumn' ersetzt.");
                        ds.Columns.Remove(name);
                    }
                }
                int pos = 0;
                // Checked again after a possible removal. A surviving WertColumn is reused and
                // only rebound to the current base column's name; otherwise a new one is created.
                if (ds.Columns.Contains(name))
                {
                    c = ds.Columns[name];
                    c.InnerColumnName = basedColumn?.Name;
                }
                else
                {
                    Column clone = this.GetBaseDataColumn(i);
                    // Wraps the base column when there is one. The lookup is repeated here even
                    // though basedColumn already holds its result.
                    c = clone != null ? new WertColumn(clone) : new WertColumn();
                    c.HasSettings = true;
                    // HasIdentity must be true before SelectUniqueName, which throws otherwise.
                    c.HasIdentity = true;
                    // If another column already holds the name, a counter is appended until the
                    // name is free: "X" becomes "X0", then "X1".
                    c.SelectUniqueName(name, ds.Columns);
                    InsertColumn(ds, c, insertPos);
                }
                
                // Caption and type settings are copied on every run, including for reused columns,
                // so a changed source type carries over. Without a base column the caption joins
                // the feature text with the null-column label.
                if (c != null)
                {
                    if (basedColumn != null)
                    {
                        c.Caption = basedColumn.Caption;
                        c.DataType = basedColumn.DataType; //z. B. DateTime
                        c.TypeConverter = basedColumn.TypeConverter; //z. B. DateTime
                        c.TypeEditor = basedColumn.TypeEditor; //z. B. DateTime
                    }
                    else
                    {
                        c.Caption = m_efc.ConvertToString(ef) + " " + Analysis.GetNullDataColumnLabel();
                    }
                    c.ExtendedProperties["EditedFeature"] = ef.ToString();
                }
                // The cursor advances whether the column was created or reused, so the next new
                // column lands after this slot.
                insertPos++;

                //ob doppelt? aber wenn hier false passiert, dann gibts eine Ausnahme.
                if (UsedColumns != null)
                    UsedColumns.Add(c);

                //1. Spalte mit Klassifikation
                EditedFeature ef2 = kai.GetEditedFeature(i);
                Klassifizierung kl2 = kai.GetKlassifizierung(i);
                // This name carries the classification's DataType rather than the value type, with
                // the same occurrence suffix as the value column.
                string editedTable2 = string.Format("{0}{1}_Wk_{2}", ef2, substColNamingSuffix, kl2.DataType);

                KlassifizierungColumn c2 = null;
                if (ds.Columns.Contains(editedTable2))
                {
                    // An existing column under this name is cast directly, so it must be a
                    // KlassifizierungColumn. Only its provider and value-column link are
                    // refreshed; its index and caption stay as they are.
                    c2 = (KlassifizierungColumn)ds.Columns[editedTable2];
                    c2.KlassifizierteAnalyseImplementationProvider = kaip;
                    // Links by c.Name, the name actually chosen, which may carry a numeric suffix
                    // from SelectUniqueName.
                    c2.DataColumnName = c.Name;
                }
                else
                {
                    c2 = new KlassifizierungColumn();
                    c2.EditedFeatureIndex = i;
                    c2.KlassifizierteAnalyseImplementationProvider = kaip;
                    c2.DataColumnName = c.Name;
                    c2.SelectUniqueName(editedTable2, ds.Columns);
                    c2.Caption = m_efc.ConvertToString(c2.EditedFeature);
                    c2.UseFlaechenfaerbungForColorRetrieval = KlassifizierungColumn.CanUseFlaechenfaerbungForColorRetrieval(Analyse, c2.EditedFeature);
                    InsertColumn(ds, c2, insertPos);
                }
                
                insertPos++;

                if (c2 != null)
                    c2.ExtendedProperties["EditedFeature"] = ef.ToString();
                if (UsedColumns != null)
                    UsedColumns.Add(c2);

                //2. Spalte mit Werteklasse
                string indexName = string.Format("{0}{1}_WkIdx", ef2, substColNamingSuffix);
                WerteklasseIndexColumn c3 = null;
                if (ds.Columns.Contains(indexName))
                {
                    c3 = (WerteklasseIndexColumn)ds.Columns[indexName];
                    c3.KlassifizierteAnalyseImplementationProvider = kaip;
                    c3.DataColumnName = c.Name;
                    // A reused index column is hidden when the current classification is
                    // classless; new index columns start hidden anyway.
                    c3.HideIfKlassenlos();
                }
                else
                {
                    c3 = new WerteklasseIndexColumn();
                    c3.EditedFeatureIndex = i;
                    c3.KlassifizierteAnalyseImplementationProvider = kaip;
                    c3.DataColumnName = c.Name;
                    c3.SelectUniqueName(indexName, ds.Columns);
                    // The target-size feature gets the plain caption; every other feature is named
                    // in parentheses after it.
                    if (c3.EditedFeature == EditedFeature.Zielgroesse)
                    {
                        c3.Caption = ResultTables_Resources.Werteklasse;
                    }
                    else
                    {
                        c3.Caption = string.Format("{0} ({1})", ResultTables_Resources.Werteklasse,
                            m_efc.ConvertToString(c3.EditedFeature));
                    }
                    c3.Visible = false;
                    c3.SetDisplayWidth(1, 50);
                    InsertColumn(ds, c3, insertPos);
                }

                insertPos++;

                if (c3 != null)
                    c3.ExtendedProperties["EditedFeature"] = ef.ToString();
                if (UsedColumns != null)
                    UsedColumns.Add(c3);
            }
            // The cursor is written back so that later groups follow. With 2 fully processed
            // features it has moved by 6.
            this.InsertPosition = insertPos;
        }
         
        /// <summary>
        /// Unclassified layout: one value column per data name, named by index rather than by
        /// feature, for example "Col_0_W_String". Indices whose base column is null are skipped
        /// without moving the cursor.
        /// </summary>
        private void InitColumnsNichtKlassifiziert(DataSourceBase ds)
        {
            int insertPos = this.InsertPosition;
            for (int i = 0; i < this.Analyse.DataColumnNames.Count; i++)
            {
                Column basedColumn = this.GetBaseDataColumn(i);
                if (basedColumn != null)
                {
                    string name = string.Format("Col_{0}_{1}_{2}", i, "W", basedColumn.DataType.Name);
                    Column c = null;
                    if (ds.Columns.Contains(name))
                    {
                        // A reused column is only rebound to the base column's name. Unlike in the
                        // classified layout, its caption and type settings are kept.
                        c = ds.Columns[name];
                        c.InnerColumnName = basedColumn.Name;
                    }
                    else
                    {
                        c = new WertColumn(this.GetBaseDataColumn(i));
                        c.HasSettings = true;
                        c.HasIdentity = true;
                        c.Caption = basedColumn.Caption;
                        c.SelectUniqueName(name, ds.Columns);
                        c.DataType = basedColumn.DataType;
                        c.TypeConverter = basedColumn.TypeConverter; //z. B. DateTime
                        c.TypeEditor = basedColumn.TypeEditor; //z. B. DateTime
                        InsertColumn(ds, c, insertPos);
                    }

                    insertPos++;

                    if (UsedColumns != null)
                        UsedColumns.Add(c);
                }
            }
            this.InsertPosition = insertPos;
        }

        /// <summary>
        /// Nicht gesetzte (nicht vorhandene) Spalten entfernen. Bei Analysen, welche nicht die vollen Gruppen an Spalten benötigen (i.e. alle Feature-Gruppen)
        /// können entsprechend auf diese Weise nicht verwendete Spalten entfernt werden.
        /// </summary>
        public void RemoveUnusedColumns(DataSourceBase ds)
        {
            // A null UsedColumns means nothing was tracked, and the table is left unchanged.
            if (UsedColumns == null)
                return;

            // Iterates over an array snapshot so that removing columns does not disturb the
            // enumeration.
            foreach(var c in ds.Columns.ToArray())
            {
                if (!UsedColumns.Contains(c))
                {
                    ds.Columns.Remove(c);
                    // The cursor is pulled back by one for every removed column, whatever that
                    // column's position, and never drops below zero.
                    if (InsertPosition > 0)
                        InsertPosition--;
                }
            }
        }

        /// <summary>
        /// Adds hidden Y and X position columns for moved symbols. This happens only for
        /// layer-bound point analyses.
        /// </summary>
        public void AddMovedObjectsColumns(DataSourceBase ds)
        {
            var mboa = Analyse as ILayerBoundPointAnalysis;
            if (mboa == null)
            {
                //Methode ist nur zum Hinzufuegen von Spalten in Geokodierung notwendig
                return;
            }

            MovedSymbolPositionColumn posXCol = MovedSymbolPositionColumn.CreateFor(Analyse, MovedSymbolPositionColumn.KoordinateModi.X);
            MovedSymbolPositionColumn posYCol = MovedSymbolPositionColumn.CreateFor(Analyse, MovedSymbolPositionColumn.KoordinateModi.Y);
            
            // If either column cannot be created for the analysis, neither is added and the cursor
            // stays put.
            if (posXCol == null || posYCol == null)
                return;

            int insertPos = InsertPosition;


            // Y is placed before X. An existing column with the same name replaces the new
            // instance and must be a MovedSymbolPositionColumn for the cast.
            if (!ds.Columns.Contains(posYCol.Name))
            {
                posYCol.SelectUniqueName(ds.Columns);
                posYCol.Visible = false;
                InsertColumn(ds, posYCol, insertPos);
            }
            else
            {
                posYCol = (MovedSymbolPositionColumn)ds.Columns[posYCol.Name];
            }
            insertPos++;

            if (!ds.Columns.Contains(posXCol.Name))
            {
                posXCol.SelectUniqueName(ds.Columns);
                posXCol.Visible = false;
                InsertColumn(ds, posXCol, insertPos);
            }
            else
            {
                posXCol = (MovedSymbolPositionColumn)ds.Columns[posXCol.Name];
            }
            insertPos++;

            //ob doppelt? aber wenn hier false passiert, dann gibts eine Ausnahme.
            if (UsedColumns != null)
            {
                UsedColumns.Add(posYCol);
                UsedColumns.Add(posXCol);
            }

            // Moves the cursor by 2, whether the columns were new or reused.
            InsertPosition = insertPos;
        }

        private void AddLabelColumn(DataSourceBase ds)
        {
            // The label column is added only when the analysis is both a layer-bound point
            // analysis and labelled; otherwise the cursor stays unchanged.
            if (!(Analyse is ILayerBoundPointAnalysis))
                return;
            ILabelledAnalysis labelledAnalysis = Analyse as ILabelledAnalysis;
            if (labelledAnalysis == null)
                return;

            int insertPos = InsertPosition;

            var name = LabelColumn.DefaultName;
            LabelColumn labelColumn = null;
            if (ds.Columns.Contains(name))
            {
                // A reused column must be a LabelColumn for this cast.
                labelColumn = (LabelColumn)ds.Columns[name];
            }
            else
            {
                labelColumn = new LabelColumn();
                labelColumn.SelectUniqueName(name, ds.Columns);
                labelColumn.Visible = false;
                labelColumn.SetDisplayWidth(1, 50);
                InsertColumn(ds,labelColumn, insertPos);                
            }
            insertPos++;

            // The analysis link is set for new and reused columns alike, so a reused column always
            // refers to the current analysis.
            labelColumn.Analyse = labelledAnalysis;

            if(UsedColumns != null)
                UsedColumns.Add(labelColumn);

            InsertPosition = insertPos;
        }

        /// <summary>
        /// Takes the current default format for double and, if it is a floating-point format,
        /// switches it to the given special numeric format. Any other converter is returned
        /// unchanged.
        /// </summary>
        public static TypeConverter GetSonderformatConverter(SonderformatType sft)
        {
            TypeConverter tc = (TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double));
            if (tc is FliesskommazahllFormatSetting)
            {
                FliesskommazahllFormatSetting fmtC = (FliesskommazahllFormatSetting)tc;
                fmtC.NumberType = NumberType.Sonderformat_Numerisch;
                fmtC.SonderformatType = sft;
            }
            return tc;
        }

        /// <summary>
        /// Same source as GetSonderformatConverter, but sets decimal places and the thousands
        /// separator instead. A non-floating-point converter is returned unchanged.
        /// </summary>
        public static TypeConverter GetZahlConverter(int dezimalstellen, bool tausendertrennzeichen)
        {
            TypeConverter tc = (TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double));
            FliesskommazahllFormatSetting fmtC = tc as FliesskommazahllFormatSetting;
            if (fmtC != null)
            {
                fmtC.Dezimalstellen = dezimalstellen;
                fmtC.Tausendertrennzeichen = tausendertrennzeichen;
            }            
            return tc;
        }

        /// <summary>
        /// The degree format applied to the geocoder latitude and longitude columns.
        /// </summary>
        public static TypeConverter GetGradConverter()
        {
            return GetSonderformatConverter(SonderformatType.Grad);
        }

        /// <summary>
        /// Adds three hidden geocoder columns: key, latitude and longitude. Each name gets the
        /// given postfix, so a postfix of "2" gives "__Geocoder_Nr2", "__Geocoder_Lat2" and
        /// "__Geocoder_Lon2". Existing columns are reused, and the geocoder type decides which of
        /// them are bound to source fields.
        /// </summary>
        public void AddGeocoderToResultTable(IGeocoderComponent geocoder,DataSourceBase ds, string postfix)
        {
            int insertPos = InsertPosition;

            GeocoderColumn geocoderNrCol = null;
            string geocoderNr = "__Geocoder_Nr" + postfix;
            if (ds.Columns.Contains(geocoderNr))
            {
                geocoderNrCol = (GeocoderColumn)ds.Columns[geocoderNr];
            }
            else
            {
                geocoderNrCol = new GeocoderColumn();
                // The name is assigned directly without SelectUniqueName; the Contains check above
                // has already shown it is not in use.
                geocoderNrCol.Name = geocoderNr;
                geocoderNrCol.Caption = ResultTables_Resources.Key_Geocoded + postfix;
                geocoderNrCol.DataType = typeof(string);
                InsertColumn(ds,geocoderNrCol, insertPos);
            }
            insertPos++;

            GeocoderColumn geocoderLatCol = null;
            string geocoderLat = "__Geocoder_Lat" + postfix;
            if (ds.Columns.Contains(geocoderLat))
            {
                geocoderLatCol = (GeocoderColumn)ds.Columns[geocoderLat];
            }
            else
            {
                geocoderLatCol = new GeocoderColumn();
                geocoderLatCol.Name = geocoderLat;
                geocoderLatCol.Caption = ResultTables_Resources.Lat + postfix;
                geocoderLatCol.DataType = typeof(double);
                geocoderLatCol.TypeConverter = GetGradConverter();
                InsertColumn(ds,geocoderLatCol, insertPos);
            }
            insertPos++;

            GeocoderColumn geocoderLonCol = null;
            string geocoderLon = "__Geocoder_Lon" + postfix;
            if (ds.Columns.Contains(geocoderLon))
            {
                geocoderLonCol = (GeocoderColumn)ds.Columns[geocoderLon];
            }
            else
            {
                geocoderLonCol = new GeocoderColumn();
                geocoderLonCol.Name = geocoderLon;
                geocoderLonCol.Caption = ResultTables_Resources.Lon + postfix;
                geocoderLonCol.DataType = typeof(double);
                geocoderLonCol.TypeConverter = GetGradConverter();
                InsertColumn(ds,geocoderLonCol, insertPos);
            }
            insertPos++;

            // All three are made invisible on every call, including reused ones. The Hidden flags
            // below are a separate setting chosen per geocoder type.
            geocoderNrCol.Visible = false;
            geocoderLatCol.Visible = false;
            geocoderLonCol.Visible = false;

            // A map-object geocoder binds only the key column to its key field. A lat/lon geocoder
            // binds latitude and longitude and hides the key. Any other geocoder leaves the
            // bindings and Hidden flags as they were.
            if (geocoder is MapObjectGeocoder)
            {
                geocoderNrCol.InnerColumnName = ((MapObjectGeocoder)geocoder).m_FieldKey;
                geocoderNrCol.Hidden = false;
                geocoderLatCol.InnerColumnName = null;
                geocoderLatCol.Hidden = true;
                geocoderLonCol.InnerColumnName = null;
                geocoderLonCol.Hidden = true;
            }
            else if (geocoder is LatLonGeocoder)
            {
                geocoderNrCol.InnerColumnName = null;
                geocoderNrCol.Hidden = true;
                geocoderLatCol.InnerColumnName = ((LatLonGeocoder)geocoder).m_FieldLat;
                geocoderLatCol.Hidden = false;
                geocoderLonCol.InnerColumnName = ((LatLonGeocoder)geocoder).m_FieldLon;
                geocoderLonCol.Hidden = false;
            }



            if (UsedColumns != null)
            {
                UsedColumns.Add(geocoderNrCol);
                UsedColumns.Add(geocoderLatCol);
                UsedColumns.Add(geocoderLonCol);
            }

            // Moves the cursor by 3 for the geocoder group.
            InsertPosition = insertPos;
        }

        /// <summary>
        /// Das zu durchsuchende Tablesource.
        /// </summary>
        /// <returns></returns>
        protected abstract IDataSource GetBaseDataSource();

        /// <summary>
        /// Die Spalte i in GetBaseDataSource().
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        protected abstract Column GetBaseDataColumn(int i);
    }
}
