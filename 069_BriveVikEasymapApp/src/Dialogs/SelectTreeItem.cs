using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Dialogs
{
    /// <summary>
    /// Dialog in which the user picks one object (of the given types) from the objects of a
    /// document or from a given list, shown as a tree.
    /// </summary>
    public class SelectTreeItem : WizardDialog
    {
        private readonly SelectTypedNodeObjectPage m_page;

        public SelectTreeItem(Type type, IEnumerable<ILTComponent> items)
            : this(new SelectTypedNodeObjectPage(type, items))
        {
        }

        public SelectTreeItem(Type type, IObjectNavigator navigator)
            : this(new SelectTypedNodeObjectPage(type, navigator))
        {
        }

        public SelectTreeItem(Type[] types, IObjectNavigator navigator)
            : this(new SelectTypedNodeObjectPage(types, navigator))
        {
        }

        public SelectTreeItem(Type[] types, EMDocument document)
            : this(new SelectTypedNodeObjectPage(types, (IObjectNavigator)document))
        {
        }

        private SelectTreeItem(SelectTypedNodeObjectPage page)
        {
            m_page = page;
            Pages.Add(m_page);
            WizardMode = WizardModes.WizardModeLite;
        }

        /// <summary>
        /// The page with the tree.
        /// </summary>
        public SelectTypedNodeObjectPage Page => m_page;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent SelectedObject
        {
            get { return m_page.SelectedObject; }
            set { m_page.SelectedObject = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor TypeDescriptor
        {
            get { return m_page.TypeDescriptor; }
            set { m_page.TypeDescriptor = value; }
        }

        /// <summary>
        /// Asked before an object is taken; setting Cancel refuses it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EventHandler<CancelEventArgs> SelectObjectHandler
        {
            get { return m_page.SelectObjectHandler; }
            set { m_page.SelectObjectHandler = value; }
        }

        /// <summary>
        /// The sheet whose objects are offered when the filter on the current sheet is on.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WindowlessContainer CurrentContainer
        {
            get { return m_page.CurrentContainer; }
            set { m_page.CurrentContainer = value; }
        }

        /// <summary>
        /// Whether the tree starts filtered on the current sheet.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool InitialFilterAktuellesBlatt
        {
            get { return m_page.FilterAktuellesBlatt; }
            set { m_page.FilterAktuellesBlatt = value; }
        }

        /// <summary>
        /// Number of objects the user can choose from.
        /// </summary>
        public int ItemsAvailable()
        {
            return m_page.ItemsAvailable();
        }

        /// <summary>
        /// Shows a hint text above the tree.
        /// </summary>
        public void AddHint(string hint)
        {
            m_page.AddHint(hint);
        }
    }
}
