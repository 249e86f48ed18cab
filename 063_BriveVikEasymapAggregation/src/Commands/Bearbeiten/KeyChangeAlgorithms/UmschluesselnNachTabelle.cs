using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.FormatSettings;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms.UI;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

using Bitmap = System.Drawing.Bitmap;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms
{
    /// <summary>
    /// Key change algorithm using lookup table
    /// </summary>
    class UmschluesselnNachTabelle
        : IUmschluesselungSchema
        , IUmschluesselungSchemaPropertyPages
        , IIconProvider
    {
        EMAggregationStructureComponent m_ast;
        NewHierarchyWizard m_wizardForTempDataSources;
        DataSource m_dsUmschluesselung;
        PropertyDescriptor m_pdOld;
        PropertyDescriptor m_pdNew;
        PageAskUmschluesselnNachTabelle m_useThisData;


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ast">Reference to the Structure</param>
        public UmschluesselnNachTabelle(EMAggregationStructureComponent ast)
        {
            m_ast = ast;
        }

        /// <summary>
        /// Lookup table context
        /// </summary>
        public object DataSource { get; set; }

        /// <summary>
        /// The name of the column in the lookup table with the old keys
        /// </summary>
        public string OldKeyColumn { get; set; }

        /// <summary>
        /// The name of the column in the lookup table with the new keys
        /// </summary>
        public string NewKeyColumn { get; set; }

        /// <summary>
        /// Prepares reading new keys from the lookup table
        /// </summary>
        public void StartGetKeys()
        {
            if(m_useThisData != null)
            {
                DataSource = m_useThisData.DataSource;
                OldKeyColumn = m_useThisData.OldKeyColumn;
                NewKeyColumn = m_useThisData.NewKeyColumn;
            }

            // OldKeyColumn and NewKeyColumn must name columns that exist in this source; the
            // column lookups below rely on both.
            m_dsUmschluesselung = new DataSource(DataSource, true);
            // Zero decimal places on floating-point columns make a key such as 1234.0 convert to
            // text without a fraction, so it can be compared and returned as a plain key.
            SetKeineNachkommastellen(m_dsUmschluesselung.Columns[OldKeyColumn]);
            SetKeineNachkommastellen(m_dsUmschluesselung.Columns[NewKeyColumn]);
            m_pdOld = m_dsUmschluesselung.Columns[OldKeyColumn].PropertyDescriptor;
            m_pdNew = m_dsUmschluesselung.Columns[NewKeyColumn].PropertyDescriptor;
        }

        void SetKeineNachkommastellen(Column c)
        {
            if (!(c.TypeConverter is FliesskommazahllFormatSetting foSet))
                return;
            foSet.Dezimalstellen = 0;
        }

        /// <summary>
        /// Reads a new key from Umschluesselungstabelle
        /// </summary>
        public object GetNewKey(object oldKey)
        {
            if(DataSource == null)
                return oldKey;
            // No table, or the same column for old and new keys, leaves every key as it is.
            if (m_pdOld == m_pdNew)
                return oldKey;
            // A key not found in the table keeps its old value. If several rows hold the same old
            // key, the first row returned wins.
            var ge = m_dsUmschluesselung.FindAny(m_pdOld, typeof(LTKeyComparerIndex), oldKey);
            if (ge == null || ge.Values.IsEmpty())
                return oldKey;
            object newKey = m_pdNew.GetValue(m_dsUmschluesselung[ge.Values.First()]);
            // With a converter the new key is returned as a string; otherwise the raw cell value
            // is returned.
            if (m_pdNew.Converter != null)
            {
                newKey = m_pdNew.Converter.ConvertToString(newKey);
            }
            return newKey;
        }

        /// <summary>
        /// Cleans up after reading new keys from lookup table
        /// </summary>
        public void EndGetKeys()
        {
            // The source is detached and disposed before the wizard's temporary data sources are
            // deleted. The page reference is also dropped so later runs fall back to the
            // properties.
            m_dsUmschluesselung.SetDataSource(null);
            m_dsUmschluesselung.Dispose();
            m_useThisData = null;
            if(m_wizardForTempDataSources != null)
            {
                m_wizardForTempDataSources.DeleteTemporaryDataSources();
                m_wizardForTempDataSources.Dispose();
                m_wizardForTempDataSources = null;
            }
        }

        /// <summary>
        /// Purpose:
        /// </summary>
        public string Description => KeyChangeAlgorithms_Resources.VergibtNeueGebietsnummernAnhandEinerZuordnungstabelle;

        /// <summary>
        /// Plausibility by Key structure
        /// </summary>
        public virtual bool Usable => !m_ast.HasHierarchicalKeyDependencies;

        /// <summary>
        /// The wizard pages required for this algorithm
        /// </summary>
        /// <param name="cmd"> LTCommand-context</param>
        /// <returns>WizardPages</returns>
        public IEnumerable<WizardPage> GetPropertyPages(CommandDistrikteUmschluesseln cmd)
        {
            // One wizard is kept across calls so temporary data sources made on the page survive
            // until EndGetKeys deletes them.
            if (m_wizardForTempDataSources == null)
            {
                m_wizardForTempDataSources = new NewHierarchyWizard();
                m_wizardForTempDataSources.Document = cmd.Document;
            }
            var page = new PageAskUmschluesselnNachTabelle()
            {
                Struktur = m_ast,
                DataSources = cmd.Document.DataSources,
                WizardForTempDataSources = m_wizardForTempDataSources,
                DataSource = (DataSource == null) ? cmd.Document.DataSources.FirstOrDefault() : DataSource,
                OldKeyColumn = OldKeyColumn,
                NewKeyColumn = NewKeyColumn,
            };
            m_useThisData = page;
            return new WizardPage[] { page };
        }

        /// <summary>
        /// Icon provider for menu labels
        /// </summary>
        /// <param name="args">Context for which icon is needed</param>
        /// <returns>Image or null</returns>
        public IImage GetIcon(IconProviderArgs args)
        {
            return KeyChangeAlgorithms_Resources.UmschluesselnNachTabelle_3232
                .FromGDI().GetLargerIcon(args.Size,args.DrawingFactory);
        }
    }
}
