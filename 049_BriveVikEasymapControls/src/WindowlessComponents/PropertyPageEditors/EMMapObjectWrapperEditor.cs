/*
 * Chooses the property-page objects for a MapObjectWrapper from the layer element it wraps. An
 * EMMapObjectWrapper can switch each page off through its EditorPageMode flags, which HasFlag
 * checks; other wrappers get both pages. The general page is a surrogate chosen by whether the
 * element is IPlaceable, and the specific page is the element itself.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Layout;
using BriveVik.Common.PropertyGrid.Diagnostics;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    /// <summary>
    /// PropertyGridEditor für eine Ausgabe. Das Innere links in den LayerTree
    /// </summary>
    class EMMapObjectWrapperEditor : BaseWinformsPropertyPageEditor<MapObjectWrapper>
    {
        public EMMapObjectWrapperEditor()
        {
        }

        /// <summary>
        /// Inputs that are not an EMMapObjectWrapper, null included, allow every page. Otherwise
        /// all requested bits must be set; for example, a mode of Allgemein alone fails a request
        /// for Spezifisch.
        /// </summary>
        static bool HasFlag(MapObjectWrapper mow, EditorPageModes editorPageModes)
        {
            EMMapObjectWrapper mop = mow as EMMapObjectWrapper;
            if (mop == null)
                return true;

            return (mop.EditorPageMode & editorPageModes) == editorPageModes;
        }

        protected override object CreatePageAllgemein(MapObjectWrapper mow)
        {
            if (mow.Element == null)
                return null;

            if (!HasFlag(mow, EditorPageModes.Allgemein))
                return null;

            MapObjectWrapperSurrogateAllgemein sa = null;
            // Placeable elements get the surrogate with placement, and all others get the
            // NonPlaceable variant.
            if (mow.Element is IPlaceable)
            {
                sa = new MapObjectWrapperSurrogateAllgemein(mow);
            }
            else
            {
                sa = new MapObjectWrapperSurrogateNonPlaceable(mow);
            }

            return sa;
        }


        /// <summary>
        /// True when the element type is registered with LtPropertySpecTypeDescriptionProvider or
        /// when every property descriptor passes CanUseForUI. A type with no properties passes,
        /// since All over an empty set is true.
        /// </summary>
        static bool IsPropertyValidDescriptorRegistered(ILayerElement element)
        {
            Type type = element.GetType();

            bool result = LtPropertySpecTypeDescriptionProvider.IsRegistered(type);

            if (result)
                return true;

            bool fullyValid = System.Linq.Enumerable.Cast<System.ComponentModel.PropertyDescriptor>(System.ComponentModel.TypeDescriptor.GetProperties(type)).All(_pd => PropertyCheckFunctions.CanUseForUI(_pd));
            if (fullyValid)
                return true;


            return false;
        }
        protected override object CreateSpecificPage(MapObjectWrapper mow)
        {
            if (!HasFlag(mow, EditorPageModes.Spezifisch))
                return null;

            //Ist nur dann entsprechend richtig, wenn direkt die Objekteigenschaften angezeigt werden sollen. 
            if (mow?.Element == null)
                return null;
            // The assertion only reports an unsuitable type; the element is returned either way.
            TraceHelper.Assert(IsPropertyValidDescriptorRegistered(mow.Element), "Direktes Anzeigen der Objekteigenschaften für ein Objekt, dessen Typ nicht in LtPropertySpecTypeDescriptionProvider registriert ist!");

            //Falls der MapObjectWrapper das spezifische zurückgibt:
            //ShapeElements sind normalerweise Eigenschaftsbasiert (also kommt nie das Element, sondern immer der MapObjectWrapper, aber der hat keine PropertyPages zurückzugeben.)
            return mow?.Element;
        }
    }
}
