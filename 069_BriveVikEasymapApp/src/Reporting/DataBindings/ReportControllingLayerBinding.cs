/*
 * Binds a report whose iteration controller is an InseldarstellungIterationController to the layer
 * that controller iterates over. BindTo stores the layer's name, and Bind looks up the layer under
 * that name and pushes it back into the controller. When the report reports a change to
 * IteratedLayer or IterationController, BindTo is read again from the controller, so the stored
 * name follows edits made on the report side.
 */
using System;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Reporting.DataBindings
{
	[BoundProperty("BindFrom", BindingType.forceDeletion)]
	[BoundProperty("BindTo", BindingType.normal)]
	class ReportControllingLayerBinding : ReportBinding
	{
		public ReportControllingLayerBinding()
		{
		}

		public ReportControllingLayerBinding(EMDocument doc, EMReportComponent report)
			: base(doc, report)

		{
			InitBindTo();
		}

		/// <summary>
		/// True only for that controller type; a null report gives false.
		/// </summary>
		public static bool CanUseFor(EMReportComponent report)
		{
			// bei einer besonderen Steuerebene muss es bei uns kein Bindungsobjekt geben
            return (report?.IterationController as InseldarstellungIterationController) != null;
        }

		/// <summary>
		/// Reads the current layer name into BindTo. Any other controller type throws, so
		/// constructing this binding requires CanUseFor to be true first. A layer that is not an
		/// ILTComponent leaves BindTo null.
		/// </summary>
		private void InitBindTo()
		{
            var ic = Report?.IterationController as InseldarstellungIterationController;
            if (ic == null)
				throw new NotSupportedException("Klappt nur mit InseldarstellungIterationController");
            BindTo = (ic.IteratedLayer as ILTComponent)?.Name;
		}

		private IVirtualChildProvidingLayer Layer
		{
			get
			{
				return Document.FindNamedObject(BindTo) as IVirtualChildProvidingLayer;
			}
		}

		override protected void Bind(EMReportComponent r)
		{
            var ic = Report.IterationController as InseldarstellungIterationController;
            if (ic == null)
                return;
			// Layer is null when BindTo names nothing or names an object that is not an
			// IVirtualChildProvidingLayer, and in that case the controller's layer is cleared.
			ic.IteratedLayer = Layer;
		}

		override protected void UnBind(EMReportComponent r)
		{
            // Detaching clears the iterated layer, but BindTo keeps the name so a later Bind can
            // restore it.
            var ic = Report.IterationController as InseldarstellungIterationController;
            if (ic != null)
				ic.IteratedLayer = null;
		}

		override protected void OnPropertyChanged(string name)
		{
            var ic = Report.IterationController as InseldarstellungIterationController;
            if (ic == null)
				return;
			if (name == "IteratedLayer" || name == "IterationController")
			{
				InitBindTo();
			}
		}
	}
}
