using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Layout;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    /// <summary>
    /// PropertyGridEditor für eine Ausgabe. Das Innere links in den LayerTree
    /// </summary>
    class EMShapeOutputElementEditor : EMMapObjectWrapperEditor
    {
        /// <summary>
        /// Zurzeit lässt sich die erste Seite nicht erkennen
        /// </summary>
        static bool _enableeSpecificPage = false;

        /// <summary>
        /// Non-shape wrappers fall back to the base page; the assert expects that to happen only
        /// for null.
        /// </summary>
        protected override object CreatePageAllgemein(MapObjectWrapper mow)
        {
            EMShapeOutputElement shapeMop = mow as EMShapeOutputElement;

            if (shapeMop == null)
            {
                TraceHelper.Assert(mow == null);
                return base.CreatePageAllgemein(mow);
            }

            //Im Gegensatz zur erste Seite.
            EMShapeOutputElementEinstellungen surrogateAllgemein = new EMShapeOutputElementEinstellungen(shapeMop);
            return surrogateAllgemein;
        }

        protected override object CreateSpecificPage(MapObjectWrapper mow)
        {
            // The static flag is false, so the specific page is currently never created.
            if (!_enableeSpecificPage)
                return null;

            ILayerElement sParent = mow.Element;

            //Einem nicht registrierten Element sollte man nicht die Eigenschaften darstellen können:
            //Siehe auch ShapeDragout
            if (!LtPropertySpecTypeDescriptionProvider.IsRegistered(sParent.GetType()))
                return null;

            if (System.ComponentModel.TypeDescriptor.GetProperties(sParent).Count <= 0)
                return null;

            return sParent;
        }
    }
}
