/*
 * Adapts the percent slider to edit transparency. The slider value is exposed as a rounded
 * integer, and transparency subscriptions are forwarded to the slider's value event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	[ToolboxItem( false )]
	public class TransparencSlider : PercentSlider
	{
		public TransparencSlider()
		{
			// The range is reversed: the minimum end means 255 and the maximum end means 0, which
			// the default values below match.
			ValueMinimum = 255;
			ValueMaximum = 0;
		}


		[DefaultValue( 0f )]
		public new float ValueMaximum
		{
			get
			{
				return base.ValueMaximum;
			}
			set
			{
				base.ValueMaximum = value;
			}
		}


		[DefaultValue( 255f )]
		public new float ValueMinimum
		{
			get
			{
				return base.ValueMinimum;
			}
			set
			{
				base.ValueMinimum = value;
			}
		}


		public new Int32 Transparency
		{
			get
			{
				// The float value is rounded, so a slider value of 12.6 yields 13.
				return ( Int32 )Math.Round( Value );
			}
			set
			{
				Value = value;
			}
		}


		public new event EventHandler TransparencyChanged
		{
			add
			{
				ValueChanged += value;
			}
			remove
			{
				ValueChanged -= value;
			}
		}
	}
}
