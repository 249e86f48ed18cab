/*
 * Edits line-width values by handing each call to one of three inner editors, picked by the unit
 * of the edited owners. These are a points editor, the same editor type set to meters on the
 * earth, and a coordinates editor. The inner editors are created lazily per LineWidthEditor
 * instance through virtual factory methods that subclasses can replace. EditValue follows the
 * converter's edit-unit logic: it scales the value into a preferred unit, lets the inner editor
 * run, and scales the result back.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

using BriveVik.Common.TypeEditors;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Design;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles.UI
{
	public class LineWidthEditor : LTTypeEditor
	{
		LineWidthEditorPt _instancePt;
		LineWidthEditorPt _instanceM;
		LineWidthEditorCoordinates _instanceCoords;


		public LineWidthEditor()
			: base()
		{
		}

		protected virtual bool Treat0AsHaarline
		{
			get { return false; }
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			var editor = GetEditor(context);
			return editor.GetPaintValueSupported(context);
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			var editor = GetEditor(e.Context);
			editor.PaintValue(e);
		}

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			var editor = GetEditor(context);
			return editor.GetEditStyle(context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Example with factor 2.5: a stored 4 is shown as 10, and picking 12 in the editor
			// returns 12 / 2.5 = 4.8.
			if (LineWidthConverterHelper.ConvertToEditUnitPoints(context))
			{
				// As in the meters path, the hairline flag is set on the points editor here.
				var editor = GetEditor(Units.pt);
				ApplyRepresentationOf0(editor, context);
				var factorToPoints = LineWidthConverterHelper.GetFactorToPoints(context);
				var editValue = LineWidthConverterHelper.ScaleValue(value,factorToPoints, LineWidthConverterHelper.RelevantDigitsPoints);
				var result = editor.EditValue(context, provider, editValue);
				var resultScaled = LineWidthConverterHelper.ScaleValue(result, 1 / factorToPoints, LineWidthConverterHelper.RelevantDigitsPoints);
				return resultScaled;
			}

			if (LineWidthConverterHelper.ConvertToEditUnitMetersOnEarth(context))
			{
				var editor = GetEditor(Units.mEarth);
				ApplyRepresentationOf0(editor, context);

				var factorToMeters = LineWidthConverterHelper.GetFactorToMetersOnEarth(context);
				var editValue = LineWidthConverterHelper.ScaleValue(value, factorToMeters, LineWidthConverterHelper.RelevantDigitsMetersOnEarth);
				var result = editor.EditValue(context, provider, editValue);
				var resultScaled = LineWidthConverterHelper.ScaleValue(result, 1 / factorToMeters, LineWidthConverterHelper.RelevantDigitsMetersOnEarth);
				return resultScaled;
			}

			{
				// No edit-unit switch applies, so the editor for the stored unit gets the value
				// unchanged.
				var editor = GetEditor(context);
				return editor.EditValue(context, provider, value);
			}
		}

		private static void ApplyRepresentationOf0(LTTypeEditor typeConverter, ITypeDescriptorContext context)
		{
			// Both the points and the meters editor are LineWidthEditorPt, so both take the
			// hairline flag; the coordinates editor does not.
			if (typeConverter is LineWidthEditorPt widthEditor)
			{
				widthEditor.Treat0AsHaarline =
					LineWidthConverterHelper.Treat0AsHaarlinie(context);
			}
		}

		public override bool IsDropDownResizable
		{
			get
			{
				var editor = GetEditor(context: null);
				return editor.IsDropDownResizable;
			}
		}

		protected virtual LineWidthEditorPt CreateEditorForMetricWidth()
		{
			return new LineWidthEditorPt();
		}

		protected virtual LineWidthEditorPt CreateEditorForEarthBoundWidth()
		{
			// Reuses the points editor class with the measurement unit switched to meters on the
			// earth.
			return new LineWidthEditorPt()
			{
				MeasurementUnit = MetricUnit.mEarth
			};
		}

		protected virtual LineWidthEditorCoordinates CreateEditorForCoordinatesWidth()
		{
			return new LineWidthEditorCoordinates();
		}

		public static Units GetUnit(ITypeDescriptorContext context)
		{
			return LineWidthConverterHelper.GetUnit(context);
		}

		public LTTypeEditor GetEditor(ITypeDescriptorContext context)
		{
			var unit = GetUnit(context);
			var result = GetEditor(unit);
			// The flag is reapplied on every lookup because the cached editors are reused across
			// contexts with different attributes.
			ApplyRepresentationOf0(result, context);
			return result;
		}

		public LTTypeEditor GetEditor(Units unit)
		{
			// All three editors are created together on the first lookup and kept for the lifetime
			// of this instance.
			if (_instancePt == null)
			{
				_instancePt = CreateEditorForMetricWidth();
			}
			if (_instanceM == null)
			{
				_instanceM = CreateEditorForEarthBoundWidth();
			}
			if (_instanceCoords == null)
			{
				_instanceCoords = CreateEditorForCoordinatesWidth();
			}

			LTTypeEditor result = null;
			switch (unit)
			{
				case Units.pt:
					result = _instancePt;
						break;
				case Units.mEarth:
					result = _instanceM;
						break;
				case Units.Coordinates:
					result = _instanceCoords;
						break;
						// hier assert; switch-Anweisung muss erweitert werden
					default:
						// Any other unit, such as NotDefined for a mixed selection, asserts and
						// falls back to the points editor.
						TraceHelper.Assert(false);
						result = _instancePt;
						break;
			}

			return result;
		}


		/// <summary>
		/// Editor for coordinate widths that keeps the base editor's behaviour unchanged.
		/// </summary>
		public class LineWidthEditorCoordinates : LTTypeEditor
		{
			public LineWidthEditorCoordinates()
			{
			}
		}
	}
}
