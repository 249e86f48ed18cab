/*
 * One vector-tile feature as a fixed, non-editable virtual child component. The constructor checks
 * its inputs, derives a caption and a key, builds the drawable path and copies the layer metadata
 * and attributes. Location is the bounding box of the sensitive area. Hit testing uses that box as
 * a quick reject, then tests the polygon exactly. Point, text and unknown styles keep the default
 * selection frame. Other styles hatch the feature path, and fill it when closed, in device
 * coordinates, clipped to the parent's mask. Dispose releases the path result.
 */
using BriveVik.Common;
using BriveVik.Common.Attributes;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles.StyleSet;
using StyleSet = BriveVik.Maps.Layout.Styles.StyleSet;
using static BriveVik.Maps.VectorTiles.Graphics.Internal.VectorTileFeatureConversion;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Selektion;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.Linq;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[PreventNumbering]
	[DisallowUIChangeCaption]
	[Common.Hierarchy.HideNode]
	[System.ComponentModel.Editor(typeof(PropertyPageEditors.EMVectorTileFeatureComponentEditor), typeof(WinformsPropertyPageEditor))]
	public class EMVectorTileFeatureComponent : BriveVik.WindowlessComponents.Special.Predefined.VirtualChildComponent
	{
		public bool AllowPick
		{
			get;
			set;
		}= true;
		#region init logic
		public EMVectorTileFeatureComponent(string tileName, Maps.Providers.OgcApi.Tiles.VectorTiles.IVectorTileFeature feature, string matchedStyle, CoordinateTransformation mxToOutput, PolyPolygonF sensitiveArea)
		{
			#region param guard
			if (feature == null)
			{
				throw new ArgumentNullException("feature");
			}
			if (mxToOutput == null)
			{
				throw new ArgumentNullException("mxToOutput");
			}
			if (matchedStyle == null)
			{
				throw new ArgumentNullException(nameof(matchedStyle));
			}
			// sensitiveArea is only asserted, not thrown on; UpdateLocation just below reads its
			// BoundingBox.
			TraceHelper.Assert(sensitiveArea!=null);
			#endregion
			
			TileName = UrlPath.GetDisplay(tileName);
			MatrixToOutput = mxToOutput;
			MatchedStyle = matchedStyle;
			SensitiveArea = sensitiveArea;
			UpdateLocation();

			// Every attribute keyed "id" or "name", in any case, overwrites Caption, so the last
			// match in enumeration order wins; a null value gives a null caption.
			foreach (var item in feature.Attributes)
			{
				if (string.Equals(item.Key, "id", StringComparison.InvariantCultureIgnoreCase)
					|| string.Equals(item.Key, "name", StringComparison.InvariantCultureIgnoreCase)
				)
				{
					Caption = item.Value?.ToString();
				}
			}
			// Fallback caption: layer name, then ", value" for each "klasse" attribute. For
			// example, layer "roads" with klasse "A" gives "roads, A"; with no layer the result
			// starts with ", A".
			if (String.IsNullOrEmpty(Caption))
			{
				Caption = feature.Layer?.Name;
				foreach (var item in feature.Attributes)
				{
					if (string.Equals(item.Key, "klasse", StringComparison.InvariantCultureIgnoreCase))
					{
						Caption = Caption + ", " + item.Value?.ToString();
					}
				}
			}
			// The key is built from the display form of the tile name that was stored above, not
			// from the raw tileName argument.
			VirtualChildKey = GetKey(TileName, feature, MatchedStyle);
			VectorTileFeatureGraphicsPathResult = ToGraphicsPath(feature, MatrixToOutput, WinformsFactory.Default);

			LayerName = feature.Layer?.Name;
			LayerVersion = feature.Layer?.Version;
			GeometryType = feature.GeometryType;
			// The attributes go into a new dictionary, so later changes to the feature's own
			// collection do not show here.
			FeatureAttributes = new Dictionary<string, object>(feature.Attributes);
		}
		public override void Dispose()
		{
			this.MatrixToOutput = null;
			// The component owns the path result built in the constructor and releases it here.
			this.VectorTileFeatureGraphicsPathResult.Dispose();
			base.Dispose();
		}
		#endregion
		#region location
		/// <summary>
		/// Location comes from SensitiveArea alone; the SensitiveTolerance and RepresentativePoint
		/// setters only trigger this recomputation.
		/// </summary>
		private void UpdateLocation()
		{
			this.Location = new ParallelogramF(this.SensitiveArea.BoundingBox);
		}
		public override Common.Interfaces.ControlBehaviour.MoveMode MoveMode
		{
			get
			{
				return Common.Interfaces.ControlBehaviour.MoveMode.IsFixed;
			}
		}

        public override SizeMode SizeMode
		{
			get
			{
				return SizeMode.IsFixed;
			}
		}

		/// <summary>
		/// this WC supports no free editing, so only locked or automatic could make sense.
		/// </summary>
		protected override int AllowUserEditAnchor
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Appearance editing is refused just as anchor editing is; the component is drawn from its
		/// tile style.
		/// </summary>
		public override int AllowUserEditAppearance
		{
			get
			{
				return 0;
			}
		}
		#endregion
		#region Cache/Keyproperties
		public string TileName { get; private set; }
		public string MatchedStyle { get; private set; }
		public CoordinateTransformation MatrixToOutput { get; private set; }
		public PolyPolygonF SensitiveArea { get; set; }
		public StyleSet.StyleTypes StyleTypes { get; set; }
		private SizeF _sensitiveTolerance = SizeF.Empty;
		public SizeF SensitiveTolerance
		{
			get { return (_sensitiveTolerance); }
			set
			{
				_sensitiveTolerance = value;
				UpdateLocation();
			}
		}
		private PointF? _representativePoint;
		public PointF? RepresentativePoint
		{
			get { return (_representativePoint); }
			set
			{
				_representativePoint = value;
				UpdateLocation();
			}
		}
		public object VirtualChildKey { get; private set; }
		protected override object GetVirtualChildKey()
		{
			return VirtualChildKey;
		}
		public int VirtualChildIndex { get; set; }

		protected override int GetVirtualChildIndex()
		{
			return VirtualChildIndex;
		}
		public static string GetKey(string tileName, Maps.Providers.OgcApi.Tiles.VectorTiles.IVectorTileFeature f, string matchedStyle)
		{
			#region param guard
			if(tileName == null)
			{
				throw new ArgumentNullException(nameof(tileName));
			}
			if (f == null)
			{
				throw new ArgumentNullException(nameof(f));
			}
			if (String.IsNullOrEmpty(matchedStyle))
			{
				throw new ArgumentNullException(nameof(matchedStyle));
			}
			#endregion
			// The parts are joined by dots: the tile name's string hash in hex, then layer name,
			// feature id and style, e.g. "1A2B3C4D.roads.17.line". An empty matchedStyle passes
			// the constructor's null check but throws here.
			return string.Format("{0}.{1}.{2}.{3}", tileName.GetHashCode().ToString("X"), f.Layer.Name, f.Id, matchedStyle);
		}
		#endregion
		#region draw logic
		#region selection drawing

		public override bool HideSelection
		{
			get
			{
				// The selection frame is hidden only for styles whose selection
				// internalDrawSelection paints itself.
				if (UseDefaultSelectionDrawing())
				{
					return false;
				}
				return true;
			}
		}
		private bool UseDefaultSelectionDrawing()
		{
			if (this.StyleTypes == StyleSet.StyleTypes.PointShape ||
				this.StyleTypes == StyleSet.StyleTypes.PointText ||
				this.StyleTypes == StyleSet.StyleTypes.Unknown)
			{
				return true;
			}
			return false;
		}
		#endregion
		#region hit test
		public override bool HitTest(HitTestArgs args)
		{
			if(this.SensitiveArea == null || this.SensitiveArea.IsEmpty)
			{
				return false;
			}
			// The cheap bounding-box test rejects most points before the polygon containment test.
			if (!this.Location.Contains(args.Point))
			{
				return false;
			}
			bool ret = this.SensitiveArea.Contains(args.Point);
			return ret;
		}
		#endregion
		GraphicsPathResult VectorTileFeatureGraphicsPathResult { get; set; }

		private GraphicsPathResult GetFeaturePath()
		{
			return this.VectorTileFeatureGraphicsPathResult;
		}
		protected override void internalDrawSelection(PaintArgs e)
		{
			if (!this.Selected || !this.Visible || this.Deleted)
			{
				return;
			}
			if (UseDefaultSelectionDrawing())
			{
				base.internalDrawSelection(e);
				return;
			}
			var gfm = GetFeaturePath();
			if (gfm.GraphicsPath == null)
			{
				return;
			}
			// A clone is transformed so the cached feature path keeps its own coordinates.
			var path = (IGraphicsPath)gfm.GraphicsPath.Clone();
			var saved = e.Graphics.Save();
			// When the parent is IMaskable, the clip is narrowed to its mask. The Save above and
			// the Restore in finally undo both this clip and the transform reset.
			Maps.Providers.Geometry.PolygonClippingOps.IntersectClip(e.Graphics, (base.Parent as Maps.Providers.Masks.IMaskable)?.Mask?.Mask);
			try
			{
				// A copy of the path is moved into device coordinates and the transform reset, so the hatch
				// pen keeps its pixel width at any zoom.
				path.Transform(e.Graphics.Transform);
				e.Graphics.ResetTransform();
				// Only closed paths get the light fill; open lines are only outlined with the
				// hatch pen.
				if (gfm.IsClosed)
				{
					e.Graphics.FillPath(SelectionFrame.LightSelectionFillBrush, path);
				}
				e.Graphics.DrawPath(SelectionFrame.HatchSelectionPen, path);
			}
			finally
			{
				path.Dispose();
				e.Graphics.Restore(saved);
			}
		}
		#endregion
		public string LayerName
		{
			get; private set;
		}
		public uint? LayerVersion
		{
			get; private set;
		}
		public Maps.Providers.OgcApi.Tiles.VectorTiles.GeometryType GeometryType
		{
			get; private set;
		}
		public IDictionary<string, object> FeatureAttributes
		{
			get; private set;
		}
	}
}
