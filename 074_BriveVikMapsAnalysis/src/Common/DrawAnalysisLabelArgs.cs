/*
 * Holds the per-object settings for measuring or drawing an analysis label. One constructor builds
 * a measure-only instance with no graphics and an explicit transform; the other draws on a real
 * graphics object and copies its current transform. The object index, bounds, padding, anchor and
 * signature scale are stored the same way in both.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Argumentobjekt für das Zeichnen von Labels
	/// </summary>
	public class DrawAnalysisLabelArgs : DrawArgs
	{
		/// <summary>
		/// The parameterless form has neither graphics nor a real styling context, so it only fits
		/// callers that read plain values; it also sets the scale to 1 to match the declared
		/// default.
		/// </summary>
		public DrawAnalysisLabelArgs()
			: base(null, StylingContextExtensions.CreateDummyContext())
		{
			SignatureAdaptionScale = 1;
		}

		public DrawAnalysisLabelArgs(int objectIndex, IStylingContext displayContext,
			Matrix graphicsTransform, Func<WindowlessComponent, Matrix> getTransformToOtherComponent,
			RectangleF objectBounds, float maxLabelPadding, AnchorStylesExt labellingAnchor, float signatureAdaptionScale)
			: base(null, displayContext) // MeasureOnly = true = ignores graphics
		{
			ObjectIndex = objectIndex;
			// With no graphics passed to the base, MeasureOnly must be true so consumers measure
			// rather than draw.
			MeasureOnly = true;

			GraphicsTransform = graphicsTransform;
			GetTransformToOtherComponent = getTransformToOtherComponent;
			ObjectBounds = objectBounds;
			MaxLabelPadding = maxLabelPadding;
			LabellingAnchor = labellingAnchor;

			SignatureAdaptionScale = signatureAdaptionScale;
		}

		public DrawAnalysisLabelArgs(int objectIndex, IGraphics graphics, IStylingContext displayContext,
			Func<WindowlessComponent, Matrix> getTransformToOtherComponent,
			RectangleF objectBounds, float maxLabelPadding, AnchorStylesExt labellingAnchor, float signatureAdaptionScale)
			: base(graphics, displayContext) // Measure only = false -> uses graphics
		{
			ObjectIndex = objectIndex;
			MeasureOnly = false;

			// The transform is read from graphics, so this constructor needs a non-null graphics
			// object; it records the transform in effect at construction and does not follow later
			// changes.
			GraphicsTransform = graphics.Transform;
			GetTransformToOtherComponent = getTransformToOtherComponent;
			ObjectBounds = objectBounds;
			MaxLabelPadding = maxLabelPadding;
			LabellingAnchor = labellingAnchor;

			SignatureAdaptionScale = signatureAdaptionScale;
		}

		/// <summary>
		/// Objektnummer
		/// </summary>
		public int ObjectIndex { get; set; }

		/// <summary>
		/// gibt an, ob nur gemessen wird, oder tatsächlich gezeichnet werden soll
		/// </summary>
		public bool MeasureOnly { get; set; }

		public Matrix GraphicsTransform { get; set; }

		/// <summary>
		/// Callback that yields the matrix mapping into another windowless component's coordinate
		/// space, kept for label placement across components.
		/// </summary>
		public Func<WindowlessComponent, Matrix> GetTransformToOtherComponent { get; set; }

		public RectangleF ObjectBounds { get; set; }

		public float MaxLabelPadding { get; set; }

		public AnchorStylesExt LabellingAnchor { get; set; }

		/// <summary>
		/// scale factor for m2m-edges and points
		/// </summary>
		[System.ComponentModel.DefaultValue(1f)]
		public float SignatureAdaptionScale { get; set; }
	}
}
