/*
 * Holds the editable, XML-serialisable label-placement settings for line features and for point
 * features, and turns them into runtime placement option objects. Each template keeps scripted
 * expressions, which start as literals, next to a few plain values. CreatePlacementOptions
 * evaluates those expressions against a scripting context from the caller and copies the results
 * into a new options object. ReadXml registers a handler for each expression's element name, and
 * WriteXml writes each expression under that same name, so the names on both sides must stay in
 * step.
 */
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal.Helper;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates
{
	/// <summary>
	/// Template for placing labels along line geometry, with distances that Scale can resize.
	/// </summary>
	[DebuggerDisplay("Type={GetType()}")]
	internal class LinearLabelPlacementOptionsTemplate : LabelPlacementOptionsBaseTemplate
	{
		/// <summary>
		/// Backing fields for the three notifying properties below.
		/// </summary>
		BriveVik.Maps.Layout.LabelPlacement.AutoPlacementLocations _autoPlacementLocation;
		float _repeat;
		float _minimumFeatureLength;

		/// <summary>
		/// The expressions start as the literal 0. ReadXml fills these same objects in place,
		/// because the handlers are bound to their ReadXml methods and the setters are private.
		/// </summary>
		public ScriptingExpression<double> DisplacementXExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<double>(0);
		public ScriptingExpression<double> DisplacementYExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<double>(0);
		public ScriptingExpression<double> AnchorPointXExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<double>(0);
		public ScriptingExpression<double> AnchorPointYExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<double>(0);
		public ScriptingExpression<double> PerpendicularOffsetExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<double>(0);
		public ScriptingExpression<double> GapExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<double>(0);
		public ScriptingExpression<double> InitialGapExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<double>(0);

		public LinearLabelPlacementOptionsTemplate()
		{
		}

		/// <summary>
		/// Scales displacement, gap and initial gap expressions with both factors, but Repeat and
		/// MinimumFeatureLength with fakX only. For example, Repeat 100 with fakX 0.5 becomes 50.
		/// The assignments go through the setters, so each one raises change events. Anchor points
		/// are left alone, because they are fractions tested against 0.25 and 0.75 below.
		/// </summary>
		public override void Scale(float fakX, float fakY)
		{
			DisplacementXExpressionObject.Expression = Helper.GetScaledExpression(DisplacementXExpressionObject.Expression, fakX, fakY);
			DisplacementYExpressionObject.Expression = Helper.GetScaledExpression(DisplacementYExpressionObject.Expression, fakX, fakY);
			GapExpressionObject.Expression = Helper.GetScaledExpression(GapExpressionObject.Expression, fakX, fakY);
			InitialGapExpressionObject.Expression = Helper.GetScaledExpression(InitialGapExpressionObject.Expression, fakX, fakY);
			Repeat *= fakX;
			MinimumFeatureLength *= fakX;
		}

		public double PerpendicularOffsetInitialAmount { get; set; }

		public AutoPlacementLocations AutoPlacementLocation
		{
			get
			{
				return _autoPlacementLocation;
			}
			// Raises the changing and changed notifications around every assignment, even one that
			// stores the same value.
			set
			{
				RaisePropertyChangingEvent("AutoPlacementLocation");
				_autoPlacementLocation = value;
				RaisePropertyChangedEvent("AutoPlacementLocation");
			}
		}

		public float Repeat
		{
			get
			{
				return _repeat;
			}
			set
			{
				RaisePropertyChangingEvent("Repeat");
				_repeat = value;
				RaisePropertyChangedEvent("Repeat");
			}
		}

		public float MinimumFeatureLength
		{
			get
			{
				return _minimumFeatureLength;
			}
			set
			{
				RaisePropertyChangingEvent("MinimumFeatureLength");
				_minimumFeatureLength = value;
				RaisePropertyChangedEvent("MinimumFeatureLength");
			}
		}

		/// <summary>
		/// Builds a fresh LinearPlacementOptions on each call. Plain values are copied, the unit
		/// comes from the caller's style unit, and every expression is evaluated with EvalOrDefault
		/// against the given context, then narrowed from double to float.
		/// </summary>
		public LinearPlacementOptions CreatePlacementOptions(IStyleGeneratorScriptingContext scriptingContext, Units styleUnit)
		{
			var result = new LinearPlacementOptions();
			result.AutoPlacementLocation = AutoPlacementLocation;
			result.Repeat = Repeat;
			result.MinimumFeatureLength = MinimumFeatureLength;
			result.Unit = styleUnit;
			var displacementX = DisplacementXExpressionObject.EvalOrDefault(scriptingContext);
			var displacementY = DisplacementYExpressionObject.EvalOrDefault(scriptingContext);
			result.Displacement = new SizeF((float)displacementX, (float)displacementY);
			result.OffsetY = (float)PerpendicularOffsetExpressionObject.EvalOrDefault(scriptingContext);
			// The anchor point is read as fractions of the label box and reduced to anchor flags.
			// X below 0.25 gives Left and above 0.75 gives Right. Y below 0.25 gives Bottom and
			// above 0.75 gives Top, so Y counts upward. For example, (0.1, 0.9) gives Left|Top,
			// and (0.5, 0.5) stays None.
			var pointX = AnchorPointXExpressionObject.EvalOrDefault(scriptingContext);
			var pointY = AnchorPointYExpressionObject.EvalOrDefault(scriptingContext);
			var defaultAnchor = AnchorStyles.None;
			if (pointX < 0.25)
			{
				defaultAnchor |= AnchorStyles.Left;
			}
			if (pointX > 0.75)
			{
				defaultAnchor |= AnchorStyles.Right;
			}
			if (pointY < 0.25)
			{
				defaultAnchor |= AnchorStyles.Bottom;
			}
			if (pointY > 0.75)
			{
				defaultAnchor |= AnchorStyles.Top;
			}
			result.PreferredLabelPointAnchor = defaultAnchor;
			return result;
		}

		/// <summary>
		/// Plain attributes are read first, each with its current value as the fallback. All custom
		/// handlers are registered before ReadElements walks the child elements, and base.ReadXml
		/// is handed to that loop.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			var proxy = new LTXmlReaderHelper(reader);
			AutoPlacementLocation = proxy.GetEnumValue<AutoPlacementLocations>("AutoPlacementLocation", AutoPlacementLocation);
			Repeat = proxy.GetAttribute("Repeat", Repeat);
			proxy.AddCustomHandler(nameof(DisplacementXExpressionObject), DisplacementXExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(DisplacementYExpressionObject), DisplacementYExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(AnchorPointXExpressionObject), AnchorPointXExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(AnchorPointYExpressionObject), AnchorPointYExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(PerpendicularOffsetExpressionObject), PerpendicularOffsetExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(GapExpressionObject), GapExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(InitialGapExpressionObject), InitialGapExpressionObject.ReadXml);
			proxy.ReadElements(base.ReadXml);
		}

		/// <summary>
		/// Attributes must be written before any child content. That is why the enum and Repeat
		/// come before the base class output and the expression elements. Each expression is
		/// written under its property name, which ReadXml uses to find its handler again.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			var proxy = new LTXmlWriterHelper(writer);
			proxy.WriteEnumValue("AutoPlacementLocation", AutoPlacementLocation);
			proxy.WriteAttributeString("Repeat", Repeat);
			proxy.WriteBaseClass(base.WriteXml);
			Helper.WriteExpression(proxy, nameof(DisplacementXExpressionObject), DisplacementXExpressionObject);
			Helper.WriteExpression(proxy, nameof(DisplacementYExpressionObject), DisplacementYExpressionObject);
			Helper.WriteExpression(proxy, nameof(AnchorPointXExpressionObject), AnchorPointXExpressionObject);
			Helper.WriteExpression(proxy, nameof(AnchorPointYExpressionObject), AnchorPointYExpressionObject);
			Helper.WriteExpression(proxy, nameof(PerpendicularOffsetExpressionObject), PerpendicularOffsetExpressionObject);
			Helper.WriteExpression(proxy, nameof(GapExpressionObject), GapExpressionObject);
			Helper.WriteExpression(proxy, nameof(InitialGapExpressionObject), InitialGapExpressionObject);
		}
	}

	/// <summary>
	/// Template for automatic point-label placement. By default, conflict resolution is on, anchors
	/// are None, label distances are 0 and centring is off.
	/// </summary>
	[DebuggerDisplay("Type={GetType()}")]
	internal class PointLabelAutoplacementOptionsTemplate : LabelPlacementOptionsBaseTemplate
	{
		public ScriptingExpression<bool> DoConflictResolutionExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<bool>(true);
		internal ScriptingEnumExpression<AnchorStyles> AnchorPointXExpressionObject { get; private set; } = ScriptingEnumExpressionExtensions.CreateForLiteral<AnchorStyles>(AnchorStyles.None);
		internal ScriptingEnumExpression<AnchorStyles> AnchorPointYExpressionObject { get; private set; } = ScriptingEnumExpressionExtensions.CreateForLiteral<AnchorStyles>(AnchorStyles.None);
		internal StyleScriptingExpression<double> LabelDistanceXExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<double>(0);
		internal StyleScriptingExpression<double> LabelDistanceYExpressionObject { get; private set; } = StyleScriptingExpressionExtensions.CreateForLiteral<double>(0);
		public ScriptingExpression<bool> AllowCenterExpressionObject { get; private set; } = ScriptingExpressionExtensions.CreateForLiteral<bool>(false);

		public PointLabelAutoplacementOptionsTemplate()
		{
		}

		/// <summary>
		/// Does nothing, so label distances keep their values when a style is rescaled.
		/// </summary>
		public override void Scale(float fakX, float fakY)
		{
		}

		/// <summary>
		/// The X and Y anchor expressions each give AnchorStyles flags, which are OR-ed into one
		/// DefaultAnchor. For example, Left and Top give Left|Top. The label distances use Eval
		/// rather than EvalOrDefault and are narrowed to float for the SizeF.
		/// </summary>
		public PointLabelPlacementOptions CreatePlacementOptions(IStyleGeneratorScriptingContext scriptingContext)
		{
			var result = new PointLabelPlacementOptions();
			result.DefaultAnchor = AnchorPointXExpressionObject.Eval(scriptingContext) | AnchorPointYExpressionObject.Eval(scriptingContext);
			result.DoConflictResolution = DoConflictResolutionExpressionObject.EvalOrDefault(scriptingContext);
			result.AllowCenter = AllowCenterExpressionObject.EvalOrDefault(scriptingContext, true);
			var labelDistanceX = LabelDistanceXExpressionObject.Eval(scriptingContext);
			var labelDistanceY = LabelDistanceYExpressionObject.Eval(scriptingContext);
			result.LabelDistance = new SizeF((float)labelDistanceX, (float)labelDistanceY);
			return result;
		}

		/// <summary>
		/// This template has no attributes of its own, so only element handlers are registered
		/// before the base element loop runs.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			var proxy = new LTXmlReaderHelper(reader);
			proxy.AddCustomHandler(nameof(AnchorPointXExpressionObject), AnchorPointXExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(AnchorPointYExpressionObject), AnchorPointYExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(LabelDistanceXExpressionObject), LabelDistanceXExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(LabelDistanceYExpressionObject), LabelDistanceYExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(DoConflictResolutionExpressionObject), DoConflictResolutionExpressionObject.ReadXml);
			proxy.AddCustomHandler(nameof(AllowCenterExpressionObject), AllowCenterExpressionObject.ReadXml);
			proxy.ReadElements(base.ReadXml);
		}

		/// <summary>
		/// Base class content goes first, then one element per expression, named as ReadXml
		/// expects.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			var proxy = new LTXmlWriterHelper(writer);
			proxy.WriteBaseClass(base.WriteXml);
			Helper.WriteExpression(proxy, nameof(AnchorPointXExpressionObject), AnchorPointXExpressionObject);
			Helper.WriteExpression(proxy, nameof(AnchorPointYExpressionObject), AnchorPointYExpressionObject);
			Helper.WriteExpression(proxy, nameof(LabelDistanceXExpressionObject), LabelDistanceXExpressionObject);
			Helper.WriteExpression(proxy, nameof(LabelDistanceYExpressionObject), LabelDistanceYExpressionObject);
			Helper.WriteExpression(proxy, nameof(DoConflictResolutionExpressionObject), DoConflictResolutionExpressionObject);
			Helper.WriteExpression(proxy, nameof(AllowCenterExpressionObject), AllowCenterExpressionObject);
		}
	}
}
