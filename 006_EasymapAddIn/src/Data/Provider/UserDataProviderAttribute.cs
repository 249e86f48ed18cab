/*
 * An MEF export attribute for add-in classes. It exports the marked class under the
 * UserDataProvider contract with a name and description as metadata. Its static constructor
 * connects the import wizard to the adapter factory.
 */
using System;
using Easymap.AddIn.Common;
using System.Xml.Serialization;
using Easymap.AddIn.Serialization;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using Easymap.AddIn.Misc;
using Easymap.AddIn;
using Easymap.AddIn.Common.Controls;
using Easymap.AddIn.Data.Provider;

namespace Easymap.AddIn.Data.Provider
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class UserDataProviderAttribute : ExportAttribute, IAddInDescription
    {
        /// <summary>
        /// This runs once, when the attribute type is first initialized. Add-in providers reach the
        /// wizard's provider list only after that subscription.
        /// </summary>
        static UserDataProviderAttribute()
        {
            BriveVik.Easymap.App.Dialogs.EMImportWizard.PageChooseDataProvider.QueryAditionalProviders += EMUserDataProvider.PageChooseDataProvider_QueryAditionalProviders;
        }

        public UserDataProviderAttribute(string name, string description)
            : base(typeof(UserDataProvider))
        {
            Name = name;
            Description = description;
        }

        #region IAddInDescription Members

        public string Name { get; private set; }

        public string Description { get; private set; }

        #endregion
    }
}
