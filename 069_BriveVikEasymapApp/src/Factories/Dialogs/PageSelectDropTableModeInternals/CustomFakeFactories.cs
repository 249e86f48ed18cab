/*
 * Keeps one process-wide registry of custom stubs for the drop-table mode, keyed by each stub's
 * Key. Register replaces a stub that has the same key. GetAvailables filters the stubs by
 * IsAvailable lazily, so the check runs only when the result is enumerated.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Special;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    /// <summary>
    /// Dient zum Hinzufügen eigener Fake-Factories zu den Controls, die im (ohnehin abgekündigten) DropTable-Modus erscheinen.
    /// </summary>
    public class CustomFakeFactories
    {
        #region Members

        /// <summary>
        /// Keys are unique, so the last registration under a key wins.
        /// </summary>
        private Dictionary<string, ICustomFakeFactoryStub> _registredSubs = new Dictionary<string, ICustomFakeFactoryStub>();

        #endregion

        #region Properties

        public static CustomFakeFactories Instance { get; private set; } = new CustomFakeFactories();

        #endregion

        #region Methods

        public void Register(ICustomFakeFactoryStub stub)
        {
            _registredSubs[stub.Key] = stub;
        }

        public IEnumerable<ICustomFakeFactoryStub> GetAvailables(EMDocument document, ILTComponent dataSource, IEnumerable<string> preselectedColumns)
        {
            return _registredSubs.Values.Where(_rs => _rs.IsAvailable(document, dataSource, preselectedColumns));
        }

        #endregion
    }
}
