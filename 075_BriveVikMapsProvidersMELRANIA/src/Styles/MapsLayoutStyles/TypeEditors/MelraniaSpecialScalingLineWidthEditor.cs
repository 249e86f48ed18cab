/*
 * Edits line widths of a LinearStyle. When UseMelraniaCompatibleScaling is off, everything falls
 * back to LineWidthEditor. When it is on, the value is scaled into points with the geography's
 * GetKoein factor, edited by a point editor from CreateEditorForMetricWidth, and scaled back.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles.UI;
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.TypeEditors
{
	/// <summary>
	/// Line width editor that, for a LinearStyle using MELRANIA-compatible scaling, edits widths in
	/// points converted from coordinate units.
	/// </summary>
	public class MelraniaSpecialScalingLineWidthEditor : LineWidthEditor
	{
		/// <summary>
		/// Created lazily and reused, with its point-editor factory bound to this editor's
		/// CreateEditorForMetricWidth.
		/// </summary>
		private MelraniaSpecialScalingLineWidthEditorCoordinates _coordEditor;

		public MelraniaSpecialScalingLineWidthEditor() { }

		protected override LineWidthEditorCoordinates CreateEditorForCoordinatesWidth()
		{
			if (_coordEditor == null)
			{
				_coordEditor = new MelraniaSpecialScalingLineWidthEditorCoordinates();
				_coordEditor.LineWidthEditorPtFactory = CreateEditorForMetricWidth;
			}
			return _coordEditor;
		}

		private static bool UsesMelraniaCompatibleScaling(ITypeDescriptorContext context)
		{
			// Any owner that isn't a LinearStyle counts as not using compatible scaling.
			LinearStyle ls = context.GetPropertyOwner() as LinearStyle;
			if (ls == null) return false;
			return ls.UseMelraniaCompatibleScaling;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (!UsesMelraniaCompatibleScaling(context))
				return base.EditValue(context, provider, value);

			LTTypeEditor editor = GetEditor(context);
			return editor.EditValue(context, provider, value);
		}


		protected class MelraniaSpecialScalingLineWidthEditorCoordinates : LineWidthEditorCoordinates
		{
			public MelraniaSpecialScalingLineWidthEditorCoordinates() { }

			public Func<LineWidthEditorPt> LineWidthEditorPtFactory { get; set; }

			public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				// Always a drop-down, whatever the base class returns.
				return LTTypeEditorEditStyle.DropDown;
			}

			private float GetCoordinatesPerMeter(ITypeDescriptorContext context)
			{
				// Reads context.Instance, while the scaling check reads GetPropertyOwner. It falls
				// back to 1 when there is no LinearStyle or no MGeographie, leaving only the
				// points factor.
				LinearStyle ls = context.Instance as LinearStyle;
				if (ls == null) return 1f;
				
				MGeographie geo = ls.GetService<MGeographie>();
				return geo != null? geo.GetKoein() : 1f;
			}

			public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
			{
				if (!UsesMelraniaCompatibleScaling(context))
					return base.EditValue(context, provider, value);

				LineWidthEditorPt editor = LineWidthEditorPtFactory();
				// Set on every fresh editor returned by the factory.
				editor.Treat0AsHaarline = true;
				float coordsPerMeter = GetCoordinatesPerMeter(context);
				float factorToPoints = LineWidthConverterHelper.GetFactorToPoints(context);
				// The value is multiplied by the points factor times coordinates per metre and
				// divided back after editing, both times with 2 as ScaleValue's third argument.
				// For example, a points factor of 2.835 and GetKoein 1000 give 2835, so a width of
				// 0.002 is edited as 5.67.
				factorToPoints *= coordsPerMeter;
				object valueForMetricEditor = LineWidthConverterHelper.ScaleValue(value, factorToPoints, 2);
				object editedValue = (editor as LTTypeEditor).EditValue(context, provider, valueForMetricEditor);
				object result = LineWidthConverterHelper.ScaleValue(editedValue, 1.0f / factorToPoints, 2);
				return result;
			}

		}

	}
}
