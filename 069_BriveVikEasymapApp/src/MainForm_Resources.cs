namespace BriveVik.Easymap.App
{
    /// <summary>
    /// Strongly typed access to the main window's localized texts. Each property looks its key up
    /// at call time, so the text follows the culture that is current when it is read.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MainForm_Resources
    {

        /// <summary>
        /// Created on first use of ResourceManager and kept for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null means lookups use the calling thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MainForm_Resources()
        {
        }

        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // There is no lock. Two threads arriving at once may each build a manager, but
                // both read the same resources and the last assignment wins.
                if ((resourceMan == null))
                {
                    // The base name must match the embedded resource name. If it does not, every
                    // property below throws MissingManifestResourceException on first read.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.MainForm_Resources", typeof(MainForm_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Ersetzt die CurrentUICulture-Eigenschaft des aktuellen
        ///   Threads für alle Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Setting this affects every property of this class on all threads, not just the
                // thread that sets it.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Verschiebt das Blatt {0} nach {1} .
        /// </summary>
        internal static string BlattVerschieben
        {
            get
            {
                // Has placeholders {0} and {1}, so callers pass it to string.Format with two
                // arguments.
                return ResourceManager.GetString("BlattVerschieben", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Geben Sie mind. 2 Zeichen der Adresse ein. ähnelt.
        /// </summary>
        internal static string CmdB2BSelectMessage
        {
            get
            {
                // GetString returns null when the key is missing from the resources and every
                // fallback culture.
                return ResourceManager.GetString("CmdB2BSelectMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Blatt ähnelt.
        /// </summary>
        internal static string DasBlatt
        {
            get
            {
                return ResourceManager.GetString("DasBlatt", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Fenster ähnelt.
        /// </summary>
        internal static string DasFenster
        {
            get
            {
                return ResourceManager.GetString("DasFenster", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Druck wurde abgebrochen, bzw. konnte nicht fertiggestellt werden ähnelt.
        /// </summary>
        internal static string DerDruckWurdeAbgebrochenBzwKonnteNichtFertiggestelltWerden
        {
            get
            {
                return ResourceManager.GetString("DerDruckWurdeAbgebrochenBzwKonnteNichtFertiggestelltWerden", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dokument wurde erfolgreich an den Drucker gesendet ähnelt.
        /// </summary>
        internal static string DokumentWurdeErfolgreichAnDenDruckerGesendet
        {
            get
            {
                return ResourceManager.GetString("DokumentWurdeErfolgreichAnDenDruckerGesendet", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Druck {0} von {1} (ESC zum Druckabbruch) ähnelt.
        /// </summary>
        internal static string Drucke01ESCDruckAbbrechen
        {
            get
            {
                // Has two placeholders, {0} and {1}, for string.Format.
                return ResourceManager.GetString("Drucke01ESCDruckAbbrechen", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drucke&#xD;&#xA; {0}&#xD;&#xA; von {1} &#xD;&#xA;(ESC zum Druckabbruch) ähnelt.
        /// </summary>
        internal static string Drucke0ESCDruckAbbrechen
        {
            get
            {
                // Has line breaks around its placeholders, so the text spans several lines
                // wherever it is shown.
                return ResourceManager.GetString("Drucke0ESCDruckAbbrechen", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Druck wird gestartet ähnelt.
        /// </summary>
        internal static string DruckWirdGestartet
        {
            get
            {
                return ResourceManager.GetString("DruckWirdGestartet", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Druck wurde abgebrochen ähnelt.
        /// </summary>
        internal static string DruckWurdeAbgebrochen
        {
            get
            {
                return ResourceManager.GetString("DruckWurdeAbgebrochen", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Interne Fehler bei der Kartenerstellung. Bitte kontrollieren Sie Ihre Eingaben. Sie wurden mit den letzten gültigen Einstellungen wiederhergestellt... ähnelt.
        /// </summary>
        internal static string ErrorApplyDockingConfig
        {
            get
            {
                return ResourceManager.GetString("ErrorApplyDockingConfig", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Im Atlas sind Änderungen vorgenommen worden. Wenn Sie das Ablegen von Änderungsanweisungen zulassen, können Sie diese Änderungen bis zum Abschluss des Atlaswerks durch Unterbrechung der Änderungsanweisungen rückgängig machen... ähnelt.
        /// </summary>
        internal static string ErrUndo
        {
            get
            {
                return ResourceManager.GetString("ErrUndo", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es ist kein Drucker installiert, oder die Treiberdateien sind beschädigt. Bitte installieren Sie einen funktionstüchtigen Drucker. ähnelt.
        /// </summary>
        internal static string EsIstKeinDruckerInstalliert
        {
            get
            {
                return ResourceManager.GetString("EsIstKeinDruckerInstalliert", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Drucken des Dokuments ähnelt.
        /// </summary>
        internal static string FehlerBeimDruckenDesDokuments
        {
            get
            {
                return ResourceManager.GetString("FehlerBeimDruckenDesDokuments", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler im Druckertreiber ähnelt.
        /// </summary>
        internal static string FehlerImDruckertreiber
        {
            get
            {
                return ResourceManager.GetString("FehlerImDruckertreiber", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge für das Glossar.
        /// </summary>
        internal static string htmGlossar
        {
            get
            {
                return ResourceManager.GetString("htmGlossar", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Klicken Sie in das Blatt, um das Objekt einzufügen ähnelt.
        /// </summary>
        internal static string KlickenSieInDasBlattUmDasObjektEinzufuegen
        {
            get
            {
                return ResourceManager.GetString("KlickenSieInDasBlattUmDasObjektEinzufuegen", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die update.msg ähnelt.
        /// </summary>
        internal static string MsgUpdateInstallOnExit
        {
            get
            {
                // Read like any other resource text, so each culture can supply its own value.
                return ResourceManager.GetString("MsgUpdateInstallOnExit", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der RSS Feed wird geladen... ähnelt.
        /// </summary>
        internal static string RssFeedLoading
        {
            get
            {
                return ResourceManager.GetString("RssFeedLoading", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beim Laden des RSS Feeds ist ein Fehler aufgetreten. ähnelt.
        /// </summary>
        internal static string RssFeedLoadingError
        {
            get
            {
                return ResourceManager.GetString("RssFeedLoadingError", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der RSS Feed enthält keine Einträge. ähnelt.
        /// </summary>
        internal static string RssFeedNoEntries
        {
            get
            {
                return ResourceManager.GetString("RssFeedNoEntries", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge mit der Vorlage für die Adresse des RSS Feeds.
        /// </summary>
        internal static string RssFeedTemplate
        {
            get
            {
                // A template rather than finished text. Callers fill it in before use.
                return ResourceManager.GetString("RssFeedTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Atlas-Template ähnelt.
        /// </summary>
        internal static string TemplateTitle
        {
            get
            {
                return ResourceManager.GetString("TemplateTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Warnung
        ///Es entstehen Sitzungsinformationsverluste, wenn Sie Kartendarstellungen ohne Speicherung auf Festplatte löschen.ähnelt.
        /// </summary>
        internal static string WarnungGdiLeaks
        {
            get
            {
                // The key name and the message wording differ. Callers find this text by the key.
                return ResourceManager.GetString("WarnungGdiLeaks", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zu den Online-Datendiensten der Bundesländer gelangen Sie hier ähnelt.
        /// </summary>
        internal static string WelcomeXplorerLinkText
        {
            get
            {
                return ResourceManager.GetString("WelcomeXplorerLinkText", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unter folgendem Link erhalten Sie Zugang zu den Testdiensten aller Länder ähnelt.
        /// </summary>
        internal static string WelcomeXplorerTestzugang
        {
            get
            {
                return ResourceManager.GetString("WelcomeXplorerTestzugang", resourceCulture);
            }
        }
    }
}
