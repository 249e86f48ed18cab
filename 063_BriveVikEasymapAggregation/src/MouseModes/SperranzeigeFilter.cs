/*
 * Layer filter that, while the toolstrip has a background assignment mode, admits only the
 * aggregation structure that mode currently targets. With no such mode every structure passes. On
 * each change of the toolstrip's mode, it unsubscribes from the previous mode and raises
 * FilterChanged if the mode object differs. It then subscribes to the new mode, so a changed
 * DestinationStructure also raises FilterChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using static BriveVik.Easymap.Aggregation.UI.WindowlessComponents.Sperrungsanzeige;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Aggregation.UI.WindowlessComponents;

namespace BriveVik.Easymap.Aggregation.MouseModes
{
    /// <summary>
    /// filtert die Region, die gerade verändert werden kann.
    /// </summary>
    class SperranzeigeFilter : ILayerFilter
    {
        private ZuordnungToolstrip m_zs;
        public SperranzeigeFilter(ZuordnungToolstrip zs)
        {
            m_zs = zs;
            // A mode already set at construction is not listened to until the toolstrip first
            // raises this event.
            m_zs.BackgroundZuordnungsmodusPropertyChanged += new EventHandler(m_zs_BackgroundZuordnungsmodusPropertyChanged);
        }

        private DistriktzuordnungMode m_abgehoerterModus = null;

        void m_zs_BackgroundZuordnungsmodusPropertyChanged(object sender, EventArgs e)
        {
            // Compared before the old mode is cleared. Reassigning the same instance raises
            // nothing but still resubscribes.
            Boolean bDoCallFilterChanged = (m_abgehoerterModus != m_zs.BackgroundZuordnungsmodus);
            if (m_abgehoerterModus != null)
            {
                // Removal with a fresh delegate works because delegate equality compares target
                // and method.
                m_abgehoerterModus.PropertyChanged -= new PropertyChangedEventHandler(m_abgehoerterModus_PropertyChanged);
                m_abgehoerterModus = null;
            }
            if (bDoCallFilterChanged)
                this.RaiseFilterChanged();
            m_abgehoerterModus = m_zs.BackgroundZuordnungsmodus;
            if (m_abgehoerterModus != null)
                m_abgehoerterModus.PropertyChanged += new PropertyChangedEventHandler(m_abgehoerterModus_PropertyChanged);
        }

        private void m_abgehoerterModus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Setting Destination raises three notifications, and reacting only to this one raises
            // FilterChanged once.
            if (e.PropertyName == "DestinationStructure")
                this.RaiseFilterChanged();
        }



        /// <summary>
        /// um zu entscheiden, was gezeichnet werden soll
        /// </summary>
        /// <param name="ast"></param>
        /// <returns></returns>
        public Boolean Contains(AggregationStructure ast)
        {
            DistriktzuordnungMode dm = m_zs.BackgroundZuordnungsmodus;
            if (dm == null)
                return true;
            // Matches through BaseLayerComparer rather than by reference.
            return BaseLayerComparer.Instance.Equals(ast, dm.DestinationStructure);
        }

        /// <summary>
        /// Soll die Funktionalität überhaupt benutzt werden.
        /// </summary>
        public Boolean SperrungenDifferenziertZeichnen { get { return m_zs.BackgroundZuordnungsmodus != null; } }

        public event EventHandler FilterChanged;

        private void RaiseFilterChanged()
        {
            if (FilterChanged != null)
                FilterChanged(this, EventArgs.Empty);
        }
    }


}
