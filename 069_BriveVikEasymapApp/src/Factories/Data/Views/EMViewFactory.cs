using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataBinding.DataSourceDependencies;
using BriveVik.Easymap.App.Doc;
using System;

namespace BriveVik.Easymap.App.Factories.Data.Views
{
    /// <summary>
    /// Provides a Factory for Creation of Easymap Views.
    /// 
    /// The EMViewFactory is based on the ElementFactory pattern.
    /// While EMViewFactory it is not inheriting from ElementFactory yet.
    /// </summary>
    /// <remarks>
    /// It might be great to derive everything from ElementFactory.
    /// However ElementFactory currently looks bad designed.
    /// </remarks>
    public abstract class EMViewFactory : IEMDocumentProperty
    {

        #region Properties

        /// <summary>
        /// Easymap's Document object.
        /// </summary>
        public EMDocument Document { get; set; }

        /// <summary>
        /// Allows to announce a Caption for the resulting DataSource.
        /// </summary>
        public string CaptionForDataSource { get; set; }

        /// <summary>
        /// Supports to observe the result of the created DataSource after the Create method completed.
        /// </summary>
        public DataSource CreatedDataSource { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a DataSource-Object with some proper DataSource handling in the context of Easymap documents.
        /// </summary>
        /// <returns></returns>
        public DataSource Create()
        {
            // Document is required before InternalCreate runs. CreatedDataSource is set even when
            // the result is null, so a later Insert then returns false.
            if (this.Document == null)
            {
                throw new InvalidOperationException("Document not set");
            }
            DataSource ds = InternalCreate();
            this.CreatedDataSource = ds;
            return ds;
        }

        /// <summary>
        /// Creates the instance of target DataSource type.
        /// Derived class has to implement.
        /// </summary>
        /// <returns></returns>
        protected abstract DataSource InternalCreate();

        /// <summary>
        /// Inserts the DataSource within the document,
        /// after showing the edit UI if requested.
        /// </summary>
        /// <returns></returns>
        protected virtual bool InternalInsert()
        {
            // Insert works on the result of the last Create. Insert without a preceding Create
            // returns false.
            DataSource ds = this.CreatedDataSource;
            if (ds == null)
                return false;

            if (this.ShouldShowEditUI)
            {
                // Cancelling the edit UI aborts before any caption or document change.
                bool dialogResultOk = ShowEditUI();
                if (dialogResultOk==false)
                    return false;
            }

            if (!string.IsNullOrEmpty(this.CaptionForDataSource))
            {
                // An explicit caption overrides the one produced by InternalCreate.
                ds.Caption = this.CaptionForDataSource;
            }

            if (!string.IsNullOrEmpty(ds.Caption))
            {
                // Makes the caption unique within the DataManager. An empty caption is left as it
                // is.
                ds.Caption = LTComponentHelper.GetNextCaptionLocal(Document.DataManager, ds.Caption);
            }

            Document.DataManager.DataSources.Add(ds);

            // Dependency bindings are created only after the source has been added to the
            // document.
            InsertDependencyBindings();

            return true;
        }

        protected virtual void InsertDependencyBindings()
        {
            DataSourceDependencyBinding.CreateDataSourceDependencyBinding(this.Document, this.CreatedDataSource);
        }

        /// <summary>
        /// Just Insert Method.
        /// This is optimistic, as its not saying anything about the desired progress state.
        /// Like Show or not Proper is the question about control.
        /// </summary>
        /// <returns></returns>
        public bool Insert()
        {
            bool returnValue = InternalInsert();
            return returnValue;
        }

        protected abstract bool ShouldShowEditUI { get; }
        protected abstract bool ShowEditUI();

        /// <summary>
        /// Supports scenarios where Create and Insertion happens at once.
        /// 
        /// There is is no visibility of the create result or named intermediate results.
        /// </summary>
        /// <returns>True, if the Insert returned true eventually.</returns>
        public bool CreateAndInsert()
        {
            // A missing Document throws from Create rather than returning false.
            DataSource ds = this.Create();
            if (ds == null)
                return false;

            return this.Insert();
        }
        #endregion
    }
}
