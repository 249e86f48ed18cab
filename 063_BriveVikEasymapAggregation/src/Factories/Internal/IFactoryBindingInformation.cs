/*
 * Internal contract for objects that create data bindings for a GeographicLayer and enumerate the
 * IDataBinding instances for a given layer.
 */
using System.Collections.Generic;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.WindowlessComponents.Special.Predefined;


namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
	internal interface IFactoryBindingInformation
	{
		IEnumerable<IDataBinding> GetBindings( GeographicLayer gl );
		void CreateBindings( GeographicLayer gl );
	}
}
