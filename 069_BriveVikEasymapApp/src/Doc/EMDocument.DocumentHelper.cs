/*
 * Gives EMDocument instance forms of DocumentHelper operations, each passing the document itself
 * as the first argument and returning the helper's result unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataBinding;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// The document's own forms of the DocumentHelper operations.
    /// </summary>
    public partial class EMDocument
    {
        /// <summary>
        /// A null description skips the question to the user; the result then only depends on
        /// whether the component allows deletion.
        /// </summary>
        public bool CanDeleteComponent(ILTComponent component, string description)
        {
            return DocumentHelper.CanDeleteComponent(this, component, description);
        }

        /// <summary>
        /// A null component is ignored; otherwise the component and its dependents are deleted as
        /// one undo step.
        /// </summary>
        public void DeleteComponent(ILTComponent component)
        {
            DocumentHelper.DeleteComponent(this, component);
        }

        /// <summary>
        /// The binding is bound at once only when bind is true and bindFrom already names an object
        /// in the document.
        /// </summary>
        public IDataBinding CreateBinding(IDataBinding binding, string bindFrom, string bindTo, bool addUndo = true, bool bind = true)
        {
            return DocumentHelper.CreateBinding(this, binding, bindFrom, bindTo, addUndo, bind);
        }

        /// <summary>
        /// An unchanged caption records no undo step.
        /// </summary>
        public void RecaptionDataSource(ILTComponent component, string newCaption)
        {
            DocumentHelper.RecaptionDataSource(this, component, newCaption);
        }

        public BriveVik.Easymap.Controls.MapView CreateMapView()
        {
            return DocumentHelper.CreateMapView(this);
        }

        public Task DoEditPropertiesAsync(object obj)
        {
            return DocumentHelper.DoEditPropertiesAsync(this, obj);
        }

        public Task DoEditPropertiesAsync(IEnumerable<object> objects)
        {
            return DocumentHelper.DoEditPropertiesAsync(this, objects);
        }
    }
}
