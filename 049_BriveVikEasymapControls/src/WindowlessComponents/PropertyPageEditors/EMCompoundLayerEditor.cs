/*
 * Builds property pages for CompoundLayer selections, which may also contain GeographicLayer
 * instances. One EbeneInsgesamt grid holds a general surrogate for each layer. When exactly one
 * CompoundLayer is selected, the pages of each GeographicLayer child are created through
 * WinformsPropertyPageEditorHelper and appended, except for the child's own EbeneInsgesamt page.
 * Finally, the map scale ranges of the first compound layer's GeographicArea are written to the
 * static MaßstabsbereichTypeEditorWinforms.MapScale.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Layout.Winforms.Styles.UI;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    public class EMCompoundLayerEditor : BaseWinformsPropertyPageEditor<CompoundLayer>
    {
        override protected bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // alle müssen übereinstimmen
            foreach (var ins in args.Instances)
            {
                // One instance that is neither a GeographicLayer nor a CompoundLayer rejects the
                // whole selection; an empty selection is accepted.
                if (((ins is GeographicLayer || ins is CompoundLayer) == false)) return false;
            }
            return true;
        }

        override protected CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var outGrids = new List<System.Windows.Forms.Control>();
            var instances = args.Instances;
            var gridAllgemein = new SurrogateHolderPropertyGrid(instances);

            // Null when no instance is a CompoundLayer, such as a selection of only
            // GeographicLayer objects; the scale-range step below checks for that.
            var compoundLayer = GetFirstSelectedObject(args);

            try
            {
                var gagrids = new System.Collections.ArrayList();
                // Surrogates follow selection order, and instances of any other type add nothing.
                foreach (var i in instances)
                {
                    if (i is GeographicLayer)
                    {
                        gagrids.Add(new GeographicLayerSurrogateAllgemein(i as GeographicLayer));
                    }
                    else if (i is CompoundLayer)
                    {
                        gagrids.Add(new CompoundLayerSurrogateAllgemein(i as CompoundLayer));
                    }
                }

                gridAllgemein.SelectedObjects = gagrids.ToArray();
                gridAllgemein.OwnsSelectedObjects = true;
                gridAllgemein.Name = WindowlessComponents_Resources.EbeneInsgesamt;
                gridAllgemein.Size = new System.Drawing.Size(200, 400);
                outGrids.Add(gridAllgemein);


                BriveVik.Common.Help.LTHelpProvider hp = new BriveVik.Common.Help.LTHelpProvider();
                hp.SetHelpNavigator(gridAllgemein, System.Windows.Forms.HelpNavigator.Topic);
                hp.SetHelpKeyword(gridAllgemein, "PageAllgemein");

                // Serviceprovider durchreichen
                BriveVik.Common.ComponentModel.ServiceProviderCollection sp = new BriveVik.Common.ComponentModel.ServiceProviderCollection(compoundLayer as IServiceProvider, args.ServiceProvider);
                // The chain holds the compound layer, when it is an IServiceProvider, followed by
                // args.ServiceProvider, and is handed to
                // EMGeographicLayerEditor.VerifyServiceProvider.
                EMGeographicLayerEditor.VerifyServiceProvider(sp);


                // MatchType is tested against CompoundLayer, so a single selected GeographicLayer
                // does not enter this branch.
                if (IsSingleSelection(args))   // es ist genau ein Element ausgewählt und es ist von unserem Typ
                {
                    var cl = GetSingleSelectedObject(args);
                    foreach (var o in cl.Childs)
                    {
                        // Only GeographicLayer children contribute pages; other child kinds are
                        // skipped.
                        if (o is GeographicLayer)
                        {
                            var x = WinformsPropertyPageEditorHelper.CreatePropertyPages(o as GeographicLayer, args.ServiceProvider);
                            if (x != null)
                            {
                                foreach (var grid in x.PropertyPages)
                                {
                                    // Each child builds its own EbeneInsgesamt grid. It is dropped
                                    // so only one remains, and it is disposed only when the
                                    // child's result says the caller should dispose pages.
                                    if (grid.Name != WindowlessComponents_Resources.EbeneInsgesamt)
                                        outGrids.Add(grid);
                                    else if (x.CallerShouldDisposePropertyPages)
                                        grid.Dispose();
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                gridAllgemein.Dispose();
                throw;
            }

            var host = FindWindowlessHost(args);

            if (compoundLayer != null)
            {
                // neu 3.2.1 Maßstabsrange um die aktuellen Maßstabsgrenzen erweitern
                var geographicArea = compoundLayer.GeographicArea;
                if (geographicArea != null)
                {
                    // Assigns a static value shared by every use of
                    // MaßstabsbereichTypeEditorWinforms, so the compound layer most recently
                    // handled here decides the scale ranges it offers.
                    MaßstabsbereichTypeEditorWinforms.MapScale = geographicArea.GetMapScaleRanges();
                }
            }

            return new CreatePropertyPagesResult(outGrids.ToArray(), true);
        }
    }
}
