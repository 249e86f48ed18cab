/*
 * Wraps the component list in a user control that adds a filter limiting choices to descendants of
 * a current container, plus hint labels. Every candidate passes
 * DefaultSelectTypedNodeObjectHandler. It runs a caller-supplied handler first, then, when
 * CurrentContainer is set and the checkbox is checked, rejects components outside that container.
 * Changing the descriptor, handler or checkbox only queues a refill through the Deferrer; Fill
 * runs one at once and drops the queued one. The SelectedTypedILTComponentControl getter fills the
 * list the first time it is read.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BriveVik;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Maps.Analysis;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;
using BriveVik.WindowlessComponents;

#pragma warning disable 1591

namespace BriveVik.Easymap.App.Dialogs
{
    /// <summary>
    /// Auswahl-Control für ILTComponents bestimmter Typen, optional gefiltert auf das aktuelle Blatt.
    /// </summary>
    public class SelectTypedNodeObjectControlEx : UserControl
    {
        #region Member

        private SelectTypedILTComponentControl listView;
        private CheckBox checkBoxFilterAktuellesBlatt;
        private Panel panelUnten;
        private IContainer components;
        /// <summary>
        /// Caller's filter, run inside the default handler before the container check; the list's
        /// own handler stays the default one.
        /// </summary>
        private EventHandler<CancelEventArgs> _customSelectObjectHandler = null;
        /// <summary>
        /// Set after the first fill, immediate or deferred; SelectedTypedILTComponentControl reads
        /// it to fill lazily.
        /// </summary>
        private bool m_bFilledList = false;
        /// <summary>
        /// Container the checkbox filter tests against; whether it is set also decides if the
        /// checkbox panel is shown.
        /// </summary>
        private WindowlessContainer _aktuellesBlatt = null;
        #endregion

        #region Init

        public SelectTypedNodeObjectControlEx()
        {
            InitializeComponent();
            // Installs the filter before Types is set, so the fill this assignment triggers only
            // empties the list.
            listView.SelectObjectHandler = DefaultSelectTypedNodeObjectHandler;
        }

        /// <summary>
        /// Stores types and navigator without filling; the list stays empty until a fill runs,
        /// directly, deferred or through SelectedTypedILTComponentControl.
        /// </summary>
        public void Init(Type[] t, IObjectNavigator nav)
        {
            listView.Types = t;
            listView.ObjectNavigator = nav;
        }

        /// <summary>
        /// Adapts a plain sequence to IObjectNavigator; the sequence is enumerated again on each
        /// search.
        /// </summary>
        public void Init(Type[] t, IEnumerable<ILTComponent> nav)
        {
            listView.Types = t;
            listView.ObjectNavigator = new _EnumWrapper(nav);
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UITypeDescriptor TypeDescriptor
        {
            get
            {
                return listView.TypeDescriptor;
            }
            set
            {
                // A new descriptor changes captions, icons and groups, so a refill is queued.
                listView.TypeDescriptor = value;
                InvalidateList();
            }
        }

        [DefaultValue(true)]
        public bool ReturnCompoundLayerForHiddenContent
        {
            get
            {
                return listView.ReturnCompoundLayerForHiddenContent;
            }
            set
            {
                // The list refills immediately on this assignment, not through the Deferrer.
                listView.ReturnCompoundLayerForHiddenContent = value;
            }
        }

        #endregion

        #region Content

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IComparer<ILTComponent> ObjectSort
        {
            get { return listView.ObjectSort; }
            set { listView.ObjectSort = value; }
        }

        public SelectTypedILTComponentControl SelectedTypedILTComponentControl
        {
            get
            {
                // Fills on first access so callers receive a populated list.
                if (!m_bFilledList)
                {
                    Fill();
                }
                return listView;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Drops any queued fill so it cannot run against a disposed list.
            Deferrer.RemoveDeferredAction(InternalImediateFillImediate);
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Selection

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent SelectedObject
        {
            get
            {
                return listView.SelectedObject;
            }
            set
            {
                listView.SelectedObject = value;
                TraceHelper.Assert(listView.SelectedObject == value, "Der ListView hat die Selektion nicht übernommen", false);
                // Scrolls the newly selected item into view.
                EnsureSelectionVisible();
            }
        }

        public void EnsureSelectionVisible()
        {
            // Only the first selected index is scrolled to; nothing happens when nothing is
            // selected.
            if (listView.SelectedIndices.Count > 0)
            {
                listView.EnsureVisible(listView.SelectedIndices[0]);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent[] SelectedObjects
        {
            get
            {
                return listView.SelectedObjects;
            }
            set
            {
                listView.SelectedObjects = value;
                // Null skips the comparison; otherwise order matters, since SequenceEqual compares
                // element by element.
                TraceHelper.Assert(value == null || value.SequenceEqual(listView.SelectedObjects), "Der ListView hat die Selektion nicht übernommen", false);
            }
        }

        public event EventHandler SelectedObjectsChanged;

        #endregion

        #region ListView Settings - CT

        [DefaultValue(true)]
        public bool UseGroups
        {
            get { return listView.UseGroups; }
            set { listView.UseGroups = value; }
        }

        [DefaultValue(false)]
        public bool MultiSelect
        {
            get { return listView.MultiSelect; }
            set { listView.MultiSelect = value; }
        }

        [DefaultValue(true)]
        public bool UsePath
        {
            get
            {
                return listView.UsePath;
            }
            set
            {
                listView.UsePath = value;
            }
        }
        #endregion

        #region Filterung auf current data block and CustomSelectObjectHandler
        /// <summary>
        /// Decides whether a candidate lies inside the container: an Analysis is judged by its
        /// AnalyseLayer, anything that isn't a WindowlessComponent passes, and a null container
        /// asserts and lets everything pass.
        /// </summary>
        public static bool IsChildOfEx(object obj, WindowlessContainer cont)
        {
            if (cont == null)
            {
                TraceHelper.Assert(false, false);
                return true;
            }

            WindowlessComponent tmp = obj as WindowlessComponent;
            if (obj is Analysis)
            {
                tmp = ((Analysis)obj).AnalyseLayer;
            }

            if (tmp == null)
            {
                return true;
            }
            else
            {
                bool b = tmp.IsChildOf(cont);
                return b;
            }
        }

        /// <summary>
        /// Sorgt dafür, dass man nur Objekte in gerade angezeigter Karte
        /// einfügen kann
        /// </summary>
        private void DefaultSelectTypedNodeObjectHandler(object obj, CancelEventArgs args)
        {
            // The caller's filter gets the first say; once it cancels, the container check is
            // skipped.
            if (_customSelectObjectHandler != null)
            {
                _customSelectObjectHandler(obj, args);
            }
            if (args.Cancel)
            {
                return;
            }
            // The container check applies only while a container is set and the checkbox is
            // checked.
            if (CurrentContainer != null && FilterAktuellesBlatt && !IsChildOfEx(obj, CurrentContainer))
            {
                args.Cancel = true;
                return;
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EventHandler<CancelEventArgs> SelectObjectHandler
        {
            get
            {
                return _customSelectObjectHandler;
            }
            set
            {
                // Comparing with the current handler avoids queueing a refill when nothing
                // changes.
                if (SelectObjectHandler == value)
                {
                    return;
                }
                _customSelectObjectHandler = value;
                InvalidateList();
            }
        }
        #endregion

        #region Hints

        /// <summary>
        /// Counts candidates by filling a temporary, never-shown list with the same types and
        /// navigator. It gets only the caller's handler, so the container filter isn't applied to
        /// the count, and CompoundLayer collapsing keeps its default of true.
        /// </summary>
        public int ItemsAvailable()
        {
            using (SelectTypedILTComponentControl l = new SelectTypedILTComponentControl())
            {
                l.Types = listView.Types;
                l.ObjectNavigator = listView.ObjectNavigator;
                l.SelectObjectHandler = this.SelectObjectHandler;
                l.Fill();
                return l.Items.Count;
            }
        }
        #endregion

        #region Fill

        private void InvalidateList()
        {
            // Calls during or after disposal queue nothing.
            if (IsDisposed || Disposing)
            {
                return;
            }
            Deferrer.EnqueueDeferredAction(InternalImediateFillImediate, Deferrer.Priority.Highest);
        }

        private void InternalImediateFillImediate()
        {
            listView.Fill();
            m_bFilledList = true;
        }

        public void Fill()
        {
            // Removing the queued action first keeps a pending deferred fill from repeating the
            // work done here.
            Deferrer.RemoveDeferredAction(InternalImediateFillImediate);
            InternalImediateFillImediate();
        }
        #endregion

        #region Erstelltester Code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectTypedNodeObjectPage));
            this.listView = new Dialogs.SelectTypedILTComponentControl();
            this.checkBoxFilterAktuellesBlatt = new System.Windows.Forms.CheckBox();
            this.panelUnten = new System.Windows.Forms.Panel();
            this.panelUnten.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.Name = "listView";
            this.listView.TileSize = new System.Drawing.Size(419, 37);
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // checkBoxFilterAktuellesBlatt
            // 
            resources.ApplyResources(this.checkBoxFilterAktuellesBlatt, "checkBoxFilterAktuellesBlatt");
            this.checkBoxFilterAktuellesBlatt.Name = "checkBoxFilterAktuellesBlatt";
            this.checkBoxFilterAktuellesBlatt.UseVisualStyleBackColor = true;
            this.checkBoxFilterAktuellesBlatt.CheckedChanged += new System.EventHandler(this.checkBoxFilterAktuellesBlatt_CheckedChanged);
            // 
            // panelUnten
            // 
            this.panelUnten.Controls.Add(this.checkBoxFilterAktuellesBlatt);
            resources.ApplyResources(this.panelUnten, "panelUnten");
            this.panelUnten.Name = "panelUnten";
            this.panelUnten.Visible = false;
            // 
            // SelectTypedNodeObjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.listView);
            this.Controls.Add(this.panelUnten);
            this.Name = "SelectTypedNodeObjectPage";
            this.panelUnten.ResumeLayout(false);
            this.panelUnten.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Relays the list's selection changes as SelectedObjectsChanged, sent from this control.
        /// </summary>
        private void listBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.SelectedObjectsChanged != null)
            {
                SelectedObjectsChanged(this, System.EventArgs.Empty);
            }
        }

        private void SelectTypedNodeObjectPage_Load(object sender, System.EventArgs e)
        {
            EnsureSelectionVisible();
        }

        #endregion

        /// <summary>
        /// Re-raises a double-click in the list as this control's own DoubleClick.
        /// </summary>
        private void listView_DoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(System.EventArgs.Empty);
        }

        public void AddHint(string hint)
        {
            // Null or empty text adds nothing; each other call adds another 40-pixel label docked
            // at the bottom.
            if (string.IsNullOrEmpty(hint))
            {
                return;
            }

            RtfLabel rtfLabel1 = new RtfLabel();
            rtfLabel1.Text = hint;
            rtfLabel1.Size = new System.Drawing.Size(Width, 40);
            rtfLabel1.Dock = DockStyle.Bottom;
            rtfLabel1.Padding = new Padding(4);
            this.Controls.Add(rtfLabel1);
            // Sending the label to the back makes it dock before the other controls, so it takes
            // the lowest edge.
            rtfLabel1.SendToBack();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WindowlessContainer CurrentContainer
        {
            get { return _aktuellesBlatt; }
            set
            {
                // Only the checkbox panel is toggled here; the list isn't refilled, so a changed
                // container takes effect at the next fill.
                _aktuellesBlatt = value;
                panelUnten.Visible = (_aktuellesBlatt != null);
            }
        }


        #region Filter

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FilterAktuellesBlatt
        {
            get
            {
                return checkBoxFilterAktuellesBlatt.Checked;
            }
            set
            {
                if (FilterAktuellesBlatt == value)
                {
                    return;
                }
                // Changing the checkbox raises CheckedChanged, which queues a refill.
                checkBoxFilterAktuellesBlatt.Checked = value;
            }
        }

        #endregion

        private void checkBoxFilterAktuellesBlatt_CheckedChanged(object sender, EventArgs e)
        {
            // Every toggle, by the user or through FilterAktuellesBlatt, queues a refill.
            InvalidateList();
        }

        /// <summary>
        /// Minimal navigator over a sequence; null elements are skipped in both searches.
        /// </summary>
        private class _EnumWrapper : IObjectNavigator
        {
            private IEnumerable<ILTComponent> m_nav;
            public _EnumWrapper(IEnumerable<ILTComponent> nav)
            {
                m_nav = nav;
            }

            #region IObjectNavigator Members

            public ILTComponent FindNamedObject(string name)
            {
                // First component whose Name equals the given string, or null.
                return m_nav.Where(ltc => ltc != null && ltc.Name == name).FirstOrDefault();
            }

            public List<ILTComponent> FindTypedObject(Type t, bool bListDeleted)
            {
                // The deleted-objects flag has no effect here; TypeHelpers.MatchType decides on
                // each element's runtime type.
                return m_nav.Where(ltc => ltc != null && TypeHelpers.MatchType(ltc.GetType(), t)).ToList();
            }

            #endregion
        }
    }
}
