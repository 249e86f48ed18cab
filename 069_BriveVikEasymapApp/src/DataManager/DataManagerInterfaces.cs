/*
 * Small interfaces for objects that carry a DataManager or a ViewManager, read-only or settable,
 * and for wrappers whose inner data source can be replaced, optionally dropping existing columns.
 */
namespace BriveVik.Easymap.App.DataManager {

    public interface ICanSetInnerDataSource {
        void SetInnerDataSource(object innerDataSource, bool removeExistingColumns);

        object InnerDataSource { get; }
    }

    public interface IDataManagerProperty {
        DataManager DataManager { get; }
    }

    public interface IDataManagerPropertyEx {
        DataManager DataManager { get; set; }
    }

    public interface IViewManagerProperty {
        ViewManager ViewManager { get; set; }
    }
}
