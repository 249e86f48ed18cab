/*
 * Command that restores the scale-dependent styles of an IScaleDependentStylesResetable; both
 * visibility and execution ask CanResetScaleDependentStyles, and the reference is released on
 * dispose.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Undo;
using BriveVik.Drawing.Skia;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using System.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
	public class CommandResetScaleRanges : Command
	{
		public static string CommandName = "GeographicLayer.ResetScaleRanges";
		private IScaleDependentStylesResetable m_gl;

		public CommandResetScaleRanges( IScaleDependentStylesResetable gl ) : base( CommandName, BriveVik.WindowlessComponents.Special.Properties.Resources.MaßstabsbereichWiederherstellen )
		{
			m_gl = gl;
			SupportsMultiselect = true;
		}

		protected override void Dispose( bool disposing )
		{
			// Dropping the reference keeps the disposed command from holding on to the layer.
			m_gl = null;
			base.Dispose( disposing );
		}

		public IScaleDependentStylesResetable Layer
		{
			get { return m_gl; }
		}

		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			base.OnUpdate( updateArgs );
			// Visible follows CanResetScaleDependentStyles; Enabled is left to the base update.
			Visible = m_gl.CanResetScaleDependentStyles();
		}
		protected override void OnExecute( CommandExecuteArgs executeArgs )
		{
			base.OnExecute( executeArgs );
			// Checked again at execution, since the state may have changed after the last update.
			if( m_gl.CanResetScaleDependentStyles() )
			{
				m_gl.ResetScaleDependentStyles();
			}
		}
	}
}
