/*
 * A dialog that shows a style in a property grid, passes a service provider to that style, and
 * answers service requests through the same provider.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Layout.Styles;
using System.Drawing.Design;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI
{
    public partial class FormEditNewMelraniaDarstellung : Form, IServiceProvider, IServiceProviderSite
    {
        private IServiceProvider _serviceProvider;
        
        public FormEditNewMelraniaDarstellung()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad( e );
        }

        public IStyle Style
        {
            get
            {
                return propertyGrid1.SelectedObject as IStyle;
            }
            set
            {
                // The provider stored earlier is pushed into each newly assigned style, so
                // ServiceProvider may be set before Style.
                propertyGrid1.SelectedObject = value;
                ((IServiceProviderSite)value).ServiceProvider = _serviceProvider;
            }
        }

        public MGeographie Geographie
        { get; set; }


        public IServiceProvider ServiceProvider
        {
            get
            {
                return ((IServiceProviderSite)Style)?.ServiceProvider;
            }

            set
            {
                if(Style!=null)
                    ((IServiceProviderSite)Style).ServiceProvider = value;
                // The provider is stored as well as forwarded, so a style assigned later also
                // receives it.
                _serviceProvider = value;
            }
        }

        object IServiceProvider.GetService( Type serviceType )
        {
            // Delegates to the stored provider and returns null if none has been set.
            if( _serviceProvider != null )
            {
                return _serviceProvider.GetService( serviceType );
            }
            return null;
        }
    }
}
