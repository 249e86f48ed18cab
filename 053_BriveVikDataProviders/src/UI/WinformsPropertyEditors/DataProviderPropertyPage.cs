using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Controls.PropertyEditors;

namespace BriveVik.Data.Providers.UI.WinformsPropertyEditors
{
    /// <summary>
    /// Eigenschaftsseite für alle DataProvider und Surrogate.
    /// </summary>
    public class DataProviderPropertyPage : CommitablePropertyGrid
    {
        /// <summary>
        /// Alle PropertyEditoren für diese PropertyPage.
        /// </summary>
        public IEnumerable<Common.IProviderEditor> PropertyEditors
        {
            get
            {
                // Only selected objects that implement IProviderEditor are returned; other
                // selected objects, such as surrogates that do not implement it, are skipped, so
                // the sequence may be empty.
                return SelectedObjects.Where(_ob => _ob is Common.IProviderEditor).Cast<Common.IProviderEditor>();
            }
        }
    }
}
