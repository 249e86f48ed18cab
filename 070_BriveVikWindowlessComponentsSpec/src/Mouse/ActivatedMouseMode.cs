/*
 * Base for mouse modes that are switched on and off as a pair: a subclass calls ActivateMode to
 * begin and DeactivateMode to end, and the Active flag records which state it is in. The
 * ActivationBehaviour bits decide whether activation also shows auxiliaries and captures the
 * host's mouse, and deactivation undoes that same set, so the bits should stay unchanged while the
 * mode is active.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using BriveVik.Drawing;
using BriveVik.Drawing.Skia;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
	public abstract class ActivatedMouseMode : BaseMouseMode
	{
		[Flags]
		protected enum ActivationBehaviours
		{
			DisplayAuxiliaries = 1 << 0,
			CaptureHost = 1 << 1,

			/// <summary>
			/// kombiniertes Flag
			/// </summary>
			All = 0xFFFFFFF
		}

		protected ActivationBehaviours ActivationBehaviour { get; set; } = ActivationBehaviours.All;

		public ActivatedMouseMode( WindowlessHostControl c ) : base( c )
		{
		}

		public bool Active { get; private set; }

		public string ModeHint { get; set; }
		public void ShowModeHint()
		{
			// Nothing is reported unless a hint is set and the mode itself implements
			// IStatusReporter.
			if( !string.IsNullOrEmpty( ModeHint  ) )
			{
				if( this is IStatusReporter sr  )
				{
					sr.StatusReportCallback?.SetStatus( ModeHint, null );
				}
			}
		}

		protected void ActivateMode()
		{
			// Activation must not repeat; each ActivateMode needs a DeactivateMode before the next
			// one.
			TraceHelper.Assert( Active == false );
			Active = true;
			ShowModeHint();
			if( ( ActivationBehaviour & ActivationBehaviours.DisplayAuxiliaries ) == ActivationBehaviours.DisplayAuxiliaries )
			{
				StartDisplayAuxiliaries();
				UpdateView();
			}

			if( ( ActivationBehaviour & ActivationBehaviours.CaptureHost ) == ActivationBehaviours.CaptureHost )
			{
				Host.Capture = true;
			}
		}

		protected void DeactivateMode()
		{
			TraceHelper.Assert( Active );
			Active = false;
			// The status line is cleared only when a hint could have been shown by activation.
			if( !string.IsNullOrEmpty( ModeHint  ) )
			{
				if( this is IStatusReporter sr  )
				{
					sr.StatusReportCallback?.SetStatus( string.Empty, null );
				}
			}
			if( ( ActivationBehaviour & ActivationBehaviours.DisplayAuxiliaries ) == ActivationBehaviours.DisplayAuxiliaries )
			{
				StopDisplayAuxiliaries();
			}

			if( ( ActivationBehaviour & ActivationBehaviours.CaptureHost ) == ActivationBehaviours.CaptureHost )
			{
				Host.Capture = false;
			}
		}
	}
}
