/*
 * Builds an edit XamlCommand for a given document.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Document {

    public interface IEMEditCommand {
        XamlCommand CreateEditCommand(EMDocument document);
    }
}
