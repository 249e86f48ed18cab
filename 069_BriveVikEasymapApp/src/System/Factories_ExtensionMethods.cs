/*
 * Copies two document settings onto a component's controllers: the zoom-dependent visibility
 * switch and the signature scale adaption weight. A null component or a null document makes it a
 * no-op.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Components;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;

namespace System
{
	public static class Factories_ExtensionMethods
	{
		public static void InitializeCustomControllerDefaults(this WindowlessComponent wc, EMDocument doc)
		{
			if (wc == null)
				return;

			if (doc == null)
				return;

			// Each setting is applied only when the controller is of the default type; any other
			// controller, or none, is left unchanged.
			if (wc.CustomVisibilityController is DefaultScaleVisibilityController)
				((DefaultScaleVisibilityController)wc.CustomVisibilityController).Enabled = doc.DocumentSettings.EnableZoomDependentVisibilities;

			if (wc.CustomSignatureScalingController is DefaultScaleController)
				((DefaultScaleController)wc.CustomSignatureScalingController).SignatureScaleAdaptionWeight = doc.DocumentSettings.SignatureScaleAdaptionWeight;
		}


	}


}
