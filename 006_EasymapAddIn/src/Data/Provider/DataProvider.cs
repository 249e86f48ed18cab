/*
 * Wraps a BriveVik data provider for COM clients and forwards each member to the wrapped object,
 * which is reached through a single cast property. Titles, usability flags, table selection,
 * reader creation and refresh pass straight through. The icon is rendered to a 32x32 GDI bitmap
 * and turned into an independent Icon. The schema table is converted into generated columns, each
 * wrapped for the owning document.
 */
using System;
using System.Collections.Generic;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Runtime.InteropServices;


namespace Easymap.AddIn.Data.Provider
{
    /// <summary>
    /// Represents a generic data provider which supplies data for a data source
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDataProvider))]
    [ComSourceInterfaces(typeof(LTComponentEvents))]
    public class DataProvider : LTComponent, IDataProvider
    {
		internal DataProvider()
		{
		}
		/// <summary>
		/// Direct cast: the wrapped object must be a BriveVik.Data.IDataProvider.
		/// </summary>
		internal BriveVik.Data.IDataProvider EMDataProvider
		{
			get
			{
				return (BriveVik.Data.IDataProvider)this.Object;
			}
        }

        public virtual string Title
        {
            get 
            {
                return EMDataProvider.Title;
            }
        }

        public virtual string TableTitle
        {
            get 
            {
                return EMDataProvider.TableTitle;
            }
        }

        public virtual Icon Icon
        {
            get 
            {
                // Renders at 32x32 on a white background and converts the result to a GDI image;
                // the cast throws if the provider does not implement IIconProvider.
                var image = ((IIconProvider)EMDataProvider).GetIcon(
                    new BriveVik.Common.Graphics.IconProviderArgs(new BriveVik.Drawing.Size(32, 32), BriveVik.Drawing.Color.White, WinformsFactory.Default)).ToGDI();
                // Only a Bitmap can become an Icon; any other image yields null. The image may be
                // a provider's cached bitmap, so it is not disposed here.
                if (image is Bitmap)
                {
                    // GetHicon creates an unmanaged icon handle that Icon.FromHandle does not take
                    // ownership of, so only the clone survives once the handle is destroyed in the
                    // finally block.
                    IntPtr hIcon = ((Bitmap)image).GetHicon();
                    try
                    {
                        using (var icon = Icon.FromHandle(hIcon))
                        {
                            return (Icon)icon.Clone();
                        }
                    }
                    finally
                    {
                        BriveVik.WinApi.Win32.User32.DestroyIcon(hIcon);
                    }
                }
                return null;
            }
        }   

        public virtual bool CanUse
        {
            get { return EMDataProvider.CanUseProvider; }
        }

        public virtual bool CanRetrieveData
        {
            get { return EMDataProvider.CanRetrieveData; }
        }

        public virtual IDataReader CreateReader()
        {
            return EMDataProvider.CreateReader();
        }

        public virtual string SelectedTableName
        {
            get
            {
                return EMDataProvider.TableName;
            }
            set
            {
                EMDataProvider.TableName = value;
            }
        }

        public virtual Column[] Schema
        {
            get 
            {
                // A provider without a schema yields null rather than an empty array.
                var table = EMDataProvider.Schema;
                if (table == null)
                {
                    return null;
                }
                // Each generated column is wrapped for the owning document, keeping the
                // generator's order.
                var cols = BriveVik.Data.Common.Column.ColumnGenerator.Generate(table);
                var list = new List<Column>();
                foreach (var c in cols)
                {
                    list.Add(Creator.CreateWrapper<Column>(c, Document));
                }
                return list.ToArray();
            }
        }

        public virtual void Refresh()
        {
            EMDataProvider.Refresh();
        }      
    }
}
