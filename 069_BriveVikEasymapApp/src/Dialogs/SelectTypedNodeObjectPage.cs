/*
 * A wizard page that hosts one docked selection control and forwards nearly every property and
 * method to it. The constructors hand the allowed types and either a navigator or a component
 * sequence to the control's Init. When the control reports a changed selection, the page
 * revalidates itself and then raises its own SelectedObjectsChanged event. Validation enables Next
 * only while at least one object is selected, and also sets Finish when the wizard has no next
 * page. A double-click on the control moves the wizard on, either finishing or going to the next
 * page, but only if Next is allowed.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Dialogs
{
    public class SelectTypedNodeObjectPage : WizardPage
    {
        /// <summary>
        /// The single child control, created in InitializeComponent. Every public member of the
        /// page reads or writes through it, so it must exist before any of them is used.
        /// </summary>
        private SelectTypedNodeObjectControlEx selectTypedNodeObjectControlEx1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Decides whether page activation calls Fill on the control; while it is false, each
        /// activation fills the list again.
        /// </summary>
        private bool m_bFilledList = false;

        public SelectTypedNodeObjectPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Convenience overload for a single type: it wraps t in a one-element array and chains to
        /// the array constructor.
        /// </summary>
        public SelectTypedNodeObjectPage(Type t,IObjectNavigator nav):
            this(new Type[1] { t }, nav)
        {
        }


        public SelectTypedNodeObjectPage(Type[] t,IObjectNavigator nav)
        {
            // This must run before Init, because it is what creates
            // selectTypedNodeObjectControlEx1.
            InitializeComponent();
            selectTypedNodeObjectControlEx1.Init(t, nav);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public IComparer<ILTComponent> ObjectSort
        {
            get { return selectTypedNodeObjectControlEx1.ObjectSort; }
            set { selectTypedNodeObjectControlEx1.ObjectSort = value; }
        }

        public UITypeDescriptor TypeDescriptor
        {
            get { return selectTypedNodeObjectControlEx1.TypeDescriptor; }
            set { selectTypedNodeObjectControlEx1.TypeDescriptor = value; }
        }

        public bool ReturnCompoundLayerForHiddenContent
        {
            get { return selectTypedNodeObjectControlEx1.ReturnCompoundLayerForHiddenContent; }
            set { selectTypedNodeObjectControlEx1.ReturnCompoundLayerForHiddenContent = value; }
        }

        /// <summary>
        /// Same as the array constructor, but the candidates come from a ready-made component
        /// sequence instead of a navigator, and only one type is allowed.
        /// </summary>
        public SelectTypedNodeObjectPage(Type t, System.Collections.Generic.IEnumerable<ILTComponent> nav)
        {
            InitializeComponent();
            selectTypedNodeObjectControlEx1.Init(new Type[1] { t }, nav);
        }

        public SelectTypedILTComponentControl SelectedTypedILTComponentControl
        {
            get { return selectTypedNodeObjectControlEx1.SelectedTypedILTComponentControl; }
        }

        #region Komponenten-Designer generierter Code

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        public ILTComponent SelectedObject
        {
            get { return selectTypedNodeObjectControlEx1.SelectedObject; }
            set { selectTypedNodeObjectControlEx1.SelectedObject = value; }
        }

        private void EnsureSelectionVisible()
        {
            selectTypedNodeObjectControlEx1.EnsureSelectionVisible();
        }

        public ILTComponent[] SelectedObjects
        {
            get { return selectTypedNodeObjectControlEx1.SelectedObjects; }
            set { selectTypedNodeObjectControlEx1.SelectedObjects = value; }

        }

        /// <summary>
        /// Raised after the page has revalidated, with the page itself as sender and empty event
        /// args.
        /// </summary>
        public event EventHandler SelectedObjectsChanged;

        public bool UseGroups
        {
            get { return selectTypedNodeObjectControlEx1.UseGroups; }
            set { selectTypedNodeObjectControlEx1.UseGroups = value; }
        }

        public bool MultiSelect
        {
            get { return selectTypedNodeObjectControlEx1.MultiSelect; }
            set { selectTypedNodeObjectControlEx1.MultiSelect = value; }
        }

        public bool UsePath
        {
            get { return selectTypedNodeObjectControlEx1.UsePath; }
            set { selectTypedNodeObjectControlEx1.UsePath = value; }
        }

        public EventHandler<CancelEventArgs> SelectObjectHandler
        {
            get { return selectTypedNodeObjectControlEx1.SelectObjectHandler; }
            set { selectTypedNodeObjectControlEx1.SelectObjectHandler = value; }
        }

        public int ItemsAvailable()
        {
            return selectTypedNodeObjectControlEx1.ItemsAvailable();
        }

        public void Fill()
        {
            selectTypedNodeObjectControlEx1.Fill();
        }

        /// <summary>
        /// The control keeps the resource key "selectTypedNodeObjectControlEx1" but is renamed
        /// "listView". Both CanFinish and CanNext start false, so the page cannot advance until a
        /// validation pass has run.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTypedNodeObjectPage));
            var typeDescriptor1 = new WindowlessComponentTypeDescriptor();
            this.selectTypedNodeObjectControlEx1 = new SelectTypedNodeObjectControlEx();
            this.SuspendLayout();
            // 
            // listView
            // 
            resources.ApplyResources(this.selectTypedNodeObjectControlEx1, "selectTypedNodeObjectControlEx1");
            this.selectTypedNodeObjectControlEx1.Name = "listView";
            this.selectTypedNodeObjectControlEx1.SelectedObjectsChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            this.selectTypedNodeObjectControlEx1.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.selectTypedNodeObjectControlEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // SelectTypedNodeObjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.CanFinish = false;
            this.CanNext = false;
            this.Controls.Add(this.selectTypedNodeObjectControlEx1);
            this.Name = "SelectTypedNodeObjectPage";
            this.PageActivating += new System.EventHandler(this.SelectTypedNodeObjectPage_PageActivating);
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.SelectTypedNodeObjectPage_ValidatingPage);
            this.ResumeLayout(false);

        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Validation runs before the event is raised, so subscribers see CanNext and CanFinish
            // already updated for the new selection.
            ValidatePage(true);
            if (SelectedObjectsChanged != null)
            {
                SelectedObjectsChanged(this, EventArgs.Empty);
            }
        }

        private void SelectTypedNodeObjectPage_ValidatingPage(object sender, CancelEventArgs e)
        {
            // A null selection array counts as zero. For example, two selected objects give nCount
            // 2, which enables Next.
            var nCount = selectTypedNodeObjectControlEx1.SelectedObjects?.Length ?? 0;
            CanNext = nCount > 0;
            // CanFinish is only touched on the wizard's last page. Without a parent wizard, or
            // with a following page, it keeps its previous value.
            if (ParentWizard != null && ParentWizard.NextPage == null)
                CanFinish = nCount > 0;
        }

        private void SelectTypedNodeObjectPage_PageActivating(object sender, EventArgs e)
        {
            // Fill runs only while the filled flag is unset. The page is validated quietly
            // afterwards so the buttons match the current selection.
            if(!m_bFilledList)
                selectTypedNodeObjectControlEx1.Fill();
            ValidatePage(false);
        }


        private void SelectTypedNodeObjectPage_Load(object sender, EventArgs e)
        {
            selectTypedNodeObjectControlEx1.EnsureSelectionVisible();
        }

        private void listView_DoubleClick(object sender,EventArgs e)
        {
            // Validating first makes CanNext reflect the current selection. With nothing selected
            // CanNext is false, and the double-click does nothing.
            ValidatePage(false);
            if (ParentWizard == null)
                return;
            if (CanNext)
            {
                // With no next page the wizard finishes instead of advancing.
                if (ParentWizard.NextPage == null)
                    ParentWizard.GoFinish();
                else
                    ParentWizard.GoNext();
            }
        }

        public void AddHint(string hint)
        {
            selectTypedNodeObjectControlEx1.AddHint(hint);
        }

        public WindowlessContainer CurrentContainer
        {
            get
            {
                return selectTypedNodeObjectControlEx1.CurrentContainer;
            }
            set
            {
                selectTypedNodeObjectControlEx1.CurrentContainer = value;
            }
        }
        /// <summary>
        /// Kept out of designer serialization; the value lives only in the hosted control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FilterAktuellesBlatt
        {
            get
            {
                return selectTypedNodeObjectControlEx1.FilterAktuellesBlatt;
            }
            set
            {
                selectTypedNodeObjectControlEx1.FilterAktuellesBlatt = value;
            }
        }
    }
}
