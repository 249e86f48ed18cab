/*
 * Edit page built on EditCtrl that hands the base class a CloneTyped copy of each classification
 * it receives, and sets font-based autoscaling in its constructor.
 */
using System;
using BriveVik.Classify.Helper;
using BriveVik.Classify.WinForms.UI;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	internal class KlassifizierteKlassifizierungCtrl : EditCtrl, IEditKlassifizierungPage
	{
		public KlassifizierteKlassifizierungCtrl()
		{
			this.ApplyAutoScaleModeFont(typeof(KlassifizierteKlassifizierungCtrl));
		}

		protected override void InternalSetKlassifizierung(Klassifizierung value)
		{
			Klassifizierung val2 = value.CloneTyped();
			base.InternalSetKlassifizierung(val2);
		}
	}
}
