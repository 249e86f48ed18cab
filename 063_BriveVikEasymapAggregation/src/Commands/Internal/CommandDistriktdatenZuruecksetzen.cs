/*
 * Resets every element of the aggregation structure, wrapping all the resets in one complex action
 * on the document. The command is enabled only while the base command is enabled, districts are
 * available, the structure is ready and its district property store allows modification for the
 * None category.
 */
using BriveVik.Maps.Aggregation.Physical;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Data.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Classify;
using System.Data;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

using BriveVik.Common.Collections;
using BriveVik.Maps.Aggregation;
using BriveVik.Common.Conversion;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Common.Controls.ClipboardSupport;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls;
using BriveVik.Maps.Providers.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.CalculatedData;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    // Zuordnung der Grundbausteine zurücksetzen
    class CommandDistriktdatenZuruecksetzen : BriveVik.Easymap.Aggregation.Commands.AggregationStructureCommand
    {
        public CommandDistriktdatenZuruecksetzen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandDistriktdatenZuruecksetzenDesc)
        {

        }

        protected override bool CalcEnabled
        {
            get
            {
                // The checks use short-circuit evaluation, so Struktur is queried only once base
                // enablement and district availability already hold.
                return base.CalcEnabled && DistrictsAvailable && Struktur.Ready &&
                    Struktur.DistrictPropertyStore.CanModify(DistrictMetadataCategories.None);
            }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            // When CancelExecution reports true, the method returns before any element is touched.
            if (CancelExecution(commandExecuteArgs))
            {
                return;
            }

            // The using block disposes the wrapper after the loop, even when a Reset throws part
            // way through.
            using (new ComplexActionAutoWrapper(Document, SolidCaption))
            {
                DistriktdatenZuruecksetzen();
            }
        }

        private void DistriktdatenZuruecksetzen()
        {
            // Every element in Struktur.Elements is reset, and none is filtered out.
            foreach (AggregationStructureElement el in Struktur.Elements)
            {
                el.Reset();
            }
        }
    }
}
