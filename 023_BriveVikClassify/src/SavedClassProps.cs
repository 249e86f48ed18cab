using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Classify
{
    /// <summary>
    /// Speicher, um zwischen den Klssifizierung hin und zu switchen und dabei die gespeicherten Eigenschaften zu berücksichtigen.
    /// </summary>
    public class SavedClassProps : ICloneable
    {
        /// <summary>
        /// Generation mode at the time of Create. Apply compares it with the target's LastGenMode
        /// to choose how saved classes are matched and whether names are copied.
        /// </summary>
        public GenModes SavedGenMode { get; private set; }
        
        /// <summary>
        /// Holds clones of the active classes, followed by clones of the inactive ones. Apply and
        /// RemoveClass use positions in this list as source indices.
        /// </summary>
        private List<Werteklasse> m_wks;
        private Werteklasse m_restklasse;
        private Verlauf<Color> m_farbverlauf;
        private Verlauf<double> m_größenverlauf;
        private object m_uniqueTag;
        /// <summary>
        /// True only when the snapshot was taken in Merkmal mode. Apply then looks up each saved
        /// class with FindOldWk instead of taking the class at the same position.
        /// </summary>
        private bool m_bTryLocateKlassen;

        public bool CheckKonsistenz { get; set; } = true;

        public bool RemoveRedundantExplicitValues { get; set; } = true;

        public List<Werteklasse> SavedClasses { get { return m_wks; } }

        /// <summary>
        /// Returns false when a non-explicit colour or size differs from what the gradients give at
        /// the class's position. Explicit values are not checked. A Klassenlos classification, or
        /// CheckKonsistenz switched off, always counts as consistent.
        /// </summary>
        private bool DoCheckKonsistenz(Klassifizierung k, int nWk)
        {
            if (k.Klassenlos || !CheckKonsistenz)
                return true;

            Werteklasse wk = k[nWk];
            float f = Interpolation.Anteil(k.Count, nWk);
            Color c = SpecialVerlaufInterpolation.GetColorInVerlauf(k.Farbverlauf, f);
            // The class's farbe is reduced to one representative colour before it is compared with
            // the gradient colour.
            if (!wk.FarbeExplizit && (CommonBrush.GetRepresentativeColor(wk.farbe) != c))
                return false;

            double sizeInVerlauf = SpecialVerlaufInterpolation.GetSizeInVerlauf(k.Groessenverlauf, f);
            // This is an exact double comparison, so any deviation at all counts as inconsistent.
            if (!wk.SymbolsizeExplizit && (wk.Symbolsize != sizeInVerlauf))
                return false;

            return true;
        }
        /// <summary>
        /// Speichert den aktuellen Stand der Klassifizierung Klassifizierung
        /// </summary>
        /// <param name="k"></param>
        public void Create(Klassifizierung k)
        {
            m_wks = new List<Werteklasse>();
            for (int i = 0; i < k.Count; i++)
            {
                Werteklasse wk = k[i];
                Werteklasse wkCloned = wk.CloneTyped(); /// Iss ja keine Referenz-Membervariable
                // Only the clone loses its explicit flags; the classes in k keep theirs.
                if (RemoveRedundantExplicitValues)
                {
                    if (!KlassifizierungHelper.CalcMustWerteklassenBeExplizit(k, i, EditedFeature.Color)) //Prsv: Nur um das zu berücksichtingen (nicht durch Referenz)
                        wkCloned.FarbeExplizit = false;

                    if (!KlassifizierungHelper.CalcMustWerteklassenBeExplizit(k, i, EditedFeature.Size))
                        wkCloned.SymbolsizeExplizit = false;
                }

                m_wks.Add(wkCloned);
            }
            // The rest class is kept apart from m_wks and takes no part in index matching.
            m_restklasse = (Werteklasse)k.Restklasse.Clone();

            // Inaktive Klassen halsten

            if (k.InaktiveKlassen.Count > 0)
            {
                // Inactive classes are appended after the active ones, so the positions
                // 0..k.Count-1 stay aligned with the active classes.
                for (int i = 0; i < k.InaktiveKlassen.Count; i++)
                {
                    Werteklasse wk = k.InaktiveKlassen[i];
                    m_wks.Add((Werteklasse)wk.Clone());
                }
            }

            // In Merkmal mode the list is ordered by GetSortOrder, so FindOldWkByValue reaches
            // single-value classes before ranges and catch-alls. List.Sort is not stable, so the
            // order within one group may change.
            if (k.LastGenMode == GenModes.Merkmal)
                m_wks.Sort(CmpWk);


            m_farbverlauf = (Verlauf<Color>)k.Farbverlauf.Clone();
            m_größenverlauf = (Verlauf<double>)k.Groessenverlauf.Clone();

            m_uniqueTag = KlassifizierungHelper.GetUniformTag(k); // keine Kopie!
            m_bTryLocateKlassen = (k.LastGenMode == GenModes.Merkmal);
            this.SavedGenMode = k.LastGenMode;
        }

        /// <summary>
        /// Sort groups: 0 for a single value (von == bis), 1 for a closed range, 2 for a range open
        /// at one end, 3 for a class with no bounds.
        /// </summary>
        private static int GetSortOrder(Werteklasse wk)
        {
            if (wk.von == null && wk.bis == null)
                return 3; // Alles

            if (wk.von == null || wk.bis == null)
                return 2; // Anfang / Ende

            if (object.Equals(wk.von, wk.bis))
                return 0;

            return 1;

        }

        private static int CmpWk(Werteklasse wk1, Werteklasse wk2)
        {
            int n1 = GetSortOrder(wk1);
            int n2 = GetSortOrder(wk2);
            return n1.CompareTo(n2);
        }

        /// <summary>
        /// Midpoint of a class range. If one bound is null, the other bound is returned. Strings
        /// are averaged character by character up to the shorter length, e.g. "AC" and "CE" give
        /// "BD". Numbers always come back as a double, e.g. 2 and 5 give 3.5. For DateTime, or when
        /// a value cannot be converted, von is returned.
        /// </summary>
        private IComparable GetMittelwert(IComparable von, IComparable bis)
        {
            if (von == null)
                return bis;

            if (bis == null)
                return von;

            if (von is string && bis is string)
            {
                string s1 = (string)von;
                string s2 = (string)bis;
                if (s1.Length == 0 || s2.Length == 0)
                    return s1;
                if (s1 == s2)
                    return s1;
                StringBuilder si = new StringBuilder();
                for (int i = 0; i < Math.Min(s1.Length, s2.Length); i++)
                    si.Append(char.ConvertFromUtf32((ushort)(((ushort)s1[i] + (ushort)s2[i])) / 2));
                return si.ToString();
            }

            if (von is DateTime || bis is DateTime)
                return von; // Kann nicht Summiert werden

            try
            {
                double d1 = Convert.ToDouble(von);
                double d2 = Convert.ToDouble(bis);
                return (d1 + d2) / 2;
            }
            catch
            {
                return von;
            }
        }

        /// <summary>
        /// Null names and names that follow the default scheme may be overwritten. Individual names
        /// are kept.
        /// </summary>
        private bool OverrideName(string name)
        {
            // Wenn nichts eingetragen ist, überschreiben
            if (name == null)
                return true;

            // Wenn der eingetragen Name nicht dem Defalut-Schema entspricht, nicht üerschreiben
            if (!KlassifizierungDefaults.Current.IsDefaultWerteklasseBez(name))
                return false;

            return true;
        }

        /// <summary>
        /// Sichert alle (noch nicht benutzen) Klassen, die über die AnzWerleteklasse hinausgehen.
        /// Wenn eine von diesen Klassen eine explizite Einstellung hat, soll es über einer Umgenerierung
        /// Hinweg gesichert bleiben, sonst ist es meistens nur eine automatisch-erzeugte 'Karteileiche'
        /// Ist eine aktive Klasse nicht benutzt, dann gehen 'true' Informationen verloren. Daher haben Ursprungsklassen, die an
        /// der Erzeugung einer Klasse beteiligt waren, immer einen RestoreIndex. Die Bedingung muss dennoch bleiben, da auch
        /// inaktive Klassen 1:N gemapped werden können, man also auch dort sichern muss. Letzteres ist aber zumindest bei 
        /// Custom-Klassifizierung nicht nötig, da die Anzahl der Klassen immer gleich ist
        /// </summary>
        /// <param name="k">Neue Klassifizierung</param>
        /// <param name="usedSources">Liste der verwendeten Klassen der gespeiderten Sicherung</param>
        private void SaveInaktiveKlassen(Klassifizierung k, ISet<int> usedSources)
        {
            // Rebuilds k.InaktiveKlassen from scratch. Only saved classes that no new class used
            // and that carry an explicit colour, size, tag or a non-default name are kept. The
            // saved instance itself is added, so it is shared between this snapshot and k.
            k.InaktiveKlassen.Clear();

            for (int i = 0; i < m_wks.Count; i++)
            {
                if (!usedSources.Contains(i)) // vorher müssen ja alle anderen gemapped werden.
                {
                    var wk = m_wks[i];
                    bool bIsWkExplicit =
                        wk.FarbeExplizit ||
                        wk.SymbolsizeExplizit ||
                        wk.Tag != null ||
                        !KlassifizierungDefaults.Current.IsDefaultWerteklasseBez(wk.bezeichnung);

                    if (bIsWkExplicit)
                    {
                        // The first saved position sticks, so a class keeps its RestoreIndex
                        // across repeated save and apply rounds.
                        if (wk.RestoreIndex < 0)
                            wk.RestoreIndex = i;

                        k.InaktiveKlassen.Add(wk);
                    }
                }
            }
        }

        /// <summary>
        /// Wenn diee Klasse noch einen Default-Namen hat, diesen mit dem Bereich aktualiseieren (z.B. neue Zahlen)
        /// Wenn es kein Default-Name ist, den Namen nicht anrühren, da es sich um eine individuelle Bezeichnung handelt
        /// </summary>
        /// <param name="k">Die Klassifizierung, die genutzt wird</param>
        private void ApplyKlassennamen(Klassifizierung k)
        {
            // An empty name is always replaced. In Merkmal mode a default-scheme name is also
            // replaced, using the class's 'von' value (an empty string if von is null). In other
            // modes the replacement is the default name for index i.
            for (int i = 0; i < k.Count; i++)
            {
                Werteklasse wk = k[i];

                // Defaults schreiben für eine Neu generierung. Der alte Name muss in mann von-bis-Merkmal-Klassen natürlich nicht erhalten bleiben!
                bool bNeedUpdateNames = string.IsNullOrEmpty(wk.bezeichnung);
                bNeedUpdateNames |= (k.LastGenMode == GenModes.Merkmal) && (KlassifizierungDefaults.Current.IsDefaultWerteklasseBez(wk.bezeichnung));

                if (bNeedUpdateNames)
                {
                    if (k.LastGenMode != GenModes.Merkmal)
                        wk.bezeichnung = KlassifizierungDefaults.Current.GetDefaultWerteklasseBez(i);
                    else
                        wk.bezeichnung = k[i].von != null ? k[i].von.ToString() : string.Empty;
                }
            }

        }

        /// <summary>
        /// Sucht die in der Gesicherten-Liste die Werteklasse, die den merkmalType "Index" des RestoreIndex besitzt.
        /// Wird auch für die konvertierung benutzt
        /// </summary>
        /// <param name="index">An welchem Index in der Gesicherten-Liste gesucht wird</param>
        /// <returns>-1 wenns nicht ex. sonst den gefunden Index</returns>
        private int FindOldWkByIndex(int index)
        {
            // Matching is done on RestoreIndex, not on list position. The first hit wins.
            for (int i = 0; i < m_wks.Count; i++)
            {
                if (m_wks[i].RestoreIndex == index)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Sucht in der Gesicherten-Liste die Werteklasse, die entweder 1:1 (wkNew hat vonbis-Werte)
        /// oder wo der 'von' Wert des in der gesicherten Liste drinen liegt (wenn wkNew kein vonbis Eintrag hat)
        /// </summary>
        /// <param name="wkNew">Die wkNew (neue Wertklasse), zu der die alte gefunden werden soll</param>
        /// <returns>-1 bei nix gefunden, sonst den gefundenen Index.</returns>
        private int FindOldWkByValue(Werteklasse wkNew)
        {
            // Because of the sort done in Create, the most specific saved class is found first. A
            // saved single value matches when the new class contains it. A new single value
            // matches when the saved class contains it.
            for (int i = 0; i < m_wks.Count; i++)
            {
                IComparable savedVon = m_wks[i].von;
                IComparable savedBis = m_wks[i].bis;

                if (savedVon != null && object.Equals(savedVon, savedBis)) // die alten sind immer von-bis
                {
                    // alte
                    // Dann auf Einfügung des neuen-> muss nur eine Ab-Wert, 1zu1 Übertragung immer
                    // ist robuster
                    if (wkNew.Analyse(savedVon))
                        return i;
                }
                else if (wkNew.von != null && object.Equals(wkNew.von, wkNew.bis)) // neue vonbis?
                {
                    if (m_wks[i].Analyse(wkNew.von)) // falls alte nur 'von' haben
                        return i;
                }

            }
            return -1;
        }
        private enum OldWkMatchModes
        {
            None,
            ByValue,
            ByIndex
        }

        /// <summary>
        /// ByValue only applies for Merkmal to Merkmal with PreserveMerkmalColor set. ByIndex
        /// applies when neither side is Merkmal. Every other combination gives None, so FindOldWk
        /// returns -1 and no class is transferred while locating is active.
        /// </summary>
        private OldWkMatchModes GetOldWkMatchMode(GenModes newGenMode, bool preserveMerkmalColor)
        {
            if (preserveMerkmalColor && (SavedGenMode == GenModes.Merkmal) && (newGenMode == GenModes.Merkmal))
                return OldWkMatchModes.ByValue;

            if (SavedGenMode != GenModes.Merkmal && newGenMode != GenModes.Merkmal)
                return OldWkMatchModes.ByIndex;

            return OldWkMatchModes.None;

        }

        /// <summary>
        /// Sucht zu einem index der aktuellen (noch nicht wiederhergestellten) Werteklassen den entsprechenden
        /// in den gespeicherten Klassen die richtige
        /// </summary>
        /// <param name="kNew">aktuelle Klassifizierung</param>
        /// <param name="indexNew">Index in 'aktueller'</param>
        /// <param name="matchMode">Art der Klassenfindung</param>
        private int FindOldWk(Klassifizierung kNew, int indexNew, OldWkMatchModes matchMode)
        {
            switch (matchMode)
            {
                case OldWkMatchModes.ByValue:
                    return FindOldWkByValue(kNew[indexNew]);
                case OldWkMatchModes.ByIndex:
                    return FindOldWkByIndex(indexNew);
            }
            return -1;
        }
        /// <summary>
        /// Wendet den gespeicherten Stand auf die Klassifizierung k an.
        /// Als ef (=Edited Feature) wird Combi genommen, d.h. es wird die Symbolgröße nur angewendet, wenn
        /// die Klassifizierung auf allen Features-Edited steht.
        /// Näheres unter Apply(k,ef)
        /// </summary>
        public void Apply(Klassifizierung k)
        {
            Apply(k, EditedFeature.Combi, true);
        }

        /// <summary>
        /// Wendet den Gespeicherten Stand auf die Klasse 'k' an.
        /// ---- 
        /// Wichtig ist der ef-Parameter: Mit EditedFeature-Combi wird die Symbolgröße nur angewendet,
        /// wenn die Klassifizierunge auf allen Features-Edited steht. EditedFeature.Custom wendet nur die eigenen
        /// Daten (Format usw) an sofern die Klassifizierung im Custom-Modus verwendet wird. Bezeichung wird
        /// von der Custom-Klassifizierung ebenso angewendet, wenn eine Custom Oder Combi angegeben wird
        /// ----
        /// Es wird ohne Rücksicht darauf gearbeitet, welcher Art die Klassifizierung war (wichtig, wenn die gespeicherte
        /// klass-modus != die neue Klass-Mode ist, z.B (gespeichert war Standard, neu ist Merkmal). 
        /// Gesichert wird bei der Merkamlsklasse nirgendwo (momentan) worauf zu achten!
        /// </summary>
        /// <param name="k">Die Klassifizierung auf die der Gespeicherte Merkmalsstand angewendet wird</param>
        /// <param name="ef">Angaben, wie die Klasse mode</param>
        /// <param name="applyBasics">Angabe, ob auch grundlegende Funktionen angewendet werden sollen, also Anzahl der Klassen, Minimallwerte usw zurückgesetzt werden sollen</param>
        public void Apply(Klassifizierung k, EditedFeature ef, bool applyBasics)
        {
            // Create must run first; the snapshot is empty until then.
            if (m_wks == null)
                throw new Exception("Called Apply without Create");

            int anzOldWerteklassen = m_wks.Count; /// Alte Anzahl der Werteklassen vor Wiederherstellung
            int anzNewWerteklassen = k.Count; ///  Anzahl der Klassen (neu)

            Klassifizierung kForMapping = new Klassifizierung(m_wks);
            kForMapping.DataType = k.DataType;

            bool bColor = (ef & EditedFeature.Color) == EditedFeature.Color;
            bool bSize = (ef & EditedFeature.Size) == EditedFeature.Size;
            bool bCustom = (ef & EditedFeature.Custom) == EditedFeature.Custom;


            HashSet<int> usedSources = new HashSet<int>();

            bool bSuitable = true;

            // Switching between Merkmal and a generated mode (None excepted on either side) marks
            // the snapshot as unsuitable. Per-class names are then not copied.
            if (SavedGenMode == GenModes.Merkmal && k.LastGenMode != GenModes.Merkmal && k.LastGenMode != GenModes.None)
                bSuitable = false;

            if (SavedGenMode != GenModes.Merkmal && SavedGenMode != GenModes.None && k.LastGenMode == GenModes.Merkmal)
                bSuitable = false;

            // Restore-Applying
            bool bPreserveMerkmalColor = true;
            string optValue;

            // The option is stored as a string. Convert.ToBoolean accepts only "True" or "False"
            // (case-insensitive) and throws a FormatException for anything else. A missing key
            // keeps the default of true.
            if (k.ExtendedProperties.TryGetValue(PreserveMerkmalColor, out optValue))
                bPreserveMerkmalColor = Convert.ToBoolean(optValue);

            OldWkMatchModes oldMatchMode = GetOldWkMatchMode(k.LastGenMode, bPreserveMerkmalColor);


            for (int iNewClasses = 0; iNewClasses < anzNewWerteklassen; iNewClasses++)
            {
                int newWkInSavedList = iNewClasses;

                // Without locating, new class i simply takes saved class i.
                if (m_bTryLocateKlassen)
                {
                    newWkInSavedList = FindOldWk(k, iNewClasses, oldMatchMode);
                    if (newWkInSavedList < 0)
                        continue;
                }

                // In positional mode every later index is larger as well, so the loop can stop
                // here.
                if (newWkInSavedList >= anzOldWerteklassen)
                    break;

                Werteklasse savedWk = m_wks[newWkInSavedList];
                Werteklasse newWk = k[iNewClasses]; /// [iNewClasses] statt [iFoundClasses], da letztere nur Merkmal-Suchindex ist!

                // Recorded so that SaveInaktiveKlassen keeps only saved classes that no new class
                // used.
                usedSources.Add(newWkInSavedList);

                // With ByValue, colour and size are copied even if they were not explicit in the
                // saved class. Otherwise only explicit values carry over.
                bool bFarbe = bColor && (oldMatchMode == OldWkMatchModes.ByValue || savedWk.FarbeExplizit);
                bool bSymbolSize = bSize && (oldMatchMode == OldWkMatchModes.ByValue || savedWk.SymbolsizeExplizit);
                bool bApplyGlobal = applyBasics && bSuitable;

                InternalApplyWk(savedWk, newWk, bFarbe, bSymbolSize, bCustom, bApplyGlobal);
            }


            ///
            /// Restklasse
            /// 
            if (applyBasics)
            {
                // The stored rest class instance itself is assigned, so k and this snapshot share
                // it.
                k.Restklasse = m_restklasse;
            }
            else
            {
                bool bFarbe = bColor;
                bool bSymbolSize = bSize;
                // applyBasics is false in this branch, so the rest class's name is never copied
                // here.
                bool bApplyGlobal = applyBasics && bSuitable;
                InternalApplyWk(m_restklasse, k.Restklasse, bFarbe, bSymbolSize, bCustom, bApplyGlobal);
            }

            ///
            /// Verläufe
            /// 
            if (bColor)
                k.ApplyColors(m_farbverlauf);

            if (bSize)
                k.ApplySizes(m_größenverlauf);


            ///
            /// Explizit-Kennzeichen und Tags
            ///

            if (k.LastGenMode != GenModes.Merkmal && RemoveRedundantExplicitValues)
                KlassifizierungHelper.SetWerteklassenNotExplizit(k, ef);

            if (bCustom && m_uniqueTag != null)
                KlassifizierungHelper.SetKlassifizierungEmptyTags(k, m_uniqueTag, true);

            ///
            /// Bezeichnungen
            /// 
            if (applyBasics)
            {
                // usedSources must be complete before SaveInaktiveKlassen runs, so this step has
                // to stay after the class loop.
                ApplyKlassennamen(k);

                /// Ohne Zuordnung dazustehende Klassen halten
                SaveInaktiveKlassen(k, usedSources);
            }
        }

        /// <summary>
        /// Copying a colour or a size also marks it explicit on the target. The form is carried as
        /// the Tag.
        /// </summary>
        private void InternalApplyWk(Werteklasse wkSrc, Werteklasse wkDst, bool applyColor, bool applySize, bool applyForm, bool applyBezeichnung)
        {
            /// Farben
            if (applyColor)
            {
                wkDst.FarbeExplizit = true;
                wkDst.farbe = wkSrc.farbe;
            }

            /// Symbolgröße
            if (applySize)
            {
                wkDst.SymbolsizeExplizit = true;
                wkDst.Symbolsize = wkSrc.Symbolsize;
            }

            /// Form
            if (applyForm)
            {
                wkDst.Tag = wkSrc.Tag;
            }


            /// Name, Beschriftung
            if (applyBezeichnung)
            {
                wkDst.bezeichnung = wkSrc.bezeichnung;
            }
        }

        /// <summary>
        /// Erstellt aus Werten und der vorgabe von Number-Werteklassen eine Farbverlauf/Größenverlauf für
        /// st Verläufe, die dann eine neue Klassifizierung rekonstruieren können.
        /// Dies greift vor allem bei sehr besonderen Fällen, wie Farbschemata + Verlauf oder wenn die Eigenes Color-Klassifizierung angewandt wird
        /// </summary>
        /// <typeparam name="T">Der Typ der Klasse, muss mit ColorClass oder double übereinstimmen</typeparam>
        /// <param name="werte">Aktuelle Werteklassen, als array genommen, da es nicht wichtig ist welche Art von Klassen genommen wird.</param>
        /// <returns>Der Verlauf, der aus den 'werte' rekonstruiert werden konnte</returns>
        public static Verlauf<T> CalcVerlauf<T> (T[] werte) where T : struct
        {
            if (werte == null)
                throw new ArgumentNullException(nameof(werte));

            if (werte.Length == 0)
                throw new ArgumentException("88094776023: Array 'werte' ist leer", nameof(werte));


            List<Stuetzpunkt<T>> stpList = new List<Stuetzpunkt<T>>();
            Verlauf<T> v;

            // SOnderfallbehandlung Klassenlos
            if (werte.Length == 1)
            {
                stpList.Add(new Stuetzpunkt<T>(0f, werte[0]));
                stpList.Add(new Stuetzpunkt<T>(1f, werte[0]));
            }
            else
            {
                // Normalverfahren
                for (int i = 0; i < werte.Length; i++)
                {
                    float fAnteil = (float)i / ((float)werte.Length - 1);
                    stpList.Add(new Stuetzpunkt<T>(fAnteil, werte[i]));
                }
            }

            v = new Verlauf<T>(stpList);

            if (typeof(T) == typeof(Color))
            {
                SpecialVerlaufInterpolation.SimplifyVerlauf((Verlauf<Color>)(object)v);
            }
            else if (typeof(T) == typeof(double))
            {
                SpecialVerlaufInterpolation.SimplifyVerlauf((Verlauf<double>)(object)v);
            }



            return v;
        }

        /// <summary>
        /// Samples the gradient at every old class position, drops position n and spaces the
        /// remaining samples evenly. For example, with 4 classes and n = 1, the samples at 0, 2/3
        /// and 1 move to 0, 0.5 and 1. With two classes or fewer, nothing is changed.
        /// </summary>
        private static void RemoveClassInVerlauf<T>(Verlauf<T> verlauf, int n, int nAnzKlassenOld) where T : struct
        {
            if (typeof(T) != typeof(Color) && typeof(T) != typeof(double))
                throw new NotImplementedException("Nur für Color (Farbverlauf) ubnd double (Größenverlauf) implementiert");

            float fAnteil = (float)n / ((float)nAnzKlassenOld - 1f);


            int nAnzKlassenNeu = nAnzKlassenOld - 1;

            if (nAnzKlassenNeu < 2)
                return; // Nix zu tun

            List<Stuetzpunkt<T>> lstNew = new List<Stuetzpunkt<T>>();
            // Verlaufspunkte durchsuchen. Wenn in das Intervall der rausgelöschten Klassen etwas reinfällt, dann wird es auf neue Wertinterpolation eingeschrieben
            // und dann bei der Neuerstellung der vorherige Punkt einfach weggelassen.Da bei neuer Erstellung ein neuer Punkt an diese Stelle nämlich kommt.
            for (int i = 0; i < nAnzKlassenOld; i++)
            {
                float fAnteilv = (float)i / ((float)nAnzKlassenOld - 1f);

                T wert = default(T);
                if (typeof(T) == typeof(Color))
                {
                    // Cast returns the same instance under the checked type; nothing is copied.
                    wert = (T)(object)SpecialVerlaufInterpolation.GetColorInVerlauf(verlauf.Cast<Color>(), fAnteilv);
                }
                else if (typeof(T) == typeof(double))
                {
                    wert = (T)(object)SpecialVerlaufInterpolation.GetSizeInVerlauf(verlauf.Cast<double>(), fAnteilv);
                }

                if (i != n) // Wirklich nicht die zu löschende Klasse!
                {

                    // Punkte vor n: Gleich weitermachen (d.h. von diesem Punkt aus nimmt der Ist-Wert rein
                    // Punkte nach dem gelöschten Eintrag haben in der neuen Liste einen Index von - 1
                    int newIndex = (i <= n) ? i : i - 1;
                    float fAnteilNew = newIndex / ((float)nAnzKlassenNeu - 1f);

                    // The new positions must rise strictly, otherwise the result would not be
                    // normalized.
                    TraceHelper.Assert(
                        (lstNew.Count == 0) || (fAnteilNew > lstNew[lstNew.Count - 1].Anteil)
                        , false
                        );

                    Stuetzpunkt<T> stp = new Stuetzpunkt<T>(fAnteilNew, wert);
                    lstNew.Add(stp);
                }
            }

            // The gradient is rewritten in place, so every holder of this reference sees the new
            // points.
            verlauf.Clear();
            for (int i = 0; i < lstNew.Count; i++)
            {
                verlauf.Add(lstNew[i]);
            }




            /// Nachgucken, ob was gelöscht werden kann
            if (typeof(T) == typeof(Color))
                SpecialVerlaufInterpolation.SimplifyVerlauf((Verlauf<Color>)(object)verlauf);
            else if (typeof(T) == typeof(double))
                SpecialVerlaufInterpolation.SimplifyVerlauf((Verlauf<double>)(object)verlauf);


            if (!verlauf.IsNormalized)
                throw new Exception($"Fehler in '{nameof(RemoveClassInVerlauf)}': Verlauf ist nach Enternung des Stützpunktes nicht mehr normalisiert.");

        }


        /// <summary>
        /// Wenn disktert-Klassen vorliegen, dann auch den Verlauf ändern
        /// </summary>
        /// <param name="n"></param>
        public void RemoveClass(int n)
        {
            try
            {
                RemoveClassInVerlauf(m_farbverlauf, n, SavedClasses.Count);
                RemoveClassInVerlauf(m_größenverlauf, n, SavedClasses.Count);
            }
            catch (Exception ex)
            {
                /// Sicherheitsnetz für Fehler
                TraceHelper.TraceAndReportError(ex, true, true);
            }

            SavedClasses.RemoveAt(n);
        }

        #region ICloneable Members

        /// <summary>
        /// Key in k.ExtendedProperties that Apply reads as a boolean string.
        /// </summary>
        public static string PreserveMerkmalColor = "PreserveMerkmalColor";

        /// <summary>
        /// Deep copy of the classes and gradients. Create must have run first, because the rest
        /// class and the gradients are cloned without a null check.
        /// </summary>
        public object Clone()
        {
            SavedClassProps cProps = new SavedClassProps();
            if (m_wks != null)
            {
                cProps.m_wks = new List<Werteklasse>();
                for (int i = 0; i < m_wks.Count; i++)
                {
                    cProps.m_wks.Add((Werteklasse)m_wks[i].Clone());
                }
            }
            cProps.m_restklasse = (Werteklasse)m_restklasse.Clone();
            cProps.m_farbverlauf = (Verlauf<Color>)m_farbverlauf.Clone();
            cProps.m_größenverlauf = (Verlauf<double>)m_größenverlauf.Clone();
            cProps.m_bTryLocateKlassen = this.m_bTryLocateKlassen;
            cProps.m_uniqueTag = this.m_uniqueTag;
            cProps.SavedGenMode = this.SavedGenMode;
            return cProps;
        }
        #endregion
    }
}
