using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using System;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM105
{
    /// <summary>
    /// Korrektur des typografischen Punkts bei melrania bzw rlp Layers drucken
    /// Alle bisherigen melrania-ebenen mit abweichender Template (und potentiell geänderter k_schabreite) erhalten die eienrseitig korrigierte Schattenbreite.
    /// Melrania-ebenen mit Standardtemplate erhalten aus vorhandener Kompatibilität keine Änderung.
    /// </summary>
    internal class UpgradeFix14 : UpgradeFixItem
    {
        /// <summary>
        /// Applies to documents saved with any version from 0.0 up to 10.4.999.
        /// </summary>
        public UpgradeFix14()
            : base(new Version(0, 0), new Version(10, 4, 999)) { }

        /// <summary>
        /// The three patches are independent of each other; each walks the whole node tree on its
        /// own.
        /// </summary>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            MelraniaEbeneSchattenbreitePatchen(doc);
            TableElementDataSourceColumnCaptionsPatchen(doc);
            TextElementAnkerSetzen(doc);
        }

        private void MelraniaEbeneSchattenbreitePatchen(EMDocument doc)
        {
            foreach (GeographicLayer gl in doc.NodeManager.FindByType<GeographicLayer>(false))
            {
                if (gl?.LogicalLayer is MelraniaLogicalLayer ltgl)
                {
                    MelraniaEbeneSchattenbreitePatchen(ltgl);
                }
            }
        }

        private void MelraniaEbeneSchattenbreitePatchen(MelraniaLogicalLayer melraniaLayer)
        {
            if (melraniaLayer.Geographie == null) return;
            MGeoTemplate template = melraniaLayer.Template;
            // Layers without a template, or still using the geography's standard template, keep
            // their shadow width unchanged for compatibility.
            if (template== null || template == melraniaLayer.Geographie.GetStandardTemplate()) return;
            float factor = this.GetSchattenbreiteKorrekturfaktor(melraniaLayer.Geographie);
            // A factor of exactly 1 means no correction, so the template is left untouched.
            if (factor == 1.0f) return;
            // The engine keeps one width for both directions, so the shadow stays square.
            template.Schattenbreite = template.Schattenbreite / factor;
        }

        // Korrektur-Faktor mit dem die ursprüngliche Schattenbreite im GeoLib-Template versehen werden muss.
        private float GetSchattenbreiteKorrekturfaktor(MGeographie geo)
        {
            RectangleF gstv = geo.GetGstv();
            // Beachte: (Math.Max() = bestimmender rahmen.  Bzw 400.000 = Maßstab der standard template.
            float scaleFactor = (400000f / Math.Max(gstv.Width, gstv.Height));
            float ret = scaleFactor / geo.GetSourceMappingScale();
            return ret;
        }

        private void TableElementDataSourceColumnCaptionsPatchen(EMDocument doc)
        {
            foreach (TableElement te in doc.NodeManager.FindByType<TableElement>(false))
            {
                IDataSource ds = te.DataSource.ToDataSource();
                if (ds != null)
                {
                    foreach (Column column in ds.Columns)
                    {
                        // Assigning each property to itself is intended to push the current values
                        // through the setters; this does nothing unless the setters have side
                        // effects.
                        column.Caption = column.Caption;
                        column.TypeConverter = column.TypeConverter;
                    }
                }
            }
        }

        private void TextElementAnkerSetzen(EMDocument doc)
        {
            foreach (EMTextElement te in doc.NodeManager.FindByType<EMTextElement>(false))
            {
                // Recomputes the anchor of every text element from its current state.
                te.AutoAdaptAnchor();

            }
            
        }
    }
}
