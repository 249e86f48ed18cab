/*
 * Adapts an add-in's UserDataProvider to the host's IDataProviderUI so it can be listed and used
 * in the import wizard. The static handler builds one adapter per loaded add-in. Assigning
 * AddInProvider links the two both ways: the add-in gets the adapter as its Object and receives
 * the adapter's property bag. Most members forward to the add-in and return null, false or an
 * empty list when none is attached. WriteXml records the add-in's full type name and properties,
 * and InitializeAddIn finds a loaded add-in again by that name.
 */
using LTComponent = BriveVik.Common.ComponentModel.LTComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Data;
using BriveVik.Data.Common.Winforms;
using BriveVik.Common.ComponentModel;
using Easymap.AddIn.Serialization;
using Easymap.AddIn.Common;
using System.Xml;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using System.Xml.Serialization;
using BriveVik.Drawing;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Dialogs.EMImportWizard;

namespace Easymap.AddIn.Data.Provider
{
    sealed class EMUserDataProvider 
        : LTComponent, IDataProviderUI, IWrapperObject
    {
        /// <summary>
        /// The bag exists before any add-in is attached so the AddInProvider setter can hand it
        /// over.
        /// </summary>
        public EMUserDataProvider()
        {
            Properties = new BriveVik.Common.Collections.PropertyBag();
        }

        #region USER_DATA_PROVIDERS

        /// <summary>
        /// This handles PageChooseDataProvider.QueryAditionalProviders, which the static
        /// constructor of UserDataProviderAttribute subscribes. Entries whose Value is null are
        /// skipped. Each remaining add-in gets its own new adapter.
        /// </summary>
        internal static void PageChooseDataProvider_QueryAditionalProviders(object sender, PageChooseDataProvider.QueryAditionalProviderArgs e)
        {
            var providers = AddInLoader.Current.UserDataProviders;
            foreach(var p in providers)
            {
                var addin = p.Value;
                if (addin != null)
                {
                    var provider = new EMUserDataProvider();
                    provider.AddInProvider = addin;
                    e.Providers.Add(provider);
                }
            }
        }

        #endregion

        #region COM

        /// <summary>
        /// The lookup matches GetType().FullName, the same string WriteXml stores as AddInType. If
        /// several add-ins share that name, the first wins. An empty name or no match leaves
        /// AddInProvider unchanged.
        /// </summary>
        void InitializeAddIn(string AddInTypeName)
        {
            if (string.IsNullOrEmpty(AddInTypeName)) return;

            var addin = AddInLoader.Current.UserDataProviders.FirstOrDefault(l => l.Value != null && l.Value.GetType().FullName == AddInTypeName);

            if (addin == null) return;

            AddInProvider = addin.Value;
        }

        #endregion

        object IWrapperObject.Wrapper
        {
            get
            {
                return AddInProvider;
            }
            // Assignments are ignored, so the wrapper is always the attached add-in.
            set { }
        }

        public BriveVik.Common.Collections.PropertyBag Properties { get; private set; }

        UserDataProvider m_AddInProvider;

        public UserDataProvider AddInProvider
        {
            get { return m_AddInProvider; }
            // The back-reference is set on every assignment. The bag is handed over only when the
            // add-in changes, and it replaces whatever bag the add-in held before.
            set
            {
                if (value != null) value.Object = this;

                if (m_AddInProvider != value)
                {
                    if (value != null)
                    {
                        value.Properties = Properties;
                    }
                }

                m_AddInProvider = value;
            }
        }

        /// <summary>
        /// Only WriteXml sets this here. It names the missing add-in in VerifyAddInProvider's
        /// message.
        /// </summary>
        string AddInType { get; set; }

        internal void VerifyAddInProvider()
        {
            // The exception message includes AddInType, which stays null if WriteXml has never run
            // on this adapter.
            if (AddInProvider == null) throw new Exception(string.Format("AddIn '{0}' ist nicht installiert", AddInType));
        }

        #region IDataProvider Members

        public string Title
        {
            get 
            {
                if (AddInProvider == null) return null;
                return AddInProvider.Title;
            }
        }

        public string Description
        {
            get
            {
                // This is always null, whatever the add-in provides.
                return null;
            }
        }

        public string TableTitle
        {
            get
            {
                if (AddInProvider == null) return null;
                return AddInProvider.TableTitle;
            }
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            if (AddInProvider == null) return null;
            // The add-in's Icon is rendered to a bitmap at args.Size and converted to the host
            // image type through GDI helpers.
            return BriveVik.Drawing.Winforms.Extensions.FromGDI(BriveVik.Drawing.Winforms.WFExtensions.ToBitmap(AddInProvider.Icon, BriveVik.Drawing.Winforms.Extensions.ToGDI(args.Size)));
        }

        public bool CanUseProvider
        {
            get
            {
                if (AddInProvider == null) return false;
                else return AddInProvider.CanUse;
            }
        }

        public bool CanSerialize
        {
            get
            {
                // Serialization is allowed only when the add-in permits linking.
                if (AddInProvider == null) return false;
                else return AddInProvider.AllowLinking;
            }
        }

        public System.Globalization.CultureInfo CultureInfo
        {
            get 
            {
                if (AddInProvider == null) return null;
                return AddInProvider.CultureInfo;
            }
            set
            {
                if (AddInProvider == null) return;
                AddInProvider.CultureInfo = value;
            }
        }

        public void TryRetrieveData()
        {
            VerifyAddInProvider();

            // VerifyAddInProvider throws first if no add-in is attached. A plain Exception with no
            // message follows when the add-in cannot retrieve data.
            if (!AddInProvider.CanRetrieveData) throw new Exception();
        }

        public bool CanRetrieveData
        {
            get
            {
                if (AddInProvider == null) return false;
                return AddInProvider.CanRetrieveData;
            }
        }

        public string TableName
        {
            get
            {
                if (AddInProvider == null) return null;

                return AddInProvider.SelectedTableName;
            }
            set
            {
                if (AddInProvider == null) return;
                AddInProvider.SelectedTableName = value;
            }
        }

        public System.Data.DataTable Preview
        {
            get 
            {
                if (AddInProvider == null) return null;
                // The whole preview reader is loaded into a new table on every read. The finally
                // block closes the reader even if Load throws.
                var reader = AddInProvider.CreatePreviewReader();
                if (reader == null) return null;

                try
                {
                    var table = new System.Data.DataTable();
                    table.Load(reader);

                    return table;

                }
                finally
                {
                    reader.Close();
                }
            }
        }

        public System.Data.DataTable Schema
        {
            get 
            {
                if (AddInProvider == null) return null;
                return AddInProvider.SchemaTable;
            }
        }

        /// <summary>
        /// No preparation is done; this always reports success.
        /// </summary>
        public bool Prepare()
        {
            return true;
        }

        public System.Data.IDataReader CreateReader()
        {
            if (AddInProvider == null) return null;
            return AddInProvider.CreateReader();
        }

        public System.Data.IDataReader CreatePreviewReader()
        {
            if (AddInProvider == null) return null;
            return AddInProvider.CreatePreviewReader();
        }

        public System.Data.DataTable Table
        {
            get
            {
                if (AddInProvider == null) return null;

                // Every read opens a new full reader and loads all rows again, so cache the result
                // instead of reading Table repeatedly.
                var reader = AddInProvider.CreateReader(); 
                if (reader == null) return null;

                try
                {
                    var table = new System.Data.DataTable();
                    table.Load(reader);

                    return table;

                }
                finally
                {
                    reader.Close();
                }
                
            }
        }

        public void Refresh()
        {
            if (AddInProvider == null) return;
            AddInProvider.Refresh();
        }

        public event EventHandler SettingsChanged;

        #endregion

        #region IDataProviderUI Members

        public List<WizardPage> PropertyPages
        {
            get
            {
                // An empty list is returned when no add-in is attached or its PropertyPages is
                // null.
                var list = new List<WizardPage>();
                if (AddInProvider == null) return list;

                var pages = AddInProvider.PropertyPages;
                if (pages == null) return list;

                var newpages = new List<WizardPage>();
                foreach (var p in pages)
                {
                    // Each add-in page contributes its EMWizardPage, in the add-in's order.
                    newpages.Add(p.EMWizardPage);
                }

                return newpages;
            }
        }

        #endregion

        #region IXmlSerializable Members

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var xml = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

            // Without an attached add-in, the last remembered AddInType and the current bag are
            // written unchanged.
            var t = AddInType;
            if (AddInProvider != null)
            {
                t = AddInProvider.GetType().FullName;
                AddInType = t;

                // The adapter's bag is replaced by the add-in's own bag, so both refer to the bag
                // that gets written.
                Properties = AddInProvider.Properties;
            }
            
            xml.WriteAttributeString("AddInType", t);
            xml.Write("Properties", Properties);
        }

        #endregion
    }
}
