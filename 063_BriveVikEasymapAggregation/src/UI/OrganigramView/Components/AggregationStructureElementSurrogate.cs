using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands.LayerElementCommands;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Components
{
    internal class AggregationStructureElementSurrogate : LTComponent, ICommandSupport
    {
        /// <summary>
        /// The static constructor runs once, before the first use of the type, so the registration
        /// precedes any property-grid display of an instance.
        /// </summary>
        static AggregationStructureElementSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationStructureElementSurrogate));
        }

        public AggregationStructureElementSurrogate(AggregationStructureElement element, EMDocument doc)
        {
            this.m_element = element;
            this.m_doc = doc;
            this.InsertCommands();
            this.Caption = ((object)element).ToString();
        }

        public CommandCollection Commands
        {
            get
            {
                return this.m_commands;
            }
        }

        /// <summary>
        /// Does not return the stored element itself. Each read builds a new AggregationAreaLayer
        /// on the element's structure and looks the element up by its key. The result is null if
        /// that layer has no element for the key or the element found is not an
        /// AggregationStructureElement.
        /// </summary>
        [LtNestedObject]
        public AggregationStructureElement Element
        {
            get
            {
                AggregationAreaLayer aggregationAreaLayer = new AggregationAreaLayer();
                ((AggregationBaseLayer)aggregationAreaLayer).Structure = this.m_element.Struktur;
                return ((AggregationBaseLayer)aggregationAreaLayer).Elements[this.m_element.Key] as AggregationStructureElement;
            }
        }

        private void InsertCommands()
        {
        }

        private AggregationStructureElement m_element;

        private EMDocument m_doc;

        private CommandCollection m_commands = new CommandCollection();
    }
}
