/*
 * Holds the options for copying a layout from a source layer, shown in a property grid. The
 * resource attributes give each property its category, label and order, and the static constructor
 * registers the type with LtPropertySpecTypeDescriptionProvider so the grid can use them. Besides
 * the boolean switches, the object carries the matching strategies for border texts and free
 * objects, plus at most one source layer set by SetUsedSource. Consumers read it through
 * IApplyLayoutSettingsEx and IApplyLayoutSettingsRenameRequest, and the Bezeichnungen switch also
 * answers the rename request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.BrinoVik;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.MELRANIA.UI.Commands
    {
    /// <summary>
    /// Optionen für das Kopieren des Layouts.
    /// </summary>
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(MelraniaCommand_Resources))]
    internal class LayoutKopierenOptionen : IApplyLayoutSettingsEx, IApplyLayoutSettingsRenameRequest
        {
        /// <summary>
        /// Statischer Konstruktor für den Konverter
        /// </summary>
        static LayoutKopierenOptionen()
            {
            // Typ beim TypeDescriptionProvider registrieren:
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LayoutKopierenOptionen));
            }

        /// <summary>
        /// Konstruktor mit Standardwerten.
        /// </summary>
        public LayoutKopierenOptionen()
            {
            // Defaults: the three decorative representations (line borders, text styles, symbols)
            // are copied.
            Grenzdarstellungen = true;
            Textdarstellungen = true;
            Symboldarstellungen = true;

            // Area designations are copied by default, which also makes RenameLayerOption true.
            Bezeichnungen = true;

            // Font information of table texts is off by default, unlike most other switches.
            Tabellentexte = false;

            // Wording of area texts is off as well, while their positions below are copied.
            Gebietstextwortlaute = false;

            Gebietstextpunkte = true;

            // Positions of area symbol texts are copied by default.
            Gebietssymbolpunkte = true;

            Grenztextpunkte = true;
            // Border text positions are copied and matched by ID unless the user chooses
            // otherwise.
            GrenztextMatchingOptionen = GrenztextMatchingOptionen.MatchByID;

            // Both wording and position/binding of free objects are copied by default.
            FreeObjectWortlaute = true;
            FreeObjectSonstige = true;
            // Free objects are matched by ID as well. DarstellungMatching and
            // DarstellungKopierOption are not set here and keep their enum default, the member
            // with value 0.
            FreeObjectMatchingOptionen = FreeObjectMatchingOptionen.MatchByID;
            }

        /// <summary>
        /// Gebiets-Bezeichnungen zuweisen
        /// </summary>
        [CategoryResAttribute("Allgemein", 7), LTPropertyResAttribute("Bezeichnungen", Order = 1)]

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Bezeichnungen { get; set; }

        /// <summary>
        /// Dekorative Grenzdarstellungen (Liniengrenzen)
        /// </summary>
        [CategoryResAttribute("Darstellungen", 5), LTPropertyResAttribute("LinienGrenzen", Order = 20)]

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Grenzdarstellungen { get; set; }

        /// <summary>
        /// Dekorative Textdarstellungen
        /// </summary>
        [CategoryResAttribute("Darstellungen", 5), LTPropertyResAttribute("SchriftartenUsw", Order = 21)]

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Textdarstellungen { get; set; }

        /// <summary>
        /// Dekorative Symboldarstellungen
        /// </summary>
        [CategoryResAttribute("Darstellungen", 5), LTPropertyResAttribute("Symbole", Order = 22)]

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Symboldarstellungen { get; set; }

        /// <summary>
        /// Behandlung fehlender Quellinformationen.
        /// </summary>
        [CategoryResAttribute("Darstellungen", 5), LTPropertyResAttribute("BehandlungFehlenderQuellinfos", Order = 30)]

        [TypeConverter(typeof(DarstellungMatchingOptionenTypeConverter))]
        public DarstellungMatchingOptionen DarstellungMatching { get; set; }

        /// <summary>
        /// Übertragung der Darstellungen.
        /// </summary>
        [CategoryResAttribute("Darstellungen", 5), LTPropertyResAttribute("DarstellungenUebertragen", Order = 31)]

        [TypeConverter(typeof(DarstellungKopierOptionenTypeConverter))]
        public DarstellungKopierOptionen DarstellungKopierOption { get; set; }


        /// <summary>
        /// Schriftinformationen für Tabellentexte
        /// </summary>
        [CategoryResAttribute("Tabellentexte", 3), LTPropertyResAttribute("Wortlaute", Order = 30)]

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Tabellentexte { get; set; }

        /// <summary>
        /// Schriftinformationen für Gebietstexte
        /// </summary>
        [CategoryResAttribute("Gebietstexte", 2), LTPropertyResAttribute("Wortlaute", Order = 40)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Gebietstextwortlaute { get; set; }

        /// <summary>
        /// Textlage bei Gebietstexten übernehmen
        /// </summary>
        [CategoryResAttribute("Gebietstexte", 2), LTPropertyResAttribute("Positionen", Order = 41)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Gebietstextpunkte { get; set; }

        /// <summary>
        /// Symboltextlage bei Gebietssymboltexten übernehmen
        /// </summary>
        [CategoryResAttribute("Gebietssymbole", 1), LTPropertyResAttribute("Positionen", Order = 50)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Gebietssymbolpunkte { get; set; }

        /// <summary>
        /// Textlage für Grenztexte
        /// </summary>
        [CategoryResAttribute("Grenztexte", 0), LTPropertyResAttribute("Positionen", Order = 60)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Grenztextpunkte { get; set; }

        /// <summary>
        /// Information für Option Grenztextlage 
        /// </summary>
        [CategoryResAttribute("Grenztexte", 0), LTPropertyResAttribute("Zuordnungslogik", Order = 61)]
        [TypeConverter(typeof(GrenztextMatchingOptionenTypeConverter))]
        public GrenztextMatchingOptionen GrenztextMatchingOptionen { get; set; }

        /// <summary>
        /// Zuordnungslogik für freie Objekte
        /// </summary>
        [CategoryResAttribute("Dekoration", 0), LTPropertyResAttribute("Zuordnungslogik", Order = 80)]
        [TypeConverter(typeof(FreeObjectMatchingOptionenTypeConverter))]
        public FreeObjectMatchingOptionen FreeObjectMatchingOptionen { get; set; }

        /// <summary>
        /// Schriftinformationen für Freie Objekte
        /// </summary>
        [CategoryResAttribute("Dekoration", 0), LTPropertyResAttribute("Wortlaute", Order = 81)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool FreeObjectWortlaute { get; set; }

        /// <summary>
        /// Bindung und Ausrichtung
        /// </summary>
        [CategoryResAttribute("Dekoration", 0), LTPropertyResAttribute("PositionUndBindung", Order = 82)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool FreeObjectSonstige { get; set; }


        /// <summary>
        /// Aktuelle Quelle aus Konfigurationsdialog temporär speichern.
        /// </summary>
        /// <param name="usedSource"></param>
        internal void SetUsedSource(ILogicalLayer usedSource)
            {
            // Keeps the source chosen in the configuration dialog; a later call replaces it and
            // null clears it.
            m_usedSource = usedSource;
            }

        /// <summary>
        /// Die aktuell verwendete Quelle zum Übertragen der Einstellungen.
        /// Ist immer maximal eine Layoutquelle.
        /// </summary>
        public IEnumerable<ILogicalLayer> UsedLayoutSources
            {
            // Iterator that yields the stored source once, or nothing when none is set, so callers
            // get a sequence of zero or one layer. Because it runs lazily, it reads m_usedSource
            // when the sequence is enumerated, not when the property is read.
            get
                {
                if (m_usedSource != null)
                    yield return m_usedSource;
                }
            }

        /// <summary>
        /// Only one source is kept; the interface exposes it as a sequence.
        /// </summary>
        private ILogicalLayer m_usedSource;

        /// <summary>
        /// Explicit implementation: the rename request follows the Bezeichnungen switch, so the
        /// grid shows no separate option for it.
        /// </summary>
        bool IApplyLayoutSettingsRenameRequest.RenameLayerOption
            {
            get { return Bezeichnungen; }
            }
        }
    }
