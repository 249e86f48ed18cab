using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;

namespace BriveVik.Easymap.App.Data
{
	/// <summary>
	/// Zoomt auf Kartenausschnitt, der durch eine Datenquelle + Filter als Parameter aus der Kommandoform ermittelt wird.
	/// </summary>
	public class ZoomMapByCommandLine
	{
		/// <summary>
		/// Art der Kartenänderung
		/// </summary>
		public enum ZoomModes
		{
			/// <summary>
			/// Zoom "hinter" der Karte (Ausfregnung der Zoomparameter auf OuterRegion)
			/// </summary>
			ZoomMap = 0,
			/// <summary>
			/// Auschnitt als Inseldarstellung ausblenden, wenn es nicht alle Elemente sind, Inseldarstellung entfernen, wenn alle sleektiert
			/// </summary>
			ClipMap = 1,
			/// <summary>
			/// Zoomt wie eine angepasster einfacher Zoom bzw. setzt die Karte zurück, wenn alle Elemente selektiert
			/// </summary>
			ZoomView = 2
		}

		private EMDocument m_doc;
		private GeographicArea m_map;
		private GeographicLayer m_layer;
		private DataSource m_dataSource;
		private string m_dataColumn;
		private string m_filter;

		public ZoomMapByCommandLine(EMDocument doc)
		{
			this.m_doc = doc;
		}

		public ZoomMapByCommandLine()
		{
		}

		/// <summary>
		/// Das aktuelle Dokument
		/// </summary>
		public EMDocument Document
		{
			get { return m_doc; }
			set { m_doc = value; }
		}

		/// <summary>
		/// Gebiet, auf das das Mask/Zoom angewendet wird.
		/// </summary>
		public GeographicArea Map
		{
			get { return m_map; }
			set { m_map = value; }
		}

		/// <summary>
		/// Ebene, auf die das Mask/Zoom angewendet wird.
		/// </summary>
		public GeographicLayer Layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		/// <summary>
		/// Datenquelle, auf der das Mask/Zoom angewendet wird.
		/// </summary>
		public DataSource DataSource
		{
			get { return m_dataSource; }
			set { m_dataSource = value; }
		}
		
		/// <summary>
		/// Spalte in der Datenquelle, auf der das Mask/Zoom angewendet wird.
		/// </summary>
		public string DataColumn
		{
			get { return m_dataColumn; }
			set { m_dataColumn = value; }
		}

		/// <summary>
		/// Optionaler Filter, der auf die Datenquelle angewendet wird, in der das Mask/Zoom auch berechnet wird.
		/// </summary>
		public string Filter
		{
			get { return m_filter; }
			set { m_filter = value; }
		}

		/// <summary>
		/// Modus der Karterverändung
		/// </summary>
		public ZoomModes ZoomMode { get; set; }

		private Column Data
		{
			get
			{
				if (string.IsNullOrEmpty(this.Filter))
					return this.DataSource[this.DataColumn];

				else
				{
					// With a filter, the column is read from a filtered copy of the source, so
					// setting FilterExpression leaves the document's own source unfiltered.
					DataSource dataSource = new DataSource(this.DataSource, true);
					dataSource.FilterExpression = this.Filter;
					return dataSource[this.DataColumn];
				}
			}
		}

		/// <summary>
		/// Every read re-evaluates Data, so each use of this property builds a new list and, with a
		/// filter, a new filtered copy.
		/// </summary>
		private List<object> SelectionData => new List<object>(this.Data.AsEnumerable().ToArray());

		private bool IsCompleteSelection
		{
			get
			{
				ILogicalLayer logicalLayer = this.Layer.LogicalLayer;
				// One bit per layer element, indexed by element Index; values that match no
				// element are ignored.
				BitArray bitArray = new BitArray((int) logicalLayer.Elements.Count);
				bitArray.SetAll(false);

				foreach (object value in this.SelectionData)
				{
					ILayerElement layerElement = logicalLayer.Elements[value];
					if (layerElement != null)
						bitArray[(int) layerElement.Index] = true;
				}

				bool allSelected = true;
				// The selection is complete only when every element of the layer is hit; an empty
				// layer counts as complete.
				for (int index = 0; index < bitArray.Length; ++index)
				{
					allSelected &= bitArray[index];
					if (!allSelected)
						return false;
				}

				return true;
			}
		}

