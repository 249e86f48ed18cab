/*
 * Lets the user choose a neighbourhood around a point and selects the map objects inside it.
 * PageUmgebungSettings is a wizard page for the kind of range (straight-line radius, road distance
 * or travel time) and its value. It converts the entered value when the kind changes and restricts
 * the choice to straight line unless extended options are allowed. AskUmgebungSettings shows the
 * page in a dialog and returns its result. UmgebungSelectionMode asks for the range through its
 * radius event and selects inside a circle at once for straight line. For the other kinds it
 * starts an isoline calculation and selects inside the largest polygon when that completes.
 */
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents;
using BriveVik.Geometry;
using System.ComponentModel;
using System;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Services;
using BriveVik.Services;
using System.Threading;
using BriveVik.GeocoderService.Models.Common.Transportation;

namespace BriveVik.Easymap.Controls.MapView_.MouseModes.UmgebungSelectionMode
{
	/// <summary>
	/// SelectionMode casts the combo index to this enum, so the values must keep the order of the
	/// three combo items.
	/// </summary>
	public enum UmgebungSelectionModeTypes
	{
		/// <summary>
		/// Umgebungssuche über den Luftlinienradius.
		/// </summary>
		Luftlinie,

		/// <summary>
		/// Umgebungssuche über die Strasseentfernung.
		/// </summary>
		Strassenentfernung,

		/// <summary>
		/// Umgebungssuche über die Fahrzeit.
		/// </summary>
		Fahrzeit
	}

	/// <summary>
	/// Diese Klasse ist die Standardseite im Wizard Eingabe, welche der Benutzer sieht wenn er eine Umgebung selektiert
	/// </summary>
	public partial class PageUmgebungSettings : WizardPage
	{
		private bool _allowExtendedOptions;
		/// <summary>
		/// Kind whose units the current Range is in; the change handler converts the value from
		/// this kind to the newly chosen one.
		/// </summary>
		private UmgebungSelectionModeTypes PreviousSelectionMode { get; set; }

		/// <summary>
		/// Erstellt eine neue Instanz von <see cref="PageUmgebungSettings"/>.
		/// </summary>
		public PageUmgebungSettings()
		{
			InitializeComponent();
			PreviousSelectionMode = UmgebungSelectionModeTypes.Luftlinie;
			// Selecting the first item, Luftlinie, runs the change handler once, which gives the
			// value box its distance converter.
			if( comboBoxModus.Items.Count>0 )
			{
				comboBoxModus.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Wenn der anwender die Umgebungsart wählt
		/// </summary>
		private void comboBoxModus_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Without extended options, any other kind is forced back to Luftlinie. That
			// assignment re-enters this handler, and the conversion then happens there.
			if(!AllowExtendedOptions && SelectionMode != UmgebungSelectionModeTypes.Luftlinie)
			{
				SelectionMode = UmgebungSelectionModeTypes.Luftlinie;
				return;
			}
			
			// The old value is read before the converter changes, then converted between range
			// types: Luftlinie and Strassenentfernung both map to Distance, and only Fahrzeit maps
			// to Time.
			float oldRange = Range;
			textBoxValue.TypeConverter = GetTypeConverter();
			Range = (float)RangeValueConversion.ConvertRange(oldRange, ToRangeType(PreviousSelectionMode), ToRangeType(SelectionMode));
			PreviousSelectionMode = SelectionMode;
		}

		private static RangeTypes ToRangeType(UmgebungSelectionModeTypes m)
		{
			if( m == UmgebungSelectionModeTypes.Fahrzeit )
				return RangeTypes.Time;
			return RangeTypes.Distance;
		}

		/// <summary>
		/// Selektionsmodus der Umgebungssuche.
		/// </summary>
		public UmgebungSelectionModeTypes SelectionMode
		{
			get { return (UmgebungSelectionModeTypes)comboBoxModus.SelectedIndex; }
			set { comboBoxModus.SelectedIndex = (int)value; }
		}

		/// <summary>
		/// Abstand zur Mitte der Selektion in Metern bzw. Fahrzeit in Minuten abhängig vom Selektionsmodus.
		/// </summary>
		public float Range
		{
			// An empty box holds a null Value, which Convert.ToSingle turns into 0.
			get { return Convert.ToSingle(textBoxValue.Value); }
			set { textBoxValue.Value = value; }
		}

		/// <summary>
		/// Bestimmt ob die erweiterten Einstellungen freigegeben sind.
		/// </summary>
		public bool AllowExtendedOptions
		{
			get { return _allowExtendedOptions; }
			set { _allowExtendedOptions = value; }
		}

		private void ComboBoxModus_ItemEnabledRequested(object sender, object item, out bool enabled)
		{
			if(AllowExtendedOptions)
			{
				enabled = true;
			}
			else
			{
				// Unless extended options are allowed, only index 0, Luftlinie, is enabled.
				enabled = comboBoxModus.Items.IndexOf(item) <= (int)UmgebungSelectionModeTypes.Luftlinie;
			}
		}

		private TypeConverter GetTypeConverter()
		{
			var ix = comboBoxModus.SelectedIndex;
			if(ix == (int)UmgebungSelectionModeTypes.Fahrzeit)
			{
				// Travel time gets a time converter; both distance kinds share the size converter.
				return new TimeSpanConverterSecondsButShowMinutes();
			}
			return new SizeFloatConverterMButShowKm();
		}

		public static UmgebungSettings AskUmgebungSettings(IWin32Window owner, UmgebungSettings settings, bool allowExtendedOptions)
		{
			var wizard = new WizardDialog();
			wizard.WizardMode = WizardModes.Input;
			wizard.Title = InsertNewObjectMode_Resources.MarkierenInUmgebungTitle;
			wizard.ShowCaptionBar = false;
			wizard.Size = new System.Drawing.Size(HighDPIExtensionMethods.GetDpiAware((System.Windows.Forms.Control)null, 290), HighDPIExtensionMethods.GetDpiAware((System.Windows.Forms.Control)null, 210));
			var page = new PageUmgebungSettings();
			wizard.Pages.Add(page);
			// AllowExtendedOptions is set before SelectionMode, because otherwise the change
			// handler would force the kind back to Luftlinie. Range is set after SelectionMode so
			// the handler's conversion doesn't alter the given value.
			page.AllowExtendedOptions = allowExtendedOptions;
			if(null != settings)
			{
				page.SelectionMode = settings.SelectionMode;
				page.Range = settings.Range;
			}
			// Any result other than OK returns null; the dialog is disposed on both paths.
			if(DialogResult.OK != wizard.ShowDialog(owner))
			{
				wizard.Dispose();
				return null;
			}
			var result = new UmgebungSettings { Range = page.Range, SelectionMode = page.SelectionMode};
			wizard.Dispose();
			return result;
		}
	}

