/*
 * Creates an EMCompoundLayerLight with its control UI. It returns null when the result is not a
 * CompoundLayerLight; otherwise it applies the document's custom controller defaults before
 * returning it.
 */
using System;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories
{
	internal class EMCompoundLayerLightFactory : EMElementFactory<
		BriveVik.Easymap.Controls.WindowlessComponents.EMCompoundLayerLight, CompoundLayerLightControlUI>
	{
		public override object Create(WindowlessComponentFactory factory)
		{
			var fv = base.Create(factory) as CompoundLayerLight;

			if (fv == null) { return null; }

			Factories_ExtensionMethods.InitializeCustomControllerDefaults(fv, Document);

			return fv;
		}
	}
}
