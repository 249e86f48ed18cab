/*
 * Derives line, fill and font colours, font and graphic search text from a name, using entries in
 * an embedded XML resource. The first call to GetColorFromName parses the resource into two static
 * dictionaries: entry names mapped to LayoutDefaults, and text substitutions. A lookup uppercases
 * the name and applies every substitution. It then takes the first entry key that the result
 * contains and shifts the hue by an amount derived from the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;


namespace BriveVik.Maps.Providers.SHP.div
{
	public static class ColorFromName
	{
		public class LayoutDefaults : ILayoutDefaults
		{
			#region ISymbolDefaults Members

			public BriveVik.Drawing.Color Farbe;
			public BriveVik.Drawing.Color Füllung;
			public BriveVik.Drawing.Color Schriftfarbe;
			public float Vary;
			public string SearchForGraphic;
			public string Font;

			BriveVik.Drawing.Color ILayoutDefaults.Farbe
			{
				get { return Farbe; }
			}

			BriveVik.Drawing.Color ILayoutDefaults.Füllung
			{
				get { return Füllung; }
			}

			BriveVik.Drawing.Color ILayoutDefaults.Schriftfarbe
			{
				get { return Schriftfarbe; }
			}
			string ILayoutDefaults.Font
			{
				get { return Font; }
			}
			string ILayoutDefaults.SearchForGraphic
			{
				get { return SearchForGraphic; }
			}

			#endregion
		}

		public interface ILayoutDefaults
		{
			BriveVik.Drawing.Color Farbe { get; }
			BriveVik.Drawing.Color Füllung { get; }
			BriveVik.Drawing.Color Schriftfarbe { get; }
			string SearchForGraphic { get; }
			string Font { get; }
		}

		/// <summary>
		/// Keys are uppercased entry names; a later entry with the same name replaces an earlier
		/// one.
		/// </summary>
		static Dictionary<string, LayoutDefaults> s_namesToColor;
		static Dictionary<string, string> s_translations;


		static bool ContainsAttribute(XmlNode n, string sAttrib)
		{
			// An XPath attribute query is used because the Attributes indexer yields null for a
			// missing attribute.
			var x = n.SelectNodes("@" + sAttrib);
			return x.Count > 0;
		}

		static bool FillNamesToColor()
		{
			try
			{
				XmlDocument xmldoc = new XmlDocument();
				xmldoc.LoadXml(Resources.ColorFromNames);

				XmlNodeList xNodeList = xmldoc.SelectNodes("//*/entry");
				s_namesToColor = new Dictionary<string, LayoutDefaults>();

				foreach (XmlNode node in xNodeList)
				{
					// Per-entry handling means an entry without name or color, or with an
					// unparsable value, is logged and skipped while the others still load.
					try
					{
						String name = node.Attributes["name"].Value.ToUpper();
						LayoutDefaults ld = new LayoutDefaults();

						ld.Farbe = BriveVik.Drawing.ColorTranslator.FromHtml(node.Attributes["color"].Value);
						// Fill and font colour default to the line colour unless bkcolor or
						// font_color is given.
						ld.Füllung = ld.Farbe;
						ld.Schriftfarbe = ld.Farbe;
						ld.Vary = 0;

						if (ContainsAttribute(node, "vary_hue"))
						{
							ld.Vary = XmlConvert.ToSingle(node.Attributes["vary_hue"].Value);
						}
						if (ContainsAttribute(node, "bkcolor"))
						{
							ld.Füllung = BriveVik.Drawing.ColorTranslator.FromHtml(node.Attributes["bkcolor"].Value);
						}
						if (ContainsAttribute(node, "font_color"))
						{
							ld.Schriftfarbe = BriveVik.Drawing.ColorTranslator.FromHtml(node.Attributes["font_color"].Value);
						}
						if (ContainsAttribute(node, "font"))
						{
							ld.Font = node.Attributes["font"].Value;
						}
						if (ContainsAttribute(node, "search_for_graphic"))
						{
							ld.SearchForGraphic = node.Attributes["search_for_graphic"].Value;
						}
						if (ContainsAttribute(node, "invisible"))
						{
							// invisible zeroes the alpha of line and fill only; the font colour
							// stays opaque.
							ld.Farbe = BriveVik.Drawing.Color.FromArgb(0, ld.Farbe);
							ld.Füllung = BriveVik.Drawing.Color.FromArgb(0, ld.Füllung);
						}
						if (!string.IsNullOrEmpty(name))
						{
							s_namesToColor[name] = ld;
						}
					}
					catch (Exception ex)
					{
						MapProviderLogging.TraceError(ex);
					}
				}

				xNodeList = xmldoc.SelectNodes("//*/translation");
				s_translations = new Dictionary<string, string>();

				foreach (XmlNode node in xNodeList)
				{
					try
					{
						String src = node.Attributes["src"].Value.ToUpper();
						String dst = node.Attributes["dst"].Value;
						if (!string.IsNullOrEmpty(src) && !string.IsNullOrEmpty(dst))
						{
							s_translations[src] = dst;
						}
					}
					catch (Exception ex)
					{
						MapProviderLogging.TraceError(ex);
					}
				}
			}
			catch (Exception e)
			{
				MapProviderLogging.TraceError(e);
				// If LoadXml fails, s_namesToColor stays null, so the next lookup tries loading
				// again.
				return false;
			}

			return true;
		}

		private static BriveVik.Drawing.Color DoVeryHue(BriveVik.Drawing.Color c, string s, float fVary)
		{
			if (fVary == 0)
			{
				return c;
			}

			// GetHashCode % 100 lies in -99..99, so the offset lies in -50..49. With Vary 40 and
			// offset 25, the hue moves by 40 × 0.25 = +10 degrees.
			float fVaryPos = Math.Abs(s.GetHashCode() % 100) - 50.0f;

			float newHue = c.GetHue() + (fVary * (fVaryPos / 100.0f));
			newHue = MathEx.ForceInto(newHue, 0, 360);

			BriveVik.Drawing.Color ret = BriveVik.Drawing.Color.FromHLS(newHue, c.GetBrightness(), c.GetSaturation());
			// If FromHLS yields an empty colour, the unshifted colour is kept.
			if (!ret.IsEmpty)
			{
				return ret;
			}

			return c;
		}


		/// <summary>
		/// Ermittelt Farben, Schrift und Grafik anhand eines Namens
		/// </summary>
		public static bool GetColorFromName(string s, out ILayoutDefaults outlayoutDefaults)
		{
			// These defaults (black, gray, black, default font family) are what the caller gets
			// when false is returned.
			LayoutDefaults ld = new LayoutDefaults();
			outlayoutDefaults = ld;

			ld.Farbe = BriveVik.Drawing.Color.Black;
			ld.Füllung = BriveVik.Drawing.Color.Gray;
			ld.Schriftfarbe = BriveVik.Drawing.Color.Black;
			ld.SearchForGraphic = null;
			ld.Font = Properties.Settings.Default.DefaultFontFamily;


			if (s_namesToColor == null && !FillNamesToColor())
			{
				return false;
			}

			// erstmal Ersetzungen anwenden. Bissl dämlich aber naja
			s = s.ToUpper();

			// Replacements run in dictionary order on the uppercased text. For example, with src
			// AB and dst cd, xaby becomes XABY, then XcdY, then XCDY.
			foreach (string src in s_translations.Keys)
			{
				string dst = s_translations[src];
				s = s.Replace(src, dst);
			}

			// Uppercase again because dst values are stored as written.
			s = s.ToUpper();
			// The first contained key in enumeration order wins. All three colours use the same
			// translated text, so they shift by the same offset.
			foreach (string key in s_namesToColor.Keys)
			{
				if (s.ToUpper().Contains(key))
				{
					ld.Farbe = s_namesToColor[key].Farbe;
					ld.Farbe = DoVeryHue(ld.Farbe, s, s_namesToColor[key].Vary);

					ld.Schriftfarbe = s_namesToColor[key].Schriftfarbe;
					ld.Schriftfarbe = DoVeryHue(ld.Schriftfarbe, s, s_namesToColor[key].Vary);

					// Font is replaced only when the entry defines one, but SearchForGraphic is
					// copied even when null.
					if (!string.IsNullOrEmpty(s_namesToColor[key].Font))
					{
						ld.Font = s_namesToColor[key].Font;
					}

					ld.Füllung = s_namesToColor[key].Füllung;
					ld.Füllung = DoVeryHue(ld.Füllung, s, s_namesToColor[key].Vary);

					ld.SearchForGraphic = s_namesToColor[key].SearchForGraphic;

					return true;
				}
			}

			return false;
		}

	}
}
