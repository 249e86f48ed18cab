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
    internal class LayerElementSurrogate : LTComponent, ICommandSupport
    {
        static LayerElementSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LayerElementSurrogate));
        }

        public LayerElementSurrogate(ILayerElement element, EMDocument doc)
        {
            this.m_element = element;
            this.m_doc = doc;
            // InsertCommands reads Element, so m_element and m_doc must be assigned before this
            // call. The commands are added for the resolved element, which is not necessarily the
            // instance passed in.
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

        [LtNestedObject]
        public ILayerElement Element
        {
            // Elements of other kinds are returned as passed. Aggregation structure elements are
            // looked up again by key through a new AggregationAreaLayer on their structure, so the
            // result can be a different instance or null.
            get
            {
                AggregationStructureElement aggregationStructureElement = this.m_element as AggregationStructureElement;
                if (aggregationStructureElement == null)
                {
                    return this.m_element;
                }
                AggregationAreaLayer aggregationAreaLayer = new AggregationAreaLayer();
                ((AggregationBaseLayer)aggregationAreaLayer).Structure = aggregationStructureElement.Struktur;
                return ((AggregationBaseLayer)aggregationAreaLayer).Elements[aggregationStructureElement.Key] as AggregationStructureElement;
            }
        }

        private void InsertCommands()
        {
            LayerElementCommandRegistry.AddElementCommands(this.Element, this.m_commands, this.m_doc, null, null);
        }

        private ILayerElement m_element;

        private EMDocument m_doc;

        /// <summary>
        /// Initialized at declaration, so the collection exists before the constructor calls
        /// InsertCommands.
        /// </summary>
        private CommandCollection m_commands = new CommandCollection();
    }
}
