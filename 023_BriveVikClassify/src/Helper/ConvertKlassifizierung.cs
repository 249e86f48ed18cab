using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.Logging;
using BriveVik.Classify;

namespace BriveVik.Classify.Helper
{
    /// <summary>
    /// Hilfsmethoden zur Konvertierung einer gegebenen Klassifizierung (z.B. Sektoren) in weitere Formen
    /// (z.B. Werteintervalle).
    /// </summary>
    public static class ConvertKlassifizierung
    {

        #region delegate ObjectFormatter
        public delegate string ObjectFormatter(object value);
        #endregion

        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Direkt' in eine Klassifizierung um,
        /// die für jeden im Bereich vorkommenden Wert eine eigene Klasse hat.
        /// </summary>
        public static Klassifizierung? DirectKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, IEnumerable daten)
        {
            // Passes int.MaxValue so the class cap is never reached and no overflow "..." class is
            // appended.
            return DirectKlassifizierungToWkKlassifizierung(kSrc, daten, int.MaxValue);
        }

        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Direkt' in eine Klassifizierung um,
        /// die für jeden im Bereich vorkommenden Wert eine eigene Klasse hat.
        /// </summary>
        /// <param name="kSrc">Quellklassifizierung</param>
        /// <param name="daten">Die einzelnen in die Quellklassifizierung einzuspeisenden Werte</param>
        /// <param name="maxKlassen">Soviele Klassen maximal in einer resultierenden Klassifizierung vorkommen</param>
        /// <returns></returns>
        public static Klassifizierung? DirectKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, IEnumerable daten, int maxKlassen)
        {
            // Only direct classifications map each value straight to one class; any other mode is
            // rejected before any data is read.
            if (kSrc.KlassenlosMode != KlassenlosModes.Direkt) throw new Exception("kSrc must have KlassenlosModes.Direkt");

            try
            {
                var werte = new ArrayList(500);
                foreach (var item in daten)
                {
                    werte.Add(item); // MultiValue oder MultiMemberValue
                }

                // Sorting places equal values next to each other, so the comparison with the
                // previous element below drops duplicates; the items must be mutually comparable
                // or Sort throws and the method returns null.
                werte.Sort();

                List<Werteklasse> wks = new List<Werteklasse>(500);
                for (int i = 0; i < werte.Count; i++)
                {
                    // Each distinct value is analysed once; for the sorted input 1, 1, 2 only 1
                    // and 2 produce classes.
                    if (i == 0 || !werte[i].Equals(werte[i - 1]))
                    {
                        Werteklasse wk = kSrc.Analyse(werte[i]);
                        // Values that land in the rest class get no class of their own.
                        if (wk == kSrc.Restklasse) continue; // Werte, denen die Restklasse zugeodnet würde, nicht aufnehmen

                        TraceHelper.Assert(wk.von != null && wk.bis != null, false);
                        // The class is cloned so that later edits to the result cannot change the
                        // source classification.
                        wks.Add((Werteklasse)wk.Clone());
                    }

                    // Once the cap is reached, a hatched copy of the rest class labelled "..."
                    // marks the omitted values and the loop stops; the result therefore holds at
                    // most maxKlassen + 1 classes.
                    if (wks.Count >= maxKlassen)
                    {
                        Werteklasse lastWk = (Werteklasse)kSrc.Restklasse.Clone();
                        lastWk.bezeichnung = "...";
                        lastWk.farbe = new BriveVik.Drawing.Drawing2D.HatchBrush(Drawing.Drawing2D.HatchStyle.BackwardDiagonal, BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(lastWk.farbe), Drawing.Color.Transparent);
                        wks.Add(lastWk);
                        break;
                    }
                }

                // The result keeps the source data type so that later Analyse calls compare values
                // of the same type.
                Klassifizierung ret = new Klassifizierung(wks);
                ret.DataType = kSrc.DataType;
                return ret;
            }
            catch (Exception e1)
            {
                TraceHelper.TraceError(e1, true);
                // Any failure, including a non-comparable sort, is traced and reported to the
                // caller as null rather than thrown.
                return null;
            }
        }

        #region KlassenlosKlassifizierungToWkKlassifizierung
        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Proportional...' in eine Klassifizierung um,
        /// die von den Preview springt. Diese Klassifizierung ist z.B. geeignet für die Verwendung als
        /// Festklassifizierung in den DlgParamValues.
        ///
        /// Die dabei erzeugten Klassen haben immer exakt folgende Durchmesser: Kleiner-Circle-Mindest, Kleiner-Circle-Optimal, Großer-Circle-Maximal.
        /// </summary>
        public static Klassifizierung? KlassenlosKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, IEnumerable daten)
        {
            // The cast selects the ObjectFormatter overload, which then falls back to the
            // StringConverter.
            return KlassenlosKlassifizierungToWkKlassifizierung(kSrc, daten, (ObjectFormatter?)null);
        }
        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Proportional...' in eine Klassifizierung um,
        /// die von den Preview springt. Diese Klassifizierung ist z.B. geeignet für die Verwendung als
        /// Festklassifizierung in den DlgParamValues.
        ///
        /// Die dabei erzeugten Klassen haben immer exakt folgende Durchmesser: Kleiner-Circle-Mindest, Kleiner-Circle-Optimal, Großer-Circle-Maximal.
        /// </summary>
        /// <param name="bezeichnungFormatter">Optional; Wenn null, wird ein StringConverter zur Umwandlung der Bezeichnungsobjekte in komplexen Objekttypen in Strings verwendet</param>
        public static Klassifizierung? KlassenlosKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, IEnumerable daten, System.ComponentModel.TypeConverter bezeichnungFormatter)
        {
            return KlassenlosKlassifizierungToWkKlassifizierung(kSrc, daten, bezeichnungFormatter != null ? new ObjectFormatter(bezeichnungFormatter.ConvertToString) : null);
        }

        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Proportional...' in eine Klassifizierung um,
        /// die von den Preview springt. Diese Klassifizierung ist z.B. geeignet für die Verwendung als
        /// Festklassifizierung in den DlgParamValues.
        ///
        /// Die dabei erzeugten Klassen haben immer exakt folgende Durchmesser: Kleiner-Circle-Mindest, Kleiner-Circle-Optimal, Großer-Circle-Maximal.
        /// </summary>
        /// <param name="bezeichnungFormatter">Optional; Wenn null, wird ein StringConverter zur Umwandlung der Bezeichnungsobjekte in komplexen Objekttypen in Strings verwendet</param>
        public static Klassifizierung? KlassenlosKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, IEnumerable daten, ObjectFormatter? bezeichnungFormatter)
        {
            // Without a formatter, labels come from a StringConverter.
            if (bezeichnungFormatter == null) bezeichnungFormatter = delegate (object o) { return (string?)new System.ComponentModel.StringConverter().ConvertToString(o); };

            try
            {
                Klassifizierung ret = new Klassifizierung();
                ret.DataType = kSrc.DataType;
                // Closed bounds are required because the outer classes are collapsed to their edge
                // values below.
                ret.GenerateOpenBounds = false;
                ret.ForceMin = kSrc.ForceMin; // wird von der Weitergabe an Analyse nicht erfasst
                ret.ForcedMax = kSrc.ForcedMax;
                // Three equidistant classes supply the minimum, the middle and the maximum of the
                // data.
                ret.GenAequidistant(3, daten);

                if (ret.Count < 3) return null; // ups

                // The three classes are collapsed to single points: the lower edge, the midpoint
                // of the middle class and the upper edge. Example: data 0..30 gives 0, 15 and 30.
                ret[0].bis = ret[0].von;
                // The midpoint is taken from the middle class as generated, before it is narrowed
                // to a point.
                double d = (Convert.ToDouble(ret[1].von) + Convert.ToDouble(ret[1].bis)) / 2;
                ret[1].von = d;
                ret[1].bis = d;
                ret[2].von = ret[2].bis;

                for (int i = 0; i < ret.Count; i++)
                {
                    double v = Convert.ToDouble(ret[i].von);
                    // The value is clamped to KlassenlosMin before Analyse, so a point below the
                    // allowed range takes the colour and size of the lower limit instead of the
                    // rest class.
                    v = Math.Max(v, kSrc.KlassenlosMin);
                    // Only interval mode has an upper limit, so only there is the value also
                    // clamped to KlassenlosMax.
                    if (kSrc.KlassenlosMode == KlassenlosModes.Interval)
                        v = Math.Min(v, kSrc.KlassenlosMax);

                    Werteklasse? wk = kSrc.Analyse(v);
                    ret[i].farbe = wk.farbe;
                    ret[i].Symbolsize = wk.Symbolsize;
                }

                // Labels show the unclamped point values, while colour and size come from the
                // clamped ones.
                ret[0].bezeichnung = bezeichnungFormatter(ret[0].von);
                ret[1].bezeichnung = bezeichnungFormatter(d);
                ret[2].bezeichnung = bezeichnungFormatter(ret[2].von);

                return ret;
            }
            catch (Exception e1)
            {
                TraceHelper.TraceError(e1, true);
                return null;
            }
        }

        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Interval' um in eine Klassifizierung, die verschiedene
        /// 'Stützwerte' des Intervalls beinhaltet.
        /// </summary>
        public static Klassifizierung IntervallKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, IEnumerable daten, ObjectFormatter? bezeichnungFormatter)
        {
            if (kSrc.KlassenlosMode != KlassenlosModes.Interval) throw new ArgumentException();

            if (bezeichnungFormatter == null) bezeichnungFormatter = delegate (object o) { return (string?)new System.ComponentModel.StringConverter().ConvertToString(o); };
            Klassifizierung ret = new Klassifizierung();
            ret.DataType = kSrc.DataType;

            // Colours are saved before generating so that RestoreColors can carry them over onto
            // the 20 new classes.
            kSrc.SaveColors();

            ret.GenerateOpenBounds = false;
            // The class range is fixed to the interval limits rather than to the data extent.
            ret.ForceMin = kSrc.KlassenlosMin;
            ret.ForcedMax = kSrc.KlassenlosMax;
            ret.GenAequidistant(20, daten);

            ret.RestoreColors(kSrc);

            return ret;
        }
        #endregion
        #region KlassenlosKlassifizierungToWkKlassifizierung

        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Proportional...' in eine Klassifizierung um,
        /// die die gegebenen Daten als Klassenbezeichnungen nutzt (jede verschiedene Zahl ergibt eine neue Klasse).
        /// Diese Klassifizierung ist z.B. geeignet für die Verwendung als Festklassifizierung in den DlgParamValues.
        /// </summary>
        public static Klassifizierung? KlassenlosKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, object[] samples)
        {
            return KlassenlosKlassifizierungToWkKlassifizierung(kSrc, samples, (ObjectFormatter?)null, false);
        }

        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Proportional...' in eine Klassifizierung um,
        /// die die gegebenen Daten als Klassenbezeichnungen nutzt (jede verschiedene Zahl ergibt eine neue Klasse).
        /// Diese Klassifizierung ist z.B. geeignet für die Verwendung als Festklassifizierung in den DlgParamValues.
        /// </summary>
        /// <param name="bezeichnungFormatter">Optional; Wenn null, wird ein StringConverter zur Umwandlung der Bezeichnungsobjekte in komplexen Objekttypen in Strings verwendet</param>
        public static Klassifizierung? KlassenlosKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, object[] samples, System.ComponentModel.TypeConverter bezeichnungFormatter)
        {
            return KlassenlosKlassifizierungToWkKlassifizierung(kSrc, samples, bezeichnungFormatter != null ? new ObjectFormatter(bezeichnungFormatter.ConvertToString) : null, false);
        }


        /// <summary>
        /// Wandelt eine Klassifizierung vom Typ 'KlassenlosModes.Proportional...' in eine Klassifizierung um,
        /// die die gegebenen Daten als Klassenbezeichnungen nutzt (jede verschiedene Zahl ergibt eine neue Klasse).
        /// Diese Klassifizierung ist z.B. geeignet für die Verwendung als Festklassifizierung in den DlgParamValues.
        /// </summary>
        /// <param name="bezeichnungFormatter">Optional; Wenn null, wird ein StringConverter zur Umwandlung der Bezeichnungsobjekte in komplexen Objekttypen in Strings verwendet</param>
        /// <param name="ignoreKlassenlosMinMax">Wenn wahr, dann ignoriert diese Funktion kSrc.KlassenlosMin und kSrc.KlassenlosMax und gibt auch Werkte außerhalb dieser Grenzen in die resultierende Klassifizierung hinein.</param>
        public static Klassifizierung? KlassenlosKlassifizierungToWkKlassifizierung(Klassifizierung kSrc, object[] samples, ObjectFormatter? bezeichnungFormatter, bool ignoreKlassenlosMinMax)
        {
            if (bezeichnungFormatter == null) bezeichnungFormatter = delegate (object o) { return (string?)new System.ComponentModel.StringConverter().ConvertToString(o); };

            try
            {
                Klassifizierung ret = new Klassifizierung();
                ret.DataType = kSrc.DataType;

                while (ret.Count > 0) ret.DeleteKlasse(0);

                for (int i = 0; i < samples.Length; i++)
                {
                    if (samples[i] != null)
                    {
                        try
                        {
                            // Samples are converted to the source data type before analysis; a
                            // sample that cannot be converted is skipped by the empty catch below.
                            object v = Convert.ChangeType(samples[i], kSrc.DataType);
                            Werteklasse wk = kSrc.Analyse(v);
                            // Rest-class hits are dropped unless the min/max limits are to be
                            // ignored.
                            if (wk == kSrc.Restklasse && !ignoreKlassenlosMinMax) continue; // nicht zulässiger Wert

                            wk = (Werteklasse)wk.Clone();
                            wk.bezeichnung = bezeichnungFormatter(v);
                            // Classless analysis may return a class without bounds; the sample
                            // value itself becomes both bounds, giving one class per sample.
                            if (wk.von == null) wk.von = (IComparable)v;
                            if (wk.bis == null) wk.bis = (IComparable)v;
                            BriveVik.Common.Logging.TraceHelper.Assert(wk.von != null && wk.bis != null, false);
                            // Classes are appended in sample order; samples are neither sorted nor
                            // deduplicated here.
                            ret.InsertKlasse(ret.Count, wk);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                return ret;
            }
            catch (Exception e1)
            {
                TraceHelper.TraceError(e1, true);
                return null;
            }
        }
        #endregion

    }
}
