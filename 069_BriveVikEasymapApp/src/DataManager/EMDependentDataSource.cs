/*
 * Wraps another data source as a decorator whose inner source can be replaced after construction,
 * and ties it into the DataManager for batch updates. During a batch, every data binding the
 * DataManager reports for this source is unbound. When the outermost batch ends, the source is
 * reset and the bindings are restored. When the inner list resets, columns for new properties of a
 * typed inner list are added. External resources are taken from the inner source.
 */
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Data.Common.Indexing;
using BriveVik.Common;
using System.Threading;


namespace BriveVik.Easymap.App.DataManager {
    /// <summary>
    /// In <see cref="EMDependentDataSource"/> wird eine DataSource als Decorator verpackt.
    ///
    /// Obwohl im Konstruktor die InnerDataSource mitübergeben werden kann, wird auch immer eine Neuinitialisierung unterstützt,
    /// da zum Anlegnezeitpunkt das Abhängigkeitssystem noch nicht eingebunden ist.
    /// </summary>
    public class EMDependentDataSource : DataSource, IDataManagerProperty, IDataManagerPropertyEx, IBatchUpdate, ICanSetInnerDataSource, IIconProvider, IExternalResourceDependent {

        /// <summary>
        /// Nesting depth of BeginBatchUpdate calls, changed through Interlocked; zero means no
        /// batch is in progress.
        /// </summary>
        private Int32 m_BatchUpdate = 0;

        #region Konstruktoren

        /// <summary>
        /// Leaves DataManager null. It must be assigned before a batch update, since the bindings
        /// are looked up through it.
        /// </summary>
        public EMDependentDataSource() { }

        public EMDependentDataSource(object innerSource, bool autoGenerateColumns)
            : base(innerSource, autoGenerateColumns) 
        {
        }

        public EMDependentDataSource(DataManager dataManager, object innerSource, bool autoGenerateColumns)
            : base(innerSource, autoGenerateColumns) {

            this.DataManager = dataManager;
        }

        #endregion Konstruktoren

        #region Override

        #region IIdentity
        public override bool IsRootIdentity { get { return true; } }
        #endregion


        protected virtual void InternalSetInnerDataSource(object innerDataSource, bool removeExistingColumns) {

            // Clearing happens only when an inner source was already set. On the first assignment,
            // columns and index are left as they are.
            if (m_InnerDataSource != null) {
                // The guard applies only when removal is requested and columns exist. With
                // removeExistingColumns false, the index is still cleared but the columns are
                // kept.
                if (removeExistingColumns && this.Columns.Count > 0 && m_Initializing > 0)
                    throw new InvalidOperationException("SetInnerDataSource: Initializing darf nicht gesetzt sein, da sonst abhängige DataSource nicht den gültigen Zusatand übernehmen.");

                if (removeExistingColumns) {
                    Columns.Clear();
                }
                Index.Clear();
            }

            base.SetDataSource(innerDataSource);

        }







        public void SetInnerDataSource(object innerDataSource, bool removeExistingColumns) {
            InternalSetInnerDataSource(innerDataSource, removeExistingColumns);
        }


        protected override void OnInnerListReset(object sender, ListChangedEventArgs e) {

            base.OnInnerListReset(sender, e);

            var tl = InnerDataSource as ITypedList;
            if (tl == null)
                return;

            if (SyncInnerProperties == false) { return; }

            // Only properties without a column of the same name get a generated column. Existing
            // columns are kept and none are removed: inner properties A, B over columns A, C leave
            // A, C, B.
            foreach (PropertyDescriptor pd in tl.GetItemProperties(null)) {
                //schätze hier den Datentyp anhand des PropertyDescriptors und konstruiere daraus passende Spalten
                if (Columns.Contains(pd.Name) == false) {

                    var column = GetColumnGenerator().GenerateColumn(pd);
                    Columns.Add(column);
                }
            }
        }
        #endregion Override


        #region    Properties
        public DataManager DataManager { get; set; }
        #endregion Properties

        #region IBatchUpdate

        private IEnumerable<IDataBinding> DataBindingsForBatchUpdate {
            get {
                return DataManager.GetDatabindings(this);
            }
        }

        void IBatchUpdate.BeginBatchUpdate() {

            // Only the outermost Begin unbinds. For Begin, Begin, End, End, the bindings are
            // unbound once at the first call and rebound once at the last.
            if (Interlocked.Increment(ref m_BatchUpdate) == 1) {

                // Bindings are released in the reverse of the order in which EndBatchUpdate binds
                // them again.
                foreach (var binding in DataBindingsForBatchUpdate.Reverse()) {
                    binding.UnBind();
                }
            }
        }

        bool IBatchUpdate.BatchUpdateInProgress {
            get {
                return m_BatchUpdate > 0;
            }
        }

        void IBatchUpdate.EndBatchUpdate() {

            var index = Interlocked.Decrement(ref m_BatchUpdate);
            if (index == 0) {

                // Reset runs once before the bindings are reattached and once after they are all
                // bound again.
                Reset();

                foreach (var binding in DataBindingsForBatchUpdate) {
                    binding.Bind();
                }
                Reset();
            }


            // An unmatched End throws, but the counter has already been decremented and stays
            // negative.
            if (index < 0)
                throw new InvalidOperationException();
        }
        #endregion IBatchUpdate



        #region BindingList

        public override bool AllowNew {
            get { return base.AllowNew; }
        }

        public override bool AllowRemove {
            get { return base.AllowRemove; }
        }

        public override bool AllowEdit {
            get { return base.AllowEdit; }
        }
        #endregion BindingList



        public IImage GetIcon(IconProviderArgs args) {
            return XamlImageCache.Instance.GetBitmap("Tabelle_Strukturdaten_Xaml", Table_Resources.Tabelle_Strukturdaten_Xaml, args.Size, args.BackColor);
        }



        // hier vertritt diese DataSource die InnerDataSource.
        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources() {
            // The inner source's external resources are reported as this source's own. An inner
            // source that is not IExternalResourceDependent yields an empty sequence.
            var innerExternalResourceDependent = InnerDataSource as IExternalResourceDependent;
            if (innerExternalResourceDependent != null) {
                return innerExternalResourceDependent.GetExternalResources();
            }
            return Enumerable.Empty<IExternalResource>();
        }

    }
}
