/*
 * Subclasses EMDependentDataSource without adding behavior. Each constructor forwards to the base,
 * and the three-argument one also stores the DataManager needed for batch updates.
 */
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.DataManager {
    public class EMFilteredDataSource : EMDependentDataSource {

        #region Konstruktoren

        public EMFilteredDataSource()
            : base() {
        }

        public EMFilteredDataSource(object innerSource, bool autoGenerateColumns)
            : base(innerSource, autoGenerateColumns) {
        }

        public EMFilteredDataSource(DataManager dataManager, object innerSource, bool autoGenerateColumns)
            : base(innerSource, autoGenerateColumns) {

            this.DataManager = dataManager;
        }

        #endregion Konstruktoren
        
    }
}
