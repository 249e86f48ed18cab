using System;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Controls.PropertyEditors;
using WindowlessComponent = BriveVik.WindowlessComponents.WindowlessComponent;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Stellvertreterklasse für die Darstellungsseite eines WindowlessComponent.
    /// Die abgeleiteten Einstellungsseiten (Rechteck, Nordpfeil, Maßstab, Text, Rasterebene) legen
    /// ihre Eigenschaften auf m_wc an; diese Klasse hält das Element, seine Dienste und seine Verben.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class GenericSurrogateDarstellung : VerbHost, IWindowlessComponentSurrogate
    {
        static GenericSurrogateDarstellung()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GenericSurrogateDarstellung));
        }

        /// <summary>
        /// Referenz auf das WC Originalobjekt
        /// </summary>
        protected WindowlessComponent m_wc;

        public GenericSurrogateDarstellung(WindowlessComponent wc)
        {
            if (wc == null) throw new ArgumentNullException(nameof(wc));
            ShowExtendedProperties = SettingsGrid.GetShowExtendedProperties();
            m_wc = wc;
            GenericSurrogate.AutoAddVerbs(this, m_wc);
        }

        public WindowlessComponent WindowlessComponent => m_wc;

        /// <summary>
        /// If some general properties need not be shown, set this to false.
        /// </summary>
        public bool ShowExtendedProperties { get; protected set; }

        /// <inheritdoc/>
        protected override object InternalGetService(Type serviceType)
        {
            object res = m_wc?.GetService(serviceType);
            if (res != null) return res;

            return base.InternalGetService(serviceType);
        }

        /// <inheritdoc/>
        public WindowlessComponent GetWindowlessComponent()
        {
            return m_wc;
        }
    }
}
