/*
 * Base class for the data provider surrogates shown in the property grid. It holds the provider
 * and exposes its caption, culture and an AllowChanges flag. EnableIfChangesAllowed turns that
 * flag into the 1 or 2 grid condition value the subclasses use. Commit and HasModifications
 * delegate to virtual hooks that subclasses override to write back staged values. The raise
 * helpers connect the change notification events, and raising PropertyChanged also raises
 * HasModificationsChanged. Dispose turns editing off and drops the provider and the property
 * change handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Common;
using BriveVik.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Providers.UI.Surrogates
{
	[DefaultResourceClass("BriveVik.Data.Providers.Properties.Resources")]
	public class ProviderBaseSurrogate : IProviderEditor, INotifyPropertyChanging, INotifyPropertyChanged, ICommitablePage, IDisposable
	{
		#region Private Fields

		/// <summary>
		/// Set once in the constructor and set to null by Dispose. Members that use it after
		/// Dispose throw a NullReferenceException.
		/// </summary>
		private IDataProvider _Provider;

		#endregion Private Fields

		#region Private Static Methods

	    /// <summary>
	    /// Static constructor, so the type is registered with LtPropertySpecTypeDescriptionProvider
	    /// before any surrogate is used.
	    /// </summary>
	    static ProviderBaseSurrogate()
		{
		    LtPropertySpecTypeDescriptionProvider.Register(typeof(ProviderBaseSurrogate));
		}

	    #endregion Private Static Methods

		#region Protected Constructors

		protected ProviderBaseSurrogate(IDataProvider provider)
		{
			_Provider = provider;
		}

		#endregion Protected Constructors

		#region Public Methods

        /// <summary>
        /// Clears AllowChanges and the PropertyChanged and PropertyChanging subscribers, so later
        /// setter calls notify nobody. ProviderUpdated and HasModificationsChanged handlers are
        /// kept.
        /// </summary>
        public void Dispose()
		{
			AllowChanges = false;
		    PropertyChanged = null;
		    PropertyChanging = null;
		    _Provider = null;
        }

		#endregion Public Methods

        #region Public Properties

	    public IDataProvider Provider { get { return _Provider; }}

        #endregion Public Properties

        #region IDataProvider Surrogates

        [CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Bezeichnung", Order=1)]
        public string Bezeichnung
		{
			// A direct cast, so a provider that is not an ILTComponent throws InvalidCastException
			// here.
			get { return ((ILTComponent)_Provider).Caption; }
		}

		/// <summary>
		/// Read-only in the grid. Code sets it to control whether the conditional properties are
		/// enabled.
		/// </summary>
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("DSTyp", Order=2)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[ReadOnly(true)]
		public Boolean AllowChanges { get; set; }

		/// <summary>
		/// Returns 1 when changes are allowed and 2 when they are not. Subclasses name this, or a
		/// value built from it, as their grid condition.
		/// </summary>
		protected Int32 EnableIfChangesAllowed { get { return AllowChanges ? 1 : 2; } }

        [CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Zahlenformat", Order=3)]
		[TypeConverter(typeof(CultureInfoTypeConverter))]
		public CultureInfo CultureInfo
		{
			// Not staged: the setter writes to the provider at once and raises no PropertyChanging
			// event. Because of that it never counts as a modification.
			get { return _Provider.CultureInfo; }
			set
			{
				_Provider.CultureInfo = value;
				RaisePropertyChanged("CultureInfo");
			}
		}

        #endregion IDataProvider Surrogates

        #region INotifyEvents

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// With no PropertyChanged subscribers it returns early, which also skips
        /// HasModificationsChanged.
        /// </summary>
        protected void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged == null) return;
            var args = new PropertyChangedEventArgs(propertyName);
            PropertyChanged(this, args);
	        RaiseHasModificationsChanged();
        }

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Returns true when there are no subscribers or all handlers succeed. An exception from a
        /// handler is caught and reported as false.
        /// </summary>
        protected Boolean RaisePropertyChanging(String propertyName)
        {
            if (PropertyChanging == null) return true;
            var args = new PropertyChangingEventArgs(propertyName);
            try
            {
                PropertyChanging(this, args);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

		public event EventHandler ProviderUpdated;

		/// <summary>
		/// Raised by subclass commits after staged values have been written to the provider.
		/// </summary>
		protected void RaiseProviderUpdated()
		{
			if (ProviderUpdated == null) return;
			ProviderUpdated(this, EventArgs.Empty);
		}
        #endregion INotifyEvents

        #region ICommitablePage Implementation

		protected virtual Boolean InternalCommit()
		{
			return true;
		}

		/// <summary>
		/// Forwards to InternalCommit. The base version returns true and changes nothing.
		/// </summary>
		public Boolean Commit()
		{
			return InternalCommit();
		}

		protected virtual Boolean InternalHasModifications()
		{
			return false;
		}

		/// <summary>
		/// Forwards to InternalHasModifications. The base version always reports false.
		/// </summary>
		public Boolean HasModifications()
		{
			return InternalHasModifications();
		}

		public event EventHandler HasModificationsChanged;

		/// <summary>
		/// Virtual so subclasses can change it. RaisePropertyChanged and some Filename setters call
		/// it.
		/// </summary>
		protected virtual void RaiseHasModificationsChanged()
		{
			if (HasModificationsChanged != null)
				HasModificationsChanged(this, EventArgs.Empty);
		}
		#endregion ICommitablePage Implementation
	}
}
