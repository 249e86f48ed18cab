/*
 * Builds the property pages for a selection of map layers and accepts GeographicLayer and
 * CompoundLayer instances. InternalCreatePropertyPages fills a general grid with one surrogate per
 * selected layer. For a single selection it then appends the pages supplied for the layer's
 * logical layer. It also copies the scale ranges of the first geographic layer into a static
 * property of MaßstabsbereichTypeEditorWinforms and puts the second page first in the tab order.
 * The caller is told to dispose every returned page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Help;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Logging;
using BriveVik.Maps.Layout.Winforms.Styles.UI;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMGeographicLayerEditor : BaseWinformsPropertyPageEditor<GeographicLayer>
    {
        /// <summary>
        /// Any instance of another type rejects the whole selection; an empty instance list is
        /// accepted.
        /// </summary>
        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            foreach (object o in args.Instances)
            {
                if (!(o is GeographicLayer) && !(o is CompoundLayer))
                    return false;
            }
            return true;
        }
       
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            List<Control> allPages = new List<Control>();
            SurrogateHolderPropertyGrid psAllgemein = new SurrogateHolderPropertyGrid(args.Instances);
            ArrayList ar = new ArrayList();
            try
            {
                foreach (object o in args.Instances)
                {
                    // Each layer gets a surrogate matching its concrete type; an instance of any
                    // other type gets none.
                    if (o is GeographicLayer)
                    {
                        ar.Add(new GeographicLayerSurrogateAllgemein(o as GeographicLayer));
                    }
                    else if (o is CompoundLayer)
                    {
                        ar.Add(new CompoundLayerSurrogateAllgemein(o as CompoundLayer));
                    }
                }

                psAllgemein.SelectedObjects = ar.ToArray();
                psAllgemein.OwnsSelectedObjects = true;

                psAllgemein.Name = WindowlessComponents_Resources.EbeneInsgesamt;
                psAllgemein.Size = new Size(200, 400);

                allPages.Add(psAllgemein);
                LTHelpProvider helpProvider = new LTHelpProvider();

                helpProvider.SetHelpNavigator(psAllgemein, HelpNavigator.Topic);
                helpProvider.SetHelpKeyword(psAllgemein, "PageAllgemein");

                GeographicLayer layer = GetFirstSelectedObject(args);
                ServiceProviderCollection serviceProvider = new ServiceProviderCollection(layer, args.ServiceProvider);
                VerifyServiceProvider(serviceProvider);

                // With several layers selected, or with no first GeographicLayer found, only the
                // general grid is returned.
                if (IsSingleSelection(args) && (layer != null))
                {
                    Maps.Providers.ILogicalLayer lLayer = layer.LogicalLayer;
                    CreatePropertyPagesResult layerPages = WinformsPropertyPageEditorHelper.CreatePropertyPages(lLayer, args.ServiceProvider);

                    //Try by the winform way.
                    if (layerPages != null)
                    {
                        allPages.AddRange(layerPages.PropertyPages);
                        // The result below reports every page as caller-disposable, these pages
                        // included, and the assertion reports when the helper says otherwise.
                        TraceHelper.Assert(layerPages.CallerShouldDisposePropertyPages, "Falls das fehlschlägt: großes Problem. Dann muss die Ausrufende Klasse IPropertySupportOwnership implementieren");
                    }
                    else
                    {
                        // Reached only if the logical layer has no Winforms page editor. After the
                        // assertion reports it, a plain grid shows the logical layer directly.
                        TraceHelper.Assert(false, "Sollte nicht mehr vorkommen. Dieses Objekt sollte einen WinformsPropertyPageEditor bekommen.");
                        SurrogateHolderPropertyGrid psSpecific = new SurrogateHolderPropertyGrid(args.Instances);
                        psSpecific.SelectedObject = lLayer;
                        psSpecific.Name = WindowlessComponents_Resources.Ebenenspezifisch;
                        psSpecific.Size = new Size(200, 400);
                        allPages.Add(psSpecific);
                    }
                }

                // Takes the first GeographicLayer even in a multi-selection and passes over
                // CompoundLayer instances.
                GeographicLayer firstGeogLayer = args.Instances.Where(_obj => _obj is GeographicLayer).Cast<GeographicLayer>().FirstOrDefault();
                if (firstGeogLayer != null)
                {
                    //Setze die erlaubten Skalenbereiche zum Editieren
                    GeographicArea georeference = firstGeogLayer.GeographicArea;
                    if (georeference != null)
                    {
                        // MapScale is static, so these ranges stay in effect for later uses of
                        // that type editor until a later call replaces them.
                        MaßstabsbereichTypeEditorWinforms.MapScale = georeference.GetMapScaleRanges();
                    }
                }


                //Tabindex für Ebenenspezifisch die zweite Seite
                if (allPages.Count >= 2)
                {
                    foreach (var control in allPages)
                    {
                        // The second page gets TabIndex 0 and all others get 1; for example, pages
                        // [general, specific] get 1 and 0.
                        control.TabIndex = control == allPages[1] ? 0 : 1;
                    }
                }
            }
            catch
            {
                // Only the general grid is disposed before the exception is rethrown.
                psAllgemein.Dispose();
                throw;
            }
            return new CreatePropertyPagesResult(allPages.ToArray(), true);
        }

        public static void VerifyServiceProvider(IServiceProvider serviceProvider)
        {
        }
    }
}
