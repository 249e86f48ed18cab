/*
 * The abstract base class that add-ins derive from to supply their own data source. The NonShared
 * creation policy makes MEF create a new instance for each import. EMUserDataProvider wraps each
 * instance and forwards most of its members to the abstract members declared here. It may also
 * replace the property bag created in the constructor.
 */
using Easymap.AddIn.Common;
using System.Xml.Serialization;
using Easymap.AddIn.Common.Controls;
using Easymap.AddIn.Data.Provider;
using Easymap.AddIn.Serialization;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Drawing;
using System.Data;
using BriveVik.Data;

namespace Easymap.AddIn.Data.Provider
{
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public abstract class UserDataProvider : DataProvider
    {
        protected UserDataProvider()
        {
            Properties = new BriveVik.Common.Collections.PropertyBag();
        }

        /// <summary>
        /// The internal setter lets the adapter replace this bag with its own when the provider is
        /// attached.
        /// </summary>
        public BriveVik.Common.Collections.PropertyBag Properties { get; internal set; }

        #region IDataProvider Members

        public abstract override bool CanRetrieveData { get; }
        
        public abstract override bool CanUse { get; }

        public abstract override System.Data.IDataReader CreateReader();

        /// <summary>
        /// The adapter treats a null result as having no preview. It loads all rows and then closes
        /// the reader.
        /// </summary>
        public abstract System.Data.IDataReader CreatePreviewReader();

        public abstract override System.Drawing.Icon Icon { get; }

        public abstract override void Refresh();

        public abstract override string SelectedTableName { get; set; }

        public abstract override string TableTitle { get; }

        public abstract override string Title { get; }

        #endregion

        #region COM

        /// <summary>
        /// The adapter reports this value as its CanSerialize.
        /// </summary>
        public abstract bool AllowLinking { get; }

        public abstract System.Globalization.CultureInfo CultureInfo { get; set; }

        public abstract DataTable SchemaTable { get; }

        /// <summary>
        /// The adapter takes each page's EMWizardPage. A null array yields no pages.
        /// </summary>
        public abstract WizardPage[] PropertyPages { get; }

        #endregion
    }
}