	public class UmgebungSettings
	{
		public UmgebungSelectionModeTypes SelectionMode { get; set; }

		public float Range { get; set; }
	}

	internal class UmgebungSelectionMode : CircularSelectionMode
	{
		public class UmgebungRequestedEventArgs : RadiusRequestedEventArgs
		{
			public UmgebungSelectionModeTypes SelectionType { get; set; }
		}

		private CancellationTokenSource _TokenSource;
		public UmgebungSelectionMode(WindowlessHostControl c) : base(c)
		{
		}

		protected override PolygonF AskSelectionPolygon(GeographicArea ga, PointF fptMitte)
		{
			// A null polygon means no selection, both here and for a cancelled request.
			if (ga == null)
			{
				return null;
			}
			var args = new UmgebungRequestedEventArgs();
			RaiseRadiusRequested(args);
			if (args.Cancel)
			{
				return null;
			}
			// Straight line is answered at once with a circle of the requested radius.
			if (args.SelectionType == UmgebungSelectionModeTypes.Luftlinie)
			{
				return GetUmkreisPolygon(ga, fptMitte, args.Radius);
			}
			if (!IsolineCalculation.Instance.IsAvailable)
			{
				return PolygonF.Empty;
			}
			if (_TokenSource == null)
			{
				_TokenSource = new CancellationTokenSource();
			}
			else
			{
				// Cancels any isoline request still running. The cancelled source is replaced,
				// so the next request gets a fresh token.
				_TokenSource.Cancel();
				_TokenSource = new CancellationTokenSource();
			}
			SelectAsync(ga, fptMitte, args);
			// The empty polygon makes the synchronous selection find nothing; SelectAsync selects
			// later, once the isoline arrives.
			return PolygonF.Empty;
		}

		private async void SelectAsync(GeographicArea ga, PointF fptMitte, UmgebungRequestedEventArgs args)
		{
			if (_TokenSource == null)
			{
				_TokenSource = new CancellationTokenSource();
			}
			if (!IsolineCalculation.Instance.IsAvailable)
			{
				return;
			}
			// Time unless road distance is asked for; Luftlinie never reaches here because
			// AskSelectionPolygon returns earlier for it.
			RangeTypes type = RangeTypes.Time;
			if (args.SelectionType == UmgebungSelectionModeTypes.Strassenentfernung)
			{
				type = RangeTypes.Distance;
			}
			// The isoline service gets the centre in the area's own coordinates, undoing the
			// composite transform.
			var centerPt = ga.InverseCompositeTransform.TransformPoint(fptMitte);
			var dlgBitteWarten = new PleaseWait(Host);
			// The token is read now, so when a later request cancels this source, this task stops.
			var isoLineTask = IsolineCalculation.Instance.CalcIsolineAsync(centerPt, ga.ProjectionSettings, args.Radius, type, _TokenSource.Token);
			try
			{
				await isoLineTask;
			}
			catch (OperationCanceledException)
			{
				// A request cancelled by a newer one ends without a report.
				return;
			}
			catch (Exception ex)
			{
				BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
				return;
			}
			finally
			{
				// The wait dialog closes on every outcome, including cancellation and errors.
				dlgBitteWarten.Dispose();
			}
			var isoLine = isoLineTask.Result;
			// The host and the area may have gone away during the await.
			if (Host.IsDisposed || ga.Deleted)
			{
				return;
			}
			if(isoLine != null && !isoLine.IsEmpty)
			{
				// Only the largest polygon is used, moved by the composite transform back into the
				// space that fptMitte came from.
				var line = isoLine.BiggestPolygon.Transform(ga.CompositeTransform);
				try
				{
					SelectionHelper.SelectInPolygon(Host, line, GetInPolygonHandler, ProgressReporterEx);
				}
				catch(Exception ex)
				{
					BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
				}
			}
		}
	}

	/// <summary>
	/// Distinct from the nested class of the same name. Inside UmgebungSelectionMode the nested one
	/// is used, and it carries SelectionType rather than SelectionModeType.
	/// </summary>
	public class UmgebungRequestedEventArgs : CircularSelectionMode.RadiusRequestedEventArgs
	{
		public UmgebungSelectionModeTypes SelectionModeType { get; set; }
	}
}
