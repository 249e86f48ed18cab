/*
 * Wraps a report component for COM clients, giving access to its report, its header text, its
 * controlling layer and the settings of an Inseldarstellung iteration. Most settings go through
 * the InseldarstellungIterationController property, which is null when the report or controller is
 * missing or of another type. In that case getters return defaults and setters do nothing.
 * AreaFilter hands out one ReportAreaCollection that is built on first use and kept in a field.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using System;
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Common;
	using Easymap.AddIn.Reports;
	using Lt.Easymap.App.Reporting;
	using Lt.Easymap.App.Reporting.IterationController;
	using Lt.Easymap.App.Reporting.WindowlessComponents;
	using Lt.Easymap.Controls.WindowlessComponents;
	using Lt.WindowlessComponents.Special.Predefined.Decoration;
	using Lt.WindowlessComponents.Special.Predefined.Reporting;
	using Lt.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IReportElement))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class ReportElement : Common.WindowlessComponent, IReportElement
	{
		/// <summary>
		/// Built by AreaFilter on first read and reused afterwards.
		/// </summary>
		ReportAreaCollection m_af;

		internal ReportElement() { }

		internal EMReportWindowlessComponent EMReport
		{
			get { return (EMReportWindowlessComponent)Component; }
		}

		/// <summary>
		/// Null-conditional access and an 'as' cast make a missing report, a missing controller or
		/// a controller of another type all give null instead of throwing.
		/// </summary>
		internal Lt.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.InseldarstellungIterationController InseldarstellungIterationController
		{
			get
			{
				return EMReport?.Report?.IterationController as Lt.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.InseldarstellungIterationController;
			}
		}

		///<inheritdoc/>
		public Reports.Report Report
		{
			get
			{
				return Common.Creator.CreateWrapper<Reports.Report>(EMReport.Report, this.Sheet.Document);
			}
		}

		///<inheritdoc/>
		public TextElement HeaderText
		{
			get
			{
				// Only the first item counts as the header, and only when it is a TextElement. An
				// empty item list or another kind of first item gives null.
				var ti = EMReport.Items.Count > 0 ? EMReport.Items[0] as Lt.WindowlessComponents.Special.Predefined.Decoration.TextElement : null;
				if(ti == null)
					return null;

				return (TextElement)Common.Creator.Current.CreateWrapper(ti, this.Sheet);
			}
		}

		///<inheritdoc/>
		public Mapping.MapLayer ControllingLayer
		{
			get
			{
				var layer = EMReport.Report.GetControllingLayer();
				// A report without a controlling layer gives null instead of a wrapper.
				if(layer == null)
					return null;

				return (Mapping.MapLayer)Common.Creator.Current.CreateWrapper(layer, this.Sheet);
			}
		}

		///<inheritdoc/>
		public bool UniformValueClasses
		{
			get
			{
				// Needs the EM-specific controller subtype. For any other controller the getter
				// reports false and the setter leaves it unchanged.
				var iic = InseldarstellungIterationController as EMInseldarstellungIterationController;
				return iic?.UseEinheitsklassifizierung == true;
			}
			set
			{
				var iic = InseldarstellungIterationController as EMInseldarstellungIterationController;
				if(iic != null)
					iic.UseEinheitsklassifizierung = value;
			}
		}

		///<inheritdoc/>
		public ReportClipOptions UseClip
		{
			get
			{
				var iic = InseldarstellungIterationController;
				// Without an Inseldarstellung controller, ShowPartial is reported as the default.
				if(iic == null)
					return ReportClipOptions.ShowPartial;

				// Converted by number between SimpleReportUmgebungOptions and ReportClipOptions;
				// the setter casts back the same way.
				return (ReportClipOptions)iic.UseInseldarstellung;
			}
			set
			{
				if(InseldarstellungIterationController != null)
					InseldarstellungIterationController.UseInseldarstellung = (Lt.WindowlessComponents.Special.Predefined.Reporting.SimpleReportUmgebungOptions)value;
			}
		}

		///<inheritdoc/>
		public ReportScaleModes ScaleMode
		{
			get
			{
				var iic = InseldarstellungIterationController;
				// UseMaxScale is the fallback when no such controller exists.
				if(iic == null)
					return ReportScaleModes.UseMaxScale;

				return (ReportScaleModes)iic.ScaleOptions;
			}
			set
			{
				if(InseldarstellungIterationController != null)
					InseldarstellungIterationController.ScaleOptions = (Lt.WindowlessComponents.Special.Predefined.Reporting.SimpleReportScaleOptions)value;
			}
		}

		///<inheritdoc/>
		public ReportAreaCollection AreaFilter
		{
			get
			{
				if(m_af == null)
					return m_af = new ReportAreaCollection(EMReport.Report);
				else
					return m_af;
			}
		}

		///<inheritdoc/>
		public string GetInstanceHeaderText(string key)
		{
			// Unlike the properties, this needs the report itself and throws
			// InvalidOperationException when it is missing. An unknown key, returned as a negative
			// index, gives ArgumentOutOfRangeException.
			var iic = EMReport?.Report;
			if(iic == null)
				throw new System.InvalidOperationException();

			int ix = iic.GetPageIndexFromTag(key);
			if(ix < 0)
				throw new ArgumentOutOfRangeException();

			return iic.GetReportHeaderText(ix);
		}

		///<inheritdoc/>
		public bool ShowSurroundingsForElement(WindowlessComponent layer)
		{
			if(layer == null)
				return false;

			// Only components that implement IReportVisibilityEx can opt in. For any other
			// component, and for null, the answer is false.
			var ileae = layer.Component as IReportVisibilityEx;
			return ileae != null && ileae.ShowIfPartialReportUmgebung;
		}

		Common.WindowlessComponentArray IReportElement.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
