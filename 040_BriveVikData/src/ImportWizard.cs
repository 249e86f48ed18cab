using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Globalization;

using StringField = System.Collections.Generic.List<string>;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Common.Help;


namespace BriveVik.Data
{
    /// <summary>
    /// Anleitung aufzurufender Dialog zum Importieren von externen (oder internen) Datenanbietern bestimmten Typs
    /// in die aktuelle Anwendung.
    /// </summary>
    [LTHelp("ImportWizard")]
    public class ImportWizard : WizardDialog
    {
        /// <summary>
        /// Pflichtkomponente für den Designer 
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        WizardPage m_FirstPage = null;
        WizardPage m_LastPage = null;

        IDataProviderUI dataProvider = null;
        DataTable m_TargetSchema = null;
        DataTable m_SourceSchema = null;
        CultureInfo m_TargetCultureInfo = null;
        bool m_Verknuepfen = false;

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public ImportWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the page at index 0. Setting a new page removes the old one first, so there is
        /// never more than one first page. Setting null only removes the page.
        /// </summary>
        public WizardPage FirstPage
        {
            get { return m_FirstPage; }
            set
            {
                // Assigning the same page again does nothing. Without this check the page would be
                // removed and inserted once more.
                if (m_FirstPage != value)
                {
                    if (m_FirstPage != null)
                        this.RemovePage(m_FirstPage);
                    if (value != null)
                        this.InsertPage(value, 0);
                }
                m_FirstPage = value;
            }
        }
        /// <summary>
        /// Liefert bzw. setzt die letzte Seite, zu der orientiert das Wizard-Fenster zum Abschluss gebracht wird.
        /// </summary>
        public WizardPage LastPage
        {
            get { return m_LastPage; }
            set
            {
                // Same rule as FirstPage, except that the new page is appended at the end instead
                // of inserted at the start.
                if (m_LastPage != value)
                {
                    if (m_LastPage != null)
                        this.RemovePage(m_LastPage);
                    if (value != null)
                        this.AddPage(value);
                }
                m_LastPage = value;
            }
        }

        /// <summary>
        /// Liefert bzw. setzt die Datenquelle.
        /// </summary>
        virtual public IDataProviderUI DataProvider
        {
            get { return dataProvider; }
            set
            {
                // Linking (Verknuepfen) requires a provider that can serialize. If Verknuepfen is
                // set after the provider, this check does not run. A rejected provider is not
                // stored, so the previous one stays set.
                if (Verknuepfen && value != null && !value.CanSerialize)
                    throw new Exception("20150101: Dieser Provider kann sich nicht serialisieren!");
                this.dataProvider = value;
            }
        }

        /// <summary>
        /// Liefert bzw. setzt den TargetStructure der Datenquelle.
        /// </summary>
        virtual public DataTable TargetSchema
        {
            get { return m_TargetSchema; }
            set { m_TargetSchema = value; }
        }

        /// <summary>
        /// Liefert bzw. setzt den SourceStructure der Datenquelle.
        /// </summary>
        virtual public DataTable SourceSchema
        {
            get { return m_SourceSchema; }
            set { m_SourceSchema = value; }
        }

        /// <summary>
        /// Liefert bzw. setzt die Kultur (Sprachversion etc.) der Datenquelle.
        /// </summary>
        virtual public CultureInfo TargetCultureInfo
        {
            get { return m_TargetCultureInfo; }
            set { m_TargetCultureInfo = value; }
        }

        public string TargetTableName { get; set; }
        public string TargetTableCaption { get; set; }

        /// <summary>
        /// Erzeugt die abgeleitete Datentabelle für den Import.
        /// </summary>
        /// <param name="sourceSchema">Schema der Eingabetabelle.</param>
        /// <returns>Zieldatentabelle mit abgeleiteten Werten.</returns>
        protected virtual DataTable CreateSchema(DataTable sourceSchema)
        {
            // Clone copies the structure only, not the rows. The copy is then renamed to the
            // target table name.
            DataTable targetSchema = sourceSchema.Clone();
            targetSchema.TableName = this.TargetTableName;
            return targetSchema;
        }

        /// <summary>
        /// Target and source schema are built as two separate clones from the same provider schema,
        /// so changing one does not affect the other. Without a provider or a schema, both are
        /// reset to null and the table name is kept.
        /// </summary>
        public virtual void GetProviderDefaults()
        {
            if (DataProvider != null)
            {
                DataTable schema = DataProvider.Schema;

                if(schema != null)
                {
                    TargetTableName = DataProvider.TableName;
                    TargetTableCaption = TargetTableName;
                    TargetSchema = CreateSchema(schema);
                    SourceSchema = CreateSchema(schema);
                }
                else
                {
                    TargetSchema = null;
                    SourceSchema = null;
                }
            }
            else
            {
                TargetSchema = null;
                SourceSchema = null;
            }
        }

        public virtual void GetProviderDefaultsIfChanged()
        {
            if (DataProvider != null)
            {
                // Defaults are reloaded only when the provider's table name differs from
                // TargetTableName, so schemas edited in the wizard survive when the table is
                // unchanged.
                if(DataProvider.TableName != TargetTableName)
                    GetProviderDefaults();
            }
            else
            {
                TargetSchema = null;
                SourceSchema = null;
            }
        }

        public bool Verknuepfen { get => m_Verknuepfen; set => m_Verknuepfen = value; }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportWizard));
            this.SuspendLayout();
            // 
            // ImportWizard
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.Icon = null;
            this.Name = "ImportWizard";
            this.Finish += new System.ComponentModel.CancelEventHandler(this.ImportWizard_Finish);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ImportWizard_FormClosed);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Any close other than OK, including Cancel or the close box, closes a closable provider.
        /// After OK the provider stays open for whoever uses the result.
        /// </summary>
        private void ImportWizard_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (this.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                if (this.DataProvider is IClosableDataProvider closableDP)
                    closableDP.Close();
            }
        }

        /// <summary>
        /// Just before finishing, makes sure the schemas match the provider chosen last.
        /// </summary>
        private void ImportWizard_Finish(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GetProviderDefaultsIfChanged();
        }
    }
}
