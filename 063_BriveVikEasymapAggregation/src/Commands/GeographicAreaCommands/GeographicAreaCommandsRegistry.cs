using BriveVik.Easymap.App.Doc;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Aggregation.UI.WindowlessComponents;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicAreaCommands
{
    /// <summary>
    /// Registry, mit der map.Eplan 2.0-spezifische Commands an der GA verbunden werden.
    /// </summary>
    public class GeographicAreaCommandsRegistry
    {
        EMDocument m_doc;
        public GeographicAreaCommandsRegistry()
        {
        }

        /// <summary>
        /// Liest aus dem Document die GAs aus und verbindet diese mit Commands
        /// </summary>
        public EMDocument Document
        {
            get { return m_doc; }
            set
            {
                // Unhooks from the previous document so its additions no longer add commands here.
                if (m_doc!= null)
                {
                    m_doc.NodeManager.Items.ItemAdded -= new ItemAddedEventHandler(Items_ItemAdded);
                }

                m_doc = value;
                if (m_doc!= null)
                {
                    // Maps already present are handled before subscribing; later maps arrive
                    // through ItemAdded.
                    AddForExisting();
                    m_doc.NodeManager.Items.ItemAdded += new ItemAddedEventHandler(Items_ItemAdded);
                }
            }
        }

        void Items_ItemAdded(object sender, ItemAddedEventArgs e)
        {
            GeographicArea ga = sender as GeographicArea;
            if (ga == null)
            {
                return ;
            }
            AddCommands(ga);
        }

        void AddForExisting()
        {
            var gas = m_doc.NodeManager.FindByType<GeographicArea>(false);
            foreach (GeographicArea ga in gas)
            {
                AddCommands(ga);
            }
        }

        /// <summary>
        /// Fügt an die GA Actions an, die über die UI ausgelöst werden können.
        /// </summary>
        /// <param name="ga">GA</param>
        public  void AddCommands(GeographicArea ga)
        {
            CommandSperranzeigeEinfuegen c10 = new CommandSperranzeigeEinfuegen(ga);
            // Checked by name, so repeated calls for the same map add the command only once.
            if (!ga.Commands.Contains(c10.Name))
            {
                ga.Commands.Add(c10);
            }
        }

    }
}