		private System.Drawing.RectangleF SelectionBounds
		{
			get
			{
				List<object> dataValues = this.SelectionData;
				// Bounds grow from an empty rectangle; elements without a placement add nothing.
				BriveVik.Drawing.RectangleF rectangleF = BriveVik.Drawing.RectangleF.EmptyGstv;
				ILogicalLayer logicalLayer = this.Layer.LogicalLayer;

				foreach (object objKey in dataValues)
				{
					ILayerElement layerElement = logicalLayer.Elements[objKey];
					if (layerElement != null)
					{
						if (!layerElement.ParentPlacement.IsEmpty)
							rectangleF.Insert(layerElement.ParentPlacement);
					}
				}

				return rectangleF.ToGDI();
			}
		}

		/// <summary>
		/// Legt den zoom in Seitenkoordinaten an.
		/// </summary>
		private void ApplyZoomPage()
		{
			BriveVik.WindowlessComponents.WindowlessRoot root = this.Map.Control.Root;
			
			// Selecting all elements resets the view instead of zooming to the full bounds.
			if (IsCompleteSelection)
			{
				root.ResetView();
				return;
			} 
			
			// Map coordinates are taken through the map transform and then the inverse root
			// transform, so the rectangle ends up in the root's coordinates that ZoomRect expects.
			BriveVik.Drawing.Drawing2D.Matrix compositeTransform = this.Map.CompositeTransform;
			compositeTransform.Multiply(root.InverseTransform, BriveVik.Drawing.Drawing2D.MatrixOrder.Append);
			BriveVik.Drawing.RectangleF sourceRect = this.SelectionBounds.FromGDI().TransformRect(compositeTransform);
			root.ZoomRect(sourceRect);
		}

		/// <summary>
		/// Legt den Zoom "hinter" der Karte an, d.h. der Zoomausschnitt wird in OuterCoordinateRegion berechnet.
		/// </summary>
		private void ApplyZoomMap()
		{
			// A complete selection resets the map rather than zooming to it.
			if (IsCompleteSelection)
			{
				Map.ResetView();
				return;
			}

			// The bounds stay in map coordinates here, unlike ApplyZoomPage.
			Map.ZoomRect(this.SelectionBounds.FromGDI());
		}
		
		/// <summary>
		/// Versteckt den angegebenen Bereich als Inseldarstellung.
		/// </summary>
		private void ApplyInseldarstellung()
		{
			List<object> dataValues = this.SelectionData;
			// A complete selection removes the Inseldarstellung; otherwise the selected elements
			// are merged into the mask.
			if (IsCompleteSelection)
			{
				InseldarstellungHelper.Map.RemoveInseldarstellung(Map);
				return; 
			}
			
			InseldarstellungHelper.Map.AlterMask(
				Map, MaskAlterOp.Merge, Layer, SelectionData, false);
		}

		/// <summary>
		/// Setzt den Zoom bzw. die Inseldarstellung an.
		/// </summary>
		public void Apply()
		{
			// All properties are checked before any mode runs, so the helpers can dereference them
			// without null checks.
			if (this.Map == null)
				throw new InvalidOperationException("Map-Property nicht gesetzt.");

			if (this.Layer == null)
				throw new InvalidOperationException("Layer-Property nicht gesetzt.");
			
			if (this.DataSource == null)
				throw new InvalidOperationException("DataSource-Property nicht gesetzt.");

			if (this.DataColumn == null)
				throw new InvalidOperationException("DataColumn-Property nicht gesetzt.");
				
			// The column must exist in the unfiltered source; a filter does not change which
			// columns exist.
			if (!this.DataSource.Columns.Contains(this.DataColumn))
				throw new InvalidOperationException(
					string.Format("{0} ist keine Spalte in {1}.", this.DataColumn, this.DataSource.Caption));


			switch (ZoomMode)
			{
				case ZoomModes.ClipMap:
					ApplyInseldarstellung();
					break;
				case ZoomModes.ZoomMap:
					ApplyZoomMap();
					break;
				case ZoomModes.ZoomView:
					ApplyZoomPage();
					break;
				default:
					// Reached only by a value cast outside the defined ZoomModes.
					throw new Exception("Ungültiger ZoomMode");
			}
		}
	}
}
