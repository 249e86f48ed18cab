/*
 * Rebuilds the data bindings of the aggregation structure that the command works on and reports
 * how the number of bindings changed. Before the rebuild it looks up the bindings registered under
 * the structure's name. It does the same for the data sources behind the structure's reference and
 * its district data store, when those have the expected types. It then removes and reinserts the
 * structure's bindings through an AggregationStructureFactoryBindingManager. Afterwards it queries
 * the same names again and shows one message listing every count that differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Easymap.Aggregation.Factories.Bindings;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.Commands
{
    class CommandAggregatBindungenErneutSetzen : AggregationStructureCommand
    {
        public CommandAggregatBindungenErneutSetzen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, "Bindungen der Gebietsorganisation entfernen und neu erzeugen"))
        {
        }

        /// <summary>
        /// Returns false unconditionally, so the visibility computed through this override is
        /// always off for this command.
        /// </summary>
        protected override bool CalcVisible
        {
            get
            {
                return false;
            }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {

            if (CancelExecution(commandExecuteArgs))
            {
                return;
            }

            IWin32Window parent = commandExecuteArgs.GetParentWindow();

            // The parent window comes from the execute arguments first and falls back to the
            // document's form. It can still end up null, and then the result message is not shown.
            if (parent == null)
            {
                parent = this.Document?.Form;
            }

            // These lookups run before the rebuild so that their counts can be compared with the
            // lookups made afterwards.
            var vor = this.Document.DataBindingManager.Find(this.Struktur.Name);
            // The casts to AggregationStructure throw if Struktur is another type. The "as" casts
            // give null when the reference or store is not data-source based, and the matching
            // before/after comparison is then skipped.
            var refDSRef = (((BriveVik.Maps.Aggregation.Physical.AggregationStructure)this.Struktur).Reference as DataSourceReference);
            var refDSStats = (((BriveVik.Maps.Aggregation.Physical.AggregationStructure)this.Struktur).DistrictPropertyStore as DataSourceBasedDistrictDataProvider);
            IEnumerable<IDataBinding> vorRef = null;
            IEnumerable<IDataBinding> vorStats = null;

            if (refDSRef != null)
            {
                vorRef = this.Document.DataBindingManager.Find(((LTComponent)refDSRef.DataSource).Name);
            }

            if (refDSStats != null)
            {
                vorStats = this.Document.DataBindingManager.Find(((LTComponent)refDSStats.DataSource).Name);
            }

            // Removal runs before insertion, so the structure's bindings are recreated from a
            // fresh start rather than added on top of the existing ones.
            AggregationStructureFactoryBindingManager fab = new AggregationStructureFactoryBindingManager();
            fab.Document = this.Document;
            fab.RemoveBindings(this.Struktur);
            fab.InsertBindings(this.Struktur);


            StringBuilder info = new StringBuilder();
            var nach = this.Document.DataBindingManager.Find(this.Struktur.Name);


            // Example: three structure bindings before and four after appends "…für <Caption>
            // geändert: 3->4".
            if (vor.Count() != nach.Count())
            {
                info.AppendFormat("Anzahl der Strukturbindungen für {0} geändert: {1}->{2}", this.Struktur.Caption, vor.Count(), nach.Count());
            }

            if (refDSRef != null)
            {
                var nachRef = this.Document.DataBindingManager.Find(((LTComponent)refDSRef.DataSource).Name);

                if (vorRef.Count() != nachRef.Count())
                {
                    info.AppendFormat("Anzahl der Referenz-Datenquellenbindungen für {0} geändert: {1}->{2}", this.Struktur.Caption, vorRef.Count(), nachRef.Count());
                }
            }

            if (refDSStats != null)
            {
                var nachStats = this.Document.DataBindingManager.Find(((LTComponent)refDSStats.DataSource).Name);

                if (vorStats.Count() != nachStats.Count())
                {
                    info.AppendFormat("Anzahl der Distriktdaten-Datenquellenbindungen für {0} geändert: {1}->{2}", this.Struktur.Caption, vorStats.Count(), nachStats.Count());
                }
            }

            // Nothing is shown when every count stayed the same or when there is no window to own
            // the message box.
            if (info.Length > 0 && parent != null)
            {
                MessageBox.Show(parent, info.ToString());
            }
        }
    }

}
