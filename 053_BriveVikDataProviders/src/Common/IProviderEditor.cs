/*
 * Declares an editor over a data provider that notifies property changes and signals provider
 * updates by an event.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Data.Providers.Common {
	/// <summary>
	/// Description of IProviderEditor.
	/// </summary>
	public interface IProviderEditor : INotifyPropertyChanging, INotifyPropertyChanged {
		IDataProvider Provider { get; }

		bool AllowChanges { get; set; }
		event EventHandler ProviderUpdated;
	}
}
