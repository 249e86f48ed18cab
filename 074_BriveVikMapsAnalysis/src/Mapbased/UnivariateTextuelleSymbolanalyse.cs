/*
 * Draws each object's label text as its symbol instead of a graphic shape, building on the
 * univariate symbol analysis. CreateImplementation supplies a
 * TextuelleSymbolanalyseImplementation, and DrawObject casts back to that type. It draws only when
 * textual aspects are requested, the object has data and its label is not empty. DrawLabel draws
 * nothing, and the capabilities drop CanDrawSymbols.
 */
namespace BriveVik.Maps.Analysis.Mapbased
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Design;

	using BriveVik.Common.PropertyGrid;
	using static BriveVik.Common.Resources;
	using BriveVik.Common.Graphics;
	using BriveVik.Common.Xml;

	using BriveVik.Data.Common;
	using BriveVik.Data.Aggregation;

	using BriveVik.Geometry;

	using BriveVik.Charts;

	using BriveVik.WindowlessComponents;

	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;

	using BriveVik.Classify;

	using BriveVik.Maps.Analysis.Layers;
	using BriveVik.Maps.Analysis.Common;
	using BriveVik.Maps.Analysis.Mapbased.Editors;
	using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
	using BriveVik.Maps.Providers;

	public class UnivariateTextuelleSymbolanalyse
		: UnivariateSymbolanalyse
	{
		static UnivariateTextuelleSymbolanalyse()
		{
			// property grid 
			LtPropertySpecTypeDescriptionProvider.Register(typeof(UnivariateTextuelleSymbolanalyse));
		}

		public
		UnivariateTextuelleSymbolanalyse()
		{
			// Runs after the base constructor, so the text implementation already exists when the
			// format is set.
			this.TextFormat = MapBasedAnalysis.Bracked(Standardbeschriftung);
		}
		protected
		override
		SymbolanalyseImplementation
			CreateImplementation()
		{
			return
				new TextuelleSymbolanalyseImplementation
				{
					Univariat = true
					}
				;
		}

		public
		override
		LayerBoundPointAnalysisCapabilities
			PointAnalysisCapabilities
		{
			get
			{
				// Clears only the CanDrawSymbols flag and keeps every other capability from the
				// base.
				return base.PointAnalysisCapabilities
					& ~LayerBoundPointAnalysisCapabilities.CanDrawSymbols
					;
			}
		}

		#region Editor
		protected
		override
		AnalysisEditor
			InternalGetEditor()
		{
			return new UnivariateTextuelleSymbolanalyseEditor(this);
}
		#endregion

		public
		override
		RectangleF
			DrawObject
				(
					PointAnalysisPaintArgs
						papa
				)
		{
			if(papa == null)throw new ArgumentNullException();

			TextuelleSymbolanalyseImplementation	sa_impl = SymbolanalyseImplementation as TextuelleSymbolanalyseImplementation;
			// Throws if a further override of CreateImplementation returns a different
			// implementation type.
			if(sa_impl == null)throw new System.InvalidOperationException("89668865436");

			if (!sa_impl.IsSomethingTextualToDraw(papa.DrawAspects))return RectangleF.Empty;

			// Daten ?
			IKeyData z = GetData(ObjectID(papa.ObjectIndex));
			if (z == null)return RectangleF.Empty;

			string	label;
			label = GetObjectLabel (papa.ObjectIndex);		// so werden Platzhalter auch einmal berechnet (teuer)
			// An empty or null label means there is nothing to draw, so it returns an empty
			// rectangle.
			if(string.IsNullOrEmpty(label))return RectangleF.Empty;

			return sa_impl.DrawTextualSymbol(papa, papa.Midpoint
				    , new DrawObjectDataProvider(z, 0)		// univariat
					, label
					, papa.DrawAspects
				);
		}

		public
		override
		RectangleF
			DrawLabel
				(
					DrawAnalysisLabelArgs
						labellingArgs
				)
		{
			// Always empty: text appears only through DrawObject.
			return RectangleF.Empty;
		}

		#region XML-Zeugs
		public
			override
			string
			TypeDescription
		{
			get
			{
				return MapbasedAnalysis_Resources.TexteEinfach;
			}
		}
		protected
		override
		string
			GetXamlImageContent()
		{
			return Analysenicons_Resources.TexteXaml;
		}
		#endregion
	}
}
