using System.Diagnostics;

namespace System.Windows.Forms
{

	/// <summary>
	/// Eine UserControl für die Verwendung im Visual Designer ähnlich einem Dialog.
	/// Die Defaulteinstellung für die <see cref="UserControl.AutoScaleMode"/> ist 
	/// AutoScaledMode.Font wie bei WinForms-Dialogen üblich
	/// </summary>
	public class AutoScaleUserControl : UserControl
    {
		/// <summary>
		/// Konstruktor
		/// </summary>
		public AutoScaleUserControl()
		{
			// InitializeComponent reads the virtual DefaultAutoScaleMode, so a derived override
			// runs before the derived constructor body and must not rely on that class's fields.
			InitializeComponent();
			// A mismatch is only reported through TraceHelper; the mode is left as it is.
			if (AutoScaleMode != DefaultAutoScaleMode)
			{
				BriveVik.Common.Logging.TraceHelper
					.Assert("Hat der Designer den AutoscaleMode von DefaltAutoScaleMode auf etwas anderes gestellt?", false);
			}
		}

		/// <summary>
		/// Gibt den AutoScaleMode an, der default für dieses Control verwendet werden sollte.
		/// i.d.R. der Wert von AutoScaleMode.Font. Soll dieser nicht verwendet werden, so 
		/// überschreibt die abgeleitete Klasse diese Eigenschaft selbst.
		/// </summary>
		protected virtual AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Font;

		/// <summary>
		/// Diese Methode muss von der abgeleiteten Klasse in den Konstruktor aufgerufen 
		/// werden, wenn die Klasse selbst AutoScaleMode.Font verwenden will.
		/// </summary>
		protected void ApplyAutoScaleModeFont()
		{
			BriveVik.Common.Logging.TraceHelper
				.Assert(AutoScaleMode != AutoScaleMode.Font, false);
            // Layout stays suspended while dimensions and mode change, and ResumeLayout(false)
            // forces no immediate layout pass.
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Trace.TraceInformation($"AutoScale für {GetType().Name} mit Faktor {AutoScaleFactor}");
            this.ResumeLayout(false);
			// Runs after layout is resumed, so overrides see the new scaling settings.
			OnAutoScaleModeFontApplied();
		}

		/// <summary>
		/// Helfer um die ApplyAutoScaleModeFont nur auszuführen, wenn die Methode
		/// in der eigenen Implementierung angezogen wird, nicht vom Designer bspw.
		/// </summary>
		/// <param name="callingClassDef"></param>
		protected void ApplyAutoScaleModeFont(Type callingClassDef)
		{
			// This must be an exact type match. Only the call made with the most derived type
			// applies, so a base class passing its own type is skipped for derived instances.
			if (GetType() == callingClassDef)
			{
				ApplyAutoScaleModeFont();
			}
		}

		/// <summary>
		/// Wird aufgerufen, nachdem <see cref="ApplyAutoScaleModeFont()"/> ausgeführt wurde.
		/// So können die abgeleiteten Controls darauf reagieren.
		/// </summary>
		protected virtual void OnAutoScaleModeFontApplied()
		{
			
		}

		/// <inheritdoc />
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
		
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = DefaultAutoScaleMode;
			this.Name = "AutoScaleUserControl";
			this.ResumeLayout(false);
		}
	}
}
