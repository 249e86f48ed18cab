/*
 * Creates Lupe elements linked to a master container chosen from the document's GeographicArea
 * items. Create runs the selection first and stores the choice in m_preselectedMaster, then lets
 * the base factory build the element. Finish, called afterwards, assigns that master and copies
 * its border, fill and shadow. The selection dialog is disposed on every path out of Create.
 */
using System;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
    [Browsable(true)]
    public class LupeFactory : EMElementFactory<EMLupe, LupeControlUI>
    {
        /// <summary>
        /// Set by Create and read by Finish, so Finish relies on a successful Create having run
        /// first.
        /// </summary>
        private WindowlessZoomableContainer m_preselectedMaster;

        public override void Finish(object[] createdObjects)
        {
            base.Finish(createdObjects);
            LupeControlUI dateArrowDesigner = (LupeControlUI)m_ControlUI;
            Lupe lupe = (Lupe)dateArrowDesigner.WindowlessComponent;
            lupe.Master = m_preselectedMaster;
            ApplyMasterBorderAndFill(lupe);
        }

        public static void ApplyMasterBorderAndFill(Lupe lupe)
        {
            if (lupe?.Master == null)
            {
                return;
            }

            // A null border, fill or shadow on the master sets the same lupe property to null
            // through the ?. operator.
            lupe.Border = lupe.Master.Border?.CloneTyped();
            lupe.Fill = lupe.Master.Fill?.CloneTyped();
            lupe.Shadow = lupe.Master.Shadow?.CloneTyped();
        }

        public override object Create(WindowlessComponentFactory factory)
        {
            App.Dialogs.SelectTreeItem ds = CreateElementSelectorDialog(typeof(GeographicArea)
                , Factories_WindowlessComponents_Resources.Bezugskarte
                , Factories_WindowlessComponents_Resources.BezugskarteDescription
                , Factories_WindowlessComponents_Resources.InsertBeikarte
                );
            int availableItems = ds.ItemsAvailable();
            if (availableItems == 0)
            {
                MessageBox.Show(Document.Form, Factories_WindowlessComponents_Resources.ErrorInsertBeikarte, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ds.Dispose();
                return null;
            }

            // The dialog is skipped only when there is exactly one candidate and it is already
            // selected; with two candidates it is always shown.
            bool autoSelect = availableItems == 1 && ds.SelectedObject != null;

            if (autoSelect || ds.ShowDialog(Document.Form) == DialogResult.OK)
            {
                // A selection that isn't a WindowlessZoomableContainer ends in null, just like a
                // cancel.
                if (ds.SelectedObject is WindowlessZoomableContainer)
                {
                    m_preselectedMaster = (WindowlessZoomableContainer)ds.SelectedObject;
                    ds.Dispose();
                    return base.Create(factory);
                }
            }
            ds.Dispose();
            return null;
        }

        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return Lupe.GetStaticIcon(args);
        }
    }
}
