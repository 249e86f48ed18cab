/*
 * Passes delete requests for components of one EMDocument to DocumentHelper. SupportsDelete asks
 * CanDeleteComponent whether deletion is allowed, and Delete hands the component over to
 * DeleteComponents.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Services;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Factories.Services
{
    internal class EMDeleteComponentService : IDeleteComponentService
    {
        public EMDeleteComponentService(EMDocument document)
        {
            Document = document;
        }

        public EMDocument Document
        {
            get; private set;
        }

        public bool SupportsDelete(DeleteComponentArgs e)
        {
            var result = DocumentHelper.CanDeleteComponent(Document, e.ComponentForDelete, null);
            return result;
        }

        public void Delete(DeleteComponentArgs e)
        {
            // DeleteComponents takes a list, so the single component is wrapped in a one-element
            // array. The SupportsDelete check is not repeated here.
            DocumentHelper.DeleteComponents(Document, new ILTComponent[] { e.ComponentForDelete });
        }
    }
}
