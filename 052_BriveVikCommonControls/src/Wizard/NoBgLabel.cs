using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard
{
	/// <summary>
	/// PseudoTransparente label, die Hintergrund per Sonderregeln unterstützt
	/// </summary>
	public class NoBgLabel : Label
	{
		/// <summary>
		/// CTOR
		/// </summary>
		public NoBgLabel()
			: base()
		{
			// Diese Einstellung kann bei Bedarf auf true umgestellt werden, falls 
			// klappt, wenn man nicht den Quellcode editoeren wil
			// QUELLE: http://stackoverflow.com/questions/178250/make-a-control-truly-transparent-in-winforms
			this.DoubleBuffered = false;
			
			this.SetStyle(ControlStyles.UserPaint, true);
			// Opaque stops the framework from erasing the background, which would otherwise hide
			// what lies behind.
			this.SetStyle(ControlStyles.Opaque, true);
			
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
		}
		
		// QUELLE:	http://www.wiseowl.co.uk/blog/s182/261.htm
		//			oder https://msdn.microsoft.com/de-de/library/system.windows.forms.control.createparams
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Sets only the transparent extended style and keeps all other styles of the base
				// label.
				createParams.ExStyle |= 0x00000020; // WS_EX_TRANSPARENT
				return createParams;
			}
		}
		
		// QUELLE:	http://www.wiseowl.co.uk/blog/s182/261.htm
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
	}
}
