/*
 * Creates an EMCompoundLayer with its control UI through the generic element factory. It returns
 * null when the result is not a CompoundLayer; otherwise it applies the document's custom
 * controller defaults before returning it.
 */
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using Factories_ExtensionMethods = System.Factories_ExtensionMethods;

namespace BriveVik.Easymap.App.Factories
{
	internal class EMCompoundLayerFactory : EMElementFactory<
		BriveVik.Easymap.Controls.WindowlessComponents.EMCompoundLayer, CompoundLayerControlUI>
	{
		public override object Create(WindowlessComponentFactory factory)
		{
			var fv = base.Create(factory) as CompoundLayer;

			if (fv == null) { return null; }

			Factories_ExtensionMethods.InitializeCustomControllerDefaults(fv, Document);

			return fv;
		}
	}
}
