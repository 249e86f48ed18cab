/*
 * Presents the per-report settings of either an EMReportComponent or an EMSimpleReport as a
 * property-grid object. Every property reads and writes the report's iteration controller, which
 * it casts to the concrete controller type it needs. The LTPropertyRes Condition names refer to
 * the Is/Show helper properties, so the visible properties depend on that controller type. Some
 * setters change other properties as a side effect. Turning UseEinheitsklassifizierung off queues
 * a one-time hint dialog, and Commit stops that hint from being queued again.
 */
using System;
using System.Windows.Forms;

using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Registry;
using BriveVik.Easymap.App.Reporting.IterationController.Internal;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using System.ComponentModel;

namespace BriveVik.Easymap.App.Reporting.UI.Surrogates
{
	[DefaultResourceClass(typeof(ReportPropertyPages_Resources))]
	internal class ReportdetailEinstellungen : ICommitablePage
	{
		EMReportComponent m_sr;
		bool m_bHinweisGezeigt;

		/// <summary>
		/// Registers the type with LtPropertySpecTypeDescriptionProvider once, before any instance
		/// is created.
		/// </summary>
		static ReportdetailEinstellungen()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(ReportdetailEinstellungen));
		}

		public ReportdetailEinstellungen(EMReportComponent sr)
        {
			m_sr = sr;
			// The Shift state is sampled only when the object is built. Holding Shift while the
			// page opens makes the extended properties visible; pressing Shift later has no
			// effect.
			ShowExtendedProperties = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
        }

		/// <summary>
		/// The same page for a map based report of the older kind.
		/// </summary>
		public ReportdetailEinstellungen(EMSimpleReport sr)
        {
			// Only m_simpleReport is set, and m_sr stays null, so ReportIterationController falls
			// through to the simple report's controller.
			m_simpleReport = sr;
			ShowExtendedProperties = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
        }

		EMSimpleReport m_simpleReport;

		/// <summary>
		/// The iteration controller of the edited report (of either kind).
		/// </summary>
		IIterationController ReportIterationController => m_sr != null ? m_sr.IterationController : m_simpleReport?.IterationController;

		public bool ShowExtendedProperties { get; protected set; }

        #region Helper

        /// <summary>
        /// Each helper returns null when the controller is of another type or missing, and every
        /// property below treats null as "not applicable".
        /// </summary>
        InseldarstellungIterationController InseldarstellungIterationController => ReportIterationController as InseldarstellungIterationController;
        EMDataFilterIterationController EMDataFilterIterationController => ReportIterationController as EMDataFilterIterationController;
        EMColumnIterationController EMColumnIterationController => ReportIterationController as EMColumnIterationController;

		bool IsInseldarstellungIterationController => InseldarstellungIterationController != null;
		bool IsEMDataFilterIterationController => EMDataFilterIterationController != null;
		bool IsEMColumnIterationController => EMColumnIterationController != null;

        /// <summary>
        /// Despite its name, this property yields the EMInseldarstellungIterationController. It is
        /// the only controller that carries the UseInseldarstellung and Einheitsklassifizierung
        /// coupling handled below.
        /// </summary>
        EMInseldarstellungIterationController EMGeographicLayerIterationController => ReportIterationController as EMInseldarstellungIterationController;
		bool IsEMGeographicLayerIterationController => EMGeographicLayerIterationController != null;
		#endregion

		[CategoryRes("Eigenschaften", 5)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.MassstabUndPosition), Order = 1,
					   Condition = nameof(IsInseldarstellungIterationController))]
		public SimpleReportScaleOptionsEx ScaleOptionsEx
		{
			get
			{
				// When ZoomAfterInselChange is false, UseSameScaleNoZoom is reported whatever
				// ScaleOptions holds. Otherwise the stored option is cast by its numeric value
				// into the extended enum.
				if (ZoomAfterInselChange)
					return (SimpleReportScaleOptionsEx)ScaleOptions;
				else
					return SimpleReportScaleOptionsEx.UseSameScaleNoZoom;
			}
			set
			{
				// One extended value is split over two controller settings. UseSameScaleNoZoom
				// becomes ZoomAfterInselChange = false plus UseSameScale. Any other value turns
				// zooming on and is cast back to SimpleReportScaleOptions.
				if (value == SimpleReportScaleOptionsEx.UseSameScaleNoZoom)
				{
					ZoomAfterInselChange = false;
					ScaleOptions		 = SimpleReportScaleOptions.UseSameScale;
				}
				else
				{
					ZoomAfterInselChange = true;
					ScaleOptions		 = (SimpleReportScaleOptions)value;
				}
			}
		}

		public SimpleReportScaleOptions ScaleOptions
		{
			// Falls back to UseSameScale without a suitable controller, and the setter then does
			// nothing.
			get => InseldarstellungIterationController?.ScaleOptions ?? SimpleReportScaleOptions.UseSameScale;
			set
			{
				if (InseldarstellungIterationController != null)
					InseldarstellungIterationController.ScaleOptions = value;
			}
		}
		public bool ZoomAfterInselChange
		{
			get => InseldarstellungIterationController?.ZoomAfterInselChange ?? false;
			set
			{
				if (InseldarstellungIterationController == null)
					return;

				InseldarstellungIterationController.ZoomAfterInselChange = value;
			}
		}

		public IWin32Window ParentWindow { get; set; }

		#region Hint handling
		void ShowHinweisEinheitsklassifizierung()
		{
			// Without an owner window no dialog is shown, and m_bHinweisGezeigt stays false, so a
			// later change can queue the hint again.
			if (ParentWindow == null)
				return;

			// Defaults to true, so the hint appears until the user ticks "don't show again".
			bool showHint = Registry.Default.ReadValue("Settings", "ShowReportHinweisEinheitsklassifizierung", true);


			if (!showHint)
				return;

			CustomMessageBox cmb = CustomMessageBox.CreateMessageBox(
				 ReportPropertyPages_Resources.HinweisEinheitlicheWerteklassen,
				 ReportPropertyPages_Resources.HinweisEinheitlicheWerteklassenHdr);
			cmb.DisplayDontShowAgain = true;
			cmb.ShowDialog(ParentWindow);

			// Stores the checkbox result so the choice persists. Setting m_bHinweisGezeigt limits
			// the hint to once per instance even if the user kept it enabled.
			Registry.Default.WriteValue("Settings", "ShowReportHinweisEinheitsklassifizierung", cmb.ShowAgainValue);
			m_bHinweisGezeigt = true;
		}
		#endregion

		/// <summary>
		/// Requires both a data-filter controller and either Shift held at construction or
		/// GlobalConfig.DebugFeatures.
		/// </summary>
		bool ShowZoomOnFilteredAnalyses => (ShowExtendedProperties || GlobalConfig.DebugFeatures) && IsEMDataFilterIterationController;

		[CategoryRes("Eigenschaften", 5)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.ZoomAufGefilterteAnalysen), Order = 3,
		Condition = nameof(ShowZoomOnFilteredAnalyses))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool ZoomOnFilteredAnalyses
		{
			get => EMDataFilterIterationController?.ZoomOnFilteredAnalyses ?? false;
			set
			{
				if (EMDataFilterIterationController == null)
					return;

				EMDataFilterIterationController.ZoomOnFilteredAnalyses = value;
			}
		}


		[CategoryRes("Eigenschaften", 5)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.EinheitlicheWerteklassen), Order = 2,
					   Condition = nameof(IsEMGeographicLayerIterationController))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseEinheitsklassifizierung
		{
			get => EMGeographicLayerIterationController?.UseEinheitsklassifizierung ?? false;
			set
			{
				if (EMGeographicLayerIterationController == null)
					return;

				// The controller value is set first, and the check below reads it back. Switching
				// off while UseInseldarstellung is EinheitlichesGebiet forces EinzelneInseln. That
				// setter does not call back here, because EinzelneInseln is not
				// EinheitlichesGebiet.
				EMGeographicLayerIterationController.UseEinheitsklassifizierung = value;

				if (!EMGeographicLayerIterationController.UseEinheitsklassifizierung &&
					(EMGeographicLayerIterationController.UseInseldarstellung ==
						SimpleReportUmgebungOptions.EinheitlichesGebiet))
				{
					UseInseldarstellung = SimpleReportUmgebungOptions.EinzelneInseln;
				}

				// Only a change to false queues the hint. It is deferred with high priority rather
				// than shown inside the property-grid setter, and it is skipped once shown or
				// after Commit.
				if (value == false && !m_bHinweisGezeigt)
				{
					Deferrer.EnqueueDeferredAction(ShowHinweisEinheitsklassifizierung,
												   Deferrer.Priority.High);
				}
			}
		}

		/// <summary>
		/// Same resource label as UseEinheitsklassifizierung, but its Condition ties it to the
		/// data-filter controller instead of the geographic-layer one.
		/// </summary>
		[CategoryRes("Eigenschaften", 5)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.EinheitlicheWerteklassen), Order = 2,
					   Condition = nameof(IsEMDataFilterIterationController))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseEinheitsklassifizierung2
		{
			get => EMDataFilterIterationController?.UseEinheitsklassifizierung ?? false;
			set
			{
				if (EMDataFilterIterationController == null)
					return;

				EMDataFilterIterationController.UseEinheitsklassifizierung = value;
			}
		}

		/// <summary>
		/// Third variant of the same setting, for the column controller.
		/// </summary>
		[CategoryRes("Eigenschaften", 5)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.EinheitlicheWerteklassen), Order = 2,
					   Condition = nameof(IsEMColumnIterationController))]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseEinheitsklassifizierung3
		{
			get => EMColumnIterationController?.UseEinheitsklassifizierung ?? false;
			set
			{
				if (EMColumnIterationController == null)
					return;

				EMColumnIterationController.UseEinheitsklassifizierung = value;
			}
		}

		[CategoryRes("Eigenschaften", 5)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.Umgebung), Order = 3,
					   Condition = nameof(IsInseldarstellungIterationController))]
		[RefreshProperties(RefreshProperties.All)]
		public SimpleReportUmgebungOptions UseInseldarstellung
		{
			get => InseldarstellungIterationController?.UseInseldarstellung ?? SimpleReportUmgebungOptions.EinzelneInseln;
			set
			{
				if (InseldarstellungIterationController == null)
					return;

				// Choosing EinheitlichesGebiet forces UseEinheitsklassifizierung to true. That
				// call goes through EMGeographicLayerIterationController, so it returns early when
				// the controller is an InseldarstellungIterationController of another kind.
				// Because the value is true, no hint is queued and there is no recursion back
				// here.
				InseldarstellungIterationController.UseInseldarstellung = value;
				if(InseldarstellungIterationController.UseInseldarstellung == SimpleReportUmgebungOptions.EinheitlichesGebiet)
					UseEinheitsklassifizierung = true;
			}
		}

		#region Clip non-cartographic childs
		bool ShowInseldarstellungIterationControllerProps => IsInseldarstellungIterationController;
		/// <summary>
		/// Hidden in normal mode while the value is still VinB. It appears once the value differs
		/// from VinB, or in extended mode, so a non-default setting always stays visible.
		/// </summary>
		bool ShowClipNoncartographicChilds => IsInseldarstellungIterationController &&
											(ShowExtendedProperties || ClipNoncartographicChilds != ClipNoncartographicChildModesEx.VinB);

		[CategoryRes("Eigenschaften", 5)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.AndereObjekte), Order = 4,
					   Condition = nameof(ShowClipNoncartographicChilds))]
		[TypeConverter(typeof(ClipNoncartographicChildModesExConverter))]
		public ClipNoncartographicChildModesEx ClipNoncartographicChilds
		{
			// VinB is both the fallback without a controller and the value that hides this
			// property.
			get => InseldarstellungIterationController?.ClipNoncartographicChilds ?? ClipNoncartographicChildModesEx.VinB;
			set
			{
				if (InseldarstellungIterationController == null)
					return;

				InseldarstellungIterationController.ClipNoncartographicChilds = value;
			}
		}
		#endregion

		[CategoryRes("Randzugabe", 2)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.Wert), Order = 40,
					   Condition = nameof(ShowInseldarstellungIterationControllerProps))]
		public float IndentValue
		{
			// The value is read in the unit given by IndentUnit, and IndentUnit resets it to 0 on
			// every change.
			get => InseldarstellungIterationController?.IndentValue ?? 0;
			set
			{
				if (InseldarstellungIterationController == null)
					return;

				InseldarstellungIterationController.IndentValue = value;
			}
		}

		[CategoryRes("Randzugabe", 2)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.Einheit), Order = 41,
					   Condition = nameof(ShowInseldarstellungIterationControllerProps))]
		public MarginUnit IndentUnit
		{
			get => InseldarstellungIterationController?.IndentUnit ?? MarginUnit.Percent;
			set
			{
				// Setting the current unit again returns before the reset, so the existing value
				// is kept.
				if (InseldarstellungIterationController == null ||
					IndentUnit == value)
				{
					return;
				}

				InseldarstellungIterationController.IndentUnit = value;
				// Resets the margin on a real unit change. For example, 10 in Percent switched to
				// another unit becomes 0 rather than 10 of the new unit.
				IndentValue = 0;
			}
		}

		/// <summary>
		/// Tested by exact type, EMInseldarstellungIterationController, not by the broader
		/// InseldarstellungIterationController used elsewhere.
		/// </summary>
		bool ShowFileOutputOptionGeb => (ReportIterationController is EMInseldarstellungIterationController);

		[CategoryRes("Ausgabeoptionen", 1)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.Sortierung), Order = 50, Condition = nameof(IsInseldarstellungIterationController))]
		[TypeConverter(typeof(ElementSortModesTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public ElementSortModes ElementSortMode
		{
			get => InseldarstellungIterationController?.ElementSortMode ?? ElementSortModes.NoSort;
			set
			{
				if (InseldarstellungIterationController != null)
					InseldarstellungIterationController.ElementSortMode = value;
			}
		}


		[CategoryRes("Ausgabeoptionen", 1)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.Verzeichnisstruktur), Order = 51,
					   Condition = nameof(ShowFileOutputOptionGeb))]
		[TypeConverter(typeof(FileOutputOptionsConverter))]
		public FileOutputOptions FileOutputOptionGeb
		{
			get
			{
				// FlatFolder is returned when the controller is not an
				// EMInseldarstellungIterationController, and the setter then ignores the value.
				var iterationController = ReportIterationController as EMInseldarstellungIterationController;
				if (iterationController != null)
				{
					return iterationController.FileOutputOption;
				}
				return FileOutputOptions.FlatFolder;
			}
			set
			{
				var iterationController = ReportIterationController as EMInseldarstellungIterationController;
				if (iterationController != null)
				{
					iterationController.FileOutputOption = value;
				}
			}
		}

		/// <summary>
		/// Geb and Kombi expose the same FileOutputOptions for different controller types, each
		/// with its own converter and Condition.
		/// </summary>
		bool ShowFileOutputOptionKombi => (ReportIterationController is EMCombinedIterationController);

		[CategoryRes("Ausgabeoptionen", 1)]
		[LTPropertyRes(nameof(ReportPropertyPages_Resources.Verzeichnisstruktur), Order = 50,
					   Condition = nameof(ShowFileOutputOptionKombi))]
		[TypeConverter(typeof(FileOutputOptionsConverterKombi))]
		public FileOutputOptions FileOutputOptionKombi
		{
			get
			{
				var iterationController = ReportIterationController as EMCombinedIterationController;
				if (iterationController != null)
				{
					return iterationController.FileOutputOption;
				}
				return FileOutputOptions.FlatFolder;
			}
			set
			{
				var iterationController = ReportIterationController as EMCombinedIterationController;
				if (iterationController != null)
				{
					iterationController.FileOutputOption = value;
				}
			}
		}

		#region ICommitablePage implementation
		bool ICommitablePage.Commit()
		{
			// After a commit, switching UseEinheitsklassifizierung off no longer queues the hint
			// for this instance.
			m_bHinweisGezeigt = true;
			return true;
		}
		bool ICommitablePage.HasModifications()
		{
			// Edits go straight into the controller, so this page never reports pending
			// modifications.
			return false;
		}
		public event EventHandler HasModificationsChanged;
		#endregion
	}
}
