using System;
using System.Collections.Generic;
using System.Globalization;
using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Symbole mit Farbschraffur: der Farbwert eines Objekts ist eine Liste von Werten (aggregiert
	/// als getrennte Liste). Fallen die Werte in verschiedene Farbklassen, wird das Symbol mit den
	/// Farben der ersten beiden Klassen schraffiert, sonst wie gewohnt gefüllt.
	/// </summary>
	public class SymbolanalyseWithColorHatchImplementation : SymbolanalyseImplementation
	{
		protected override Brush GetSymbolBrush(IDrawObjectDataProvider dodp)
		{
			string list = dodp.WertFarbe as string;
			var k = KlassifizierungFarbe;
			if (list == null || k == null)
				return base.GetSymbolBrush(dodp);

			string separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
			var colors = new List<Color>();
			foreach (string part in list.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
			{
				var wk = k.Analyse(part.Trim());
				if (wk?.farbe == null)
					continue;
				Color c = CommonBrush.GetRepresentativeColor(wk.farbe);
				if (!colors.Contains(c))
					colors.Add(c);
			}
			if (colors.Count < 2)
				return base.GetSymbolBrush(dodp);
			return new HatchBrush(HatchStyle.WideUpwardDiagonal, colors[0], colors[1]);
		}
	}
}
