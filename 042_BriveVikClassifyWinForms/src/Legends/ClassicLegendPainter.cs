/*
 * Draws a classification legend onto an IGraphics surface and also renders the same legend as an
 * HTML table string. DrawLegend gives the top fifth of the area to the caption and the rest to a
 * grid of entries filled column by column; each entry has a colour box followed by its value range
 * and/or label. Before drawing, one loop measures every entry to find the widest lower bound,
 * upper bound, open-end text and label. From these it builds one worst-case line and shrinks the
 * font with AdjustFont until that line fits one column. kv and kb format the bounds through the
 * optional TypeConverter, and both renderers use them.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Math = System.Math;
using System.Resources;

namespace BriveVik.Classify.WinForms.Legends
{
	/// <summary>
	/// Legendenmaler für unsere typische Legende.
	/// </summary>
	public class ClassicLegendPainter : ILegendPainter, ILegendHtmlRenderer
	{
		/// <summary>
		/// When null, kv and kb fall back to ToString on the bound values.
		/// </summary>
		private System.ComponentModel.TypeConverter valueConverter = null;
		private string unendlichUnten = Properties.Resources.untenOffen;
		private string unendlichOben = Properties.Resources.obenOffen;
		private string bis = "...";
		private bool showBezeichnung = false;
		private bool showValues = true;
		/// <summary>
		/// When set, the Restklasse is handled as index -1, so it is listed before k[0] in both
		/// renderers.
		/// </summary>
		private bool showRestklasse = false;
		private bool multicolumn = true;
		private string infoText = "";
		private string copyrightText = "";
		private StringAlignment captionAlignment = StringAlignment.Center;
		private bool margins = false;

		/// <summary>
		/// Gibt an, daß die Legendenelemente, falls nicht genug Platz dafür vorhanden ist, auch in verschiedene Spalten verteilt werden dürfen.
		/// </summary>
		public bool AllowMultiColumn
		{
			get { return multicolumn; }
			set { multicolumn = value; }
		}

		/// <summary>
		/// Notation: -∞
		/// </summary>
		public string UntenOffenText
		{
			get { return unendlichUnten; }
			set { unendlichUnten = value; }
		}

		/// <summary>
		/// Notation: +∞
		/// </summary>
		public string ObenOffenText
		{
			get { return unendlichOben; }
			set { unendlichOben = value; }
		}

		/// <summary>
		/// Darstellung von Bis
		/// </summary>
		public string BisText
		{
			get { return bis; }
			set { bis = value; }
		}

		/// <summary>
		/// Gibt an, ob die dazugehörenden Bezeichnungen an den Wertebereichen gezeigt werden sollen.
		/// </summary>
		public bool ShowBezeichnung
		{
			get { return showBezeichnung; }
			set { showBezeichnung = value; }
		}

		/// <summary>
		/// Gibt an, ob die jeweiligen Wertebreiche für die Wertklassen gezeigt werden sollen.
		/// </summary>
		public bool ShowValues
		{
			get { return showValues; }
			set { showValues = value; }
		}

		/// <summary>
		/// Gibt an, daß die Restklasse auch berücksichtigt werden soll und in die Legende mit aufgenommen werden soll.
		/// </summary>
		public bool ShowRestklasse
		{
			get { return showRestklasse; }
			set { showRestklasse = value; }
		}

		/// <summary>
		/// Ein Infotext, der neben der Legende angezeigt werden soll.
		/// </summary>
		public string InfoText
		{
			get { return infoText; }
			set { infoText = value; }
		}

		/// <summary>
		/// Verwendeter Copyright-Text.
		/// </summary>
		public string CopyrightText
		{
			get { return copyrightText; }
			set { copyrightText = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="StringAlignment"/> used for the header text.
		/// </summary>
		public StringAlignment CaptionAlignment
		{
			get { return captionAlignment; }
			set { captionAlignment = value; }
		}

		/// <summary>
		/// If true, an 2% margin is used for the caption.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if margins; otherwise, <c>false</c>.
		/// </value>
		public bool Margins
		{
			// Besides shrinking the caption by 2% per side, DrawLegend also indents the entry
			// columns by one column gap on each side.
			get { return margins; }
			set { margins = value; }
		}

		/// <summary>
		/// Ein Type-Converter kann gesetzt werden, um von Wertklassen-Werten in die Legende eine darstellbare Zeichenkette umzuwandeln.
		/// </summary>
		public System.ComponentModel.TypeConverter ValueConverter
		{
			get { return valueConverter; }
			set { valueConverter = value; }
		}

		/// <summary>
		/// Formats the lower bound. For the Restklasse it returns that class's label, and for a
		/// missing lower bound it returns an empty string.
		/// </summary>
		private string kv(Klassifizierung k, Werteklasse wk)
		{
			if (wk.Equals(wk.Klassifizierung.Restklasse)) return wk.bezeichnung;
			if (wk.von == null) return "";
			else if (valueConverter != null) return valueConverter.ConvertToString(wk.von);
			else return wk.von.ToString();
		}

		/// <summary>
		/// Formats the upper bound; a missing upper bound gives an empty string.
		/// </summary>
		private string kb(Klassifizierung k, Werteklasse wk)
		{
			if (wk.bis == null) return "";
			else if (valueConverter != null) return valueConverter.ConvertToString(wk.bis);
			else return wk.bis.ToString();
		}

		/// <summary>
		/// Zeichnen der Legende.
		/// </summary>
		/// <param name="k">Klassifizierung</param>
		/// <param name="caption">Überschrift</param>
		/// <param name="r">zugewiesener Bereich</param>
		/// <param name="g">Grafikfläche</param>
		public void DrawLegend(Klassifizierung k, string caption, RectangleF r, IGraphics g)
		{
			// A zero-sized area would cause divisions by zero in the sizing below.
			if (r.Width == 0 || r.Height == 0)
				return;
			// Shrinks the area by 2% on each side, for example a 500 wide area loses 10 on the
			// left and 10 on the right.
			r.Inflate(-r.Width / 50, -r.Height / 50);
			Font f;
			// The column count grows with the aspect ratio: 400 by 100 gives sqrt(4)+0.5 = 2.5,
			// which is floored to 2 columns. A square area gives 1.5, which is floored to 1
			// column.
			float aufgespreizt = multicolumn ? (float)Math.Sqrt(r.Width / r.Height) + 0.5f : 1;
			int spaltencount = Math.Max(1, (int)Math.Floor(aufgespreizt));
			int stringscount = (infoText == "" && copyrightText == "" ? 0 : 1);
			// The total number of entries to draw, including the Restklasse when it is shown.
			int spaltenCountGes = k.Count + (showRestklasse ? 1 : 0);

			// Rows per column, rounded up: 5 entries in 2 columns gives 3 rows, so the last column
			// holds only 2 entries.
			int zeilenCountGes = (int)Math.Ceiling((float)spaltenCountGes / spaltencount);

			//	Caption render:
			RectangleF rfCaption = r;

			RectangleF rfLegend = r;

			// The caption gets the top fifth of the area and the entries get the remaining four
			// fifths.
			rfLegend.Y = r.Top + r.Height / 5;
			rfLegend.Height = r.Height - r.Height / 5;
			rfCaption.Height = rfLegend.Top - rfCaption.Top;

			if (margins)
				rfCaption.Inflate(rfCaption.Width * -0.02f, 0);

			// Starts with the full caption height as the font size, then shrinks the font until
			// the caption fits.
			f = new Font("Arial", rfCaption.Height);
			f = AdjustFont(g, f, caption, rfCaption);
			// The caption size is kept as an upper bound, so entry text never exceeds 90% of it.
			float fsize = f.Size;

			StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
			sf.Alignment = captionAlignment;
			sf.LineAlignment = StringAlignment.Center;
			// XOR flips the LineLimit flag relative to the GenericTypographic defaults.
			sf.FormatFlags ^= StringFormatFlags.LineLimit;

			g.DrawString(caption, f, Brushes.Black, rfCaption, sf);

			//	Positionen bestimmen:
			int spaltenabstand = (int)(rfLegend.Width / 20);
			// The column width divides the legend width minus the gaps and the margins evenly over
			// the entry columns and the info column. Example: width 400, 2 columns plus an info
			// column, gap 20 and no margins gives (400 - 2*20) / 3 = 120.
			int rand = margins ? spaltenabstand : 0;

			//	Breite einer Zeile mit Text!!
			int spaltenWidthText = (int)(
				(rfLegend.Width - (spaltencount + stringscount - 1) * spaltenabstand - 2 * rand)
				/ (spaltencount + stringscount));
			//
			// Berechnung der entsprechenden Höhen!!
			int zeilenvabstand = (int)Math.Min(rfLegend.Height / 20, Math.Max(1, (rfLegend.Height - zeilenCountGes * rfLegend.Height / 6) / zeilenCountGes));
			// The row height is the legend height minus the row gaps, shared among the rows. If
			// there are no rows it falls back to 20, and it is capped at a quarter of the column
			// width.
			int huy = (int)((zeilenCountGes > 0) ? (rfLegend.Height - zeilenCountGes * zeilenvabstand) / zeilenCountGes : 20);
			if (huy > spaltenWidthText / 4)
				huy = spaltenWidthText / 4;

			// qui is the index of the next entry to draw and gzc counts the entries drawn so far;
			// gzc decides when a column is full.
			int qui = showRestklasse ? -1 : 0;
			int gzc = 0;

			f.Dispose();
			// The entry font starts at the row height but never above 90% of the caption font
			// size.
			f = new Font("Arial", Math.Min(huy, fsize * 0.9f));

			// The transform is saved so that the translation below can be undone in the finally
			// block, even if drawing throws.
			IGraphicsStateEx ixx = g.SaveTransform();
			try
			{
				//	Zeichnen!
				g.TranslateTransform(rfLegend.Left, rfLegend.Top, Drawing.Drawing2D.MatrixOrder.Append);

				// Because huy was already capped at a quarter of the column width, this always
				// gives half the row height as the colour box size.
				int huw = huy > spaltenWidthText / 4 ? spaltenWidthText / 4 : huy / 2;

				//	Optimale Größe der Farbvierecke bestimmen

				SizeF huv;
				huv = new SizeF();

				// Space left for text beside the colour box in one row.
				SizeF szw = new SizeF(spaltenWidthText - huw, huy);

				string f1;
				int fh1 = -1;


				SizeF szv;
				SizeF sze, szr;
				sze = new SizeF();
				szr = new SizeF();
				SizeF szt;
				szt = new SizeF();
				SizeF szs;
				szs = new SizeF();
				SizeF szf;
				szf = new SizeF();
				SizeF szE;
				szE = new SizeF();
				SizeF szD;
				szD = new SizeF();
				// Verwendete Darstellungsarten
				int varVA = -2, varVE = -2, varVZ = -2, varVW = -2, varVI = -2;
				RectangleF reFl;
				// The measuring pass records the widest size in each category and the index of the
				// entry that gave it. The value -2 means no entry fell into that category.
				for (int i = qui; i < k.Count; i++)
				{
					Werteklasse wk = i == -1 ? k.Restklasse : k[i];
					if (showValues)
					{
						// For the Restklasse, only its label is measured.
						if (i == -1) f1 = wk.bezeichnung;
						else if (wk.von != null && wk.bis != null)
							f1 = kv(k, wk) + bis + kb(k, wk);
						else if (wk.von != null)
							f1 = kv(k, wk) + unendlichOben;
						else if (wk.bis != null)
							f1 = unendlichUnten + kb(k, wk);
						else f1 = "??";

						szv = g.MeasureString(f1, f);
						if (szv.Width > huv.Width)
						{
							huv.Width = szv.Width;
							fh1 = i;
						}
						if (szv.Height > huv.Height)
							huv.Height = szv.Height;

						if (i != -1)
						{
							// An open lower end is measured as the minus-infinity text; otherwise
							// the formatted lower bound is measured.
							if (wk.von == null)
							{
								szv = g.MeasureString(unendlichUnten, f);
								if (szv.Width > szt.Width)
								{
									szt.Width = szv.Width;
									varVE = i;
								}
								if (szv.Height > szt.Height)
									szt.Height = szv.Height;
							}
							else
							{
								szv = g.MeasureString(kv(k, wk), f);
								if (szv.Width > sze.Width)
								{
									sze.Width = szv.Width;
									varVA = i;
								}
								if (szv.Height > sze.Height)
									sze.Height = szv.Height;
							}
						}
						if (i != -1)
						{
							// The same split is made for the upper end: the plus-infinity text or
							// the formatted upper bound.
							if (wk.bis == null)
							{
								szv = g.MeasureString(unendlichOben, f);
								if (szv.Width > szE.Width)
								{
									szE.Width = szv.Width;
									varVI = i;
								}
								if (szv.Height > szE.Height)
									szE.Height = szv.Height;
							}
							else
							{
								szv = g.MeasureString(kb(k, wk), f);
								if (szv.Width > szs.Width)
								{
									szs.Width = szv.Width;
									varVZ = i;
								}

								if (szv.Height > szs.Height)
									szs.Height = szv.Height;
							}
						}
					}
					// Labels are measured only for real classes; the Restklasse label is measured
					// separately into szD.
					if (i != -1 && showBezeichnung)
					{
						szv = g.MeasureString(wk.bezeichnung, f);
						if (szv.Width > szr.Width)
						{
							szr.Width = szv.Width;
							varVW = i;
						}
						if (szv.Height > szr.Height)
							szr.Height = szv.Height;
					}
				}

				szf = g.MeasureString(bis, f);
				szv = g.MeasureString(" ", f);
				szD = g.MeasureString(k.Restklasse.bezeichnung, f);
				//	Doch noch Anpassung in Breite
				szw.Width -= szv.Width;
				// reFl is the test rectangle that the worst-case line must fit into; it is one
				// space narrower than the text area.
				reFl = new RectangleF(0, 0, szw.Width, szw.Height);
				short spva = 0;
				float fhkv = 0;
				// These are the entries with the widest lower and upper bound. If no class has
				// such a bound, the Restklasse is used in its place.
				Werteklasse wko = varVA < 0 ? k.Restklasse : k[varVA],
						  wku = varVZ < 0 ? k.Restklasse : k[varVZ];
				//	Sonderregel, da in diesem Fall die Bezeichnungen dann geändert und an die Ränder geschoben werden müssen.

				// Vorhandene Werte berechnen
				f1 = "";
				if (showValues)
				{
					// This builds the widest possible line. If the open-lower text is wider than
					// "lower bis", it stands in for the left part (spva 1).
					if (szt.Width > sze.Width + szv.Width + szf.Width)
					{
						f1 = unendlichUnten + " ";
						spva = 1;
					}
					else
						f1 = kv(k, wko) + " " + bis + " ";
					// If the open-upper text is also wider than "bis upper", spva 2 splits the
					// test width between the two open texts in proportion to their widths, and
					// each is then fitted into its share. Otherwise spva 3 uses "lower +∞".
					if (szE.Width > szf.Width + szv.Width + szs.Width)
					{
						if (szt.Width > sze.Width + szv.Width + szf.Width)
						{
							f1 = unendlichUnten;
							fhkv = szt.Width + szE.Width - szf.Width + szv.Width + szr.Width;
							reFl.Width = szw.Width * szt.Width / fhkv;
							spva = 2;
						}
						else
						{
							f1 = kv(k, wko) + " " + unendlichOben;
							spva = 3;
						}
					}
					else
						f1 += kb(k, wku);
				}

				if (showBezeichnung)
				{
					if (f1.Length > 0)
						f1 += " ";
					// Appends the widest label, so that the font fits values and label together.
					f1 += k[varVW].bezeichnung;
				}

				//	Auf diese Weise die Größe der Schrift mit den verwendeten Werten anpassen:
				f = AdjustFont(g, f, f1, reFl);

				// Second fit pass for spva 2: the plus-infinity text must fit its own share of the
				// width.
				if (spva == 2)
				{
					reFl.Width = szw.Width * szE.Width / fhkv;
					f = AdjustFont(g, f, unendlichOben, reFl);
				}

				// Correct values!!
				if (varVA != -2)
					sze = g.MeasureString(kv(k, wko), f);
				// The font may have shrunk, so all widths used for the column offsets below are
				// measured again with the final font.
				szf = g.MeasureString(bis, f);
				if (varVZ != -2)
					szs = g.MeasureString(kb(k, wku), f);
				if (varVW != -2)
					szr = g.MeasureString(k[varVW].bezeichnung, f);
				szt = g.MeasureString(unendlichUnten, f);
				szE = g.MeasureString(unendlichOben, f);
				szv = g.MeasureString(" ", f);
				szD = g.MeasureString(k.Restklasse.bezeichnung, f);


				if (stringscount > 0)
				{
					Drawing.Rectangle rect;
					rect = new Drawing.Rectangle();
					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Near;
					rect.X = 0;
					rect.Y = 0;
					rect.Width = spaltenWidthText;
					rect.Height = (int)(rfLegend.Height - rfCaption.Height) - (copyrightText == "" ? 0 : zeilenvabstand + huy);
					if (infoText != "") f = AdjustFont(g, f, infoText, (RectangleF)rect, sf);
				}

				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = StringAlignment.Near;

				Drawing.Rectangle rt;
				rt = new Drawing.Rectangle();

				PointF szp;
				szp = new PointF();

				// spaltenY holds the x offset of the current column; zclmn holds the y offset of
				// the current row.
				int spaltenY = rand, zclmn;

				while (true)
				{
					zclmn = 0;

					while (true)
					{
						if (qui >= k.Count) break;
						Werteklasse wk = qui == -1 ? k.Restklasse : k[qui];

						rt.X = spaltenY;
						rt.Y = zclmn + zeilenvabstand;
						rt.Width = rt.Height = huw;

						// Draws the colour box for the entry; the text anchor then starts at the
						// box's right edge, centred vertically on the box.
						g.FillRectangle(wk.farbe, rt);
						g.DrawRectangle(Pens.Black, rt);
						szp.X = rt.Right;
						szp.Y = rt.Top + huw / 2;

						// With Far alignment, text ends at szp.X. Advancing by the widest width
						// before drawing therefore right-aligns the lower bounds of all rows into
						// one column.
						sf.Alignment = StringAlignment.Far;
						if (showValues)
						{
							if (qui == -1)
							{
								szp.X += szD.Width;
								g.DrawString(wk.bezeichnung, f, Brushes.Black, szp, sf);
							}
							else if (wk.von == null)
							{
								szp.X += szt.Width;
								g.DrawString(unendlichUnten, f, Brushes.Black, szp, sf);
							}
							else
							{
								szp.X += sze.Width;
								g.DrawString(kv(k, wk), f, Brushes.Black, szp, sf);
							}
							szp.X += szv.Width;
							if (qui != -1)
							{
								if (wk.bis == null)
								{
									sf.Alignment = StringAlignment.Near;
									g.DrawString(unendlichOben, f, Brushes.Black, szp, sf);
									// After the open-upper text, the anchor jumps to where a full
									// "lower bis upper" row ends, so the labels still line up.
									szp.X = rt.Right + sze.Width + szv.Width + szf.Width + szv.Width + szs.Width + szv.Width;
								}
								else
								{
									if (wk.von != null)
									{
										szp.X += szf.Width;
										g.DrawString(bis, f, Brushes.Black, szp, sf);
										szp.X += szv.Width;
									}
									// The upper bound is right-aligned in its own column. When
									// there is no lower bound the "bis" symbol is skipped, but the
									// column position is kept.
									szp.X += szs.Width;
									g.DrawString(kb(k, wk), f, Brushes.Black, szp, sf);
									szp.X += szv.Width;
								}
							}
						}
						if (qui != -1 && showBezeichnung)
						{
							// Without values, one space separates the label from the colour box.
							if (!showValues)
								szp.X += szv.Width;
							sf.Alignment = StringAlignment.Near;
							g.DrawString(wk.bezeichnung, f, Brushes.Black, szp, sf);
						}
						qui++;
						gzc++;

						// A column ends after every zeilenCountGes entries, or when the entries
						// run out.
						if (gzc % zeilenCountGes == 0 || qui >= k.Count) break;
						zclmn += zeilenvabstand + huy;
					}
					if (qui >= k.Count) break;
					// Moves to the next column by one gap plus one column width.
					spaltenY += spaltenabstand + spaltenWidthText;
				}

				if (stringscount > 0)
				{
					int h1 = (copyrightText == "" ? zeilenCountGes : zeilenCountGes - 1);

					sf.Alignment = StringAlignment.Near;
					sf.LineAlignment = StringAlignment.Near;
					// spaltenY still holds the last drawn column, so the info text goes one column
					// further to the right.
					rt.X = spaltenY + spaltenabstand + spaltenWidthText;
					rt.Y = zeilenvabstand;
					rt.Width = spaltenWidthText;
					rt.Height = huy * zeilenCountGes + zeilenvabstand * (zeilenCountGes - 1) - (copyrightText == "" ? 0 : zeilenvabstand + huy);
					if (infoText != "")
						g.DrawString(infoText, f, Brushes.Black, (RectangleF)rt, sf);

					rt.Y += rt.Height;
					rt.Height = zeilenvabstand + huy;
					if (copyrightText != "")
					{
						Font cr = new Font(f.FontFamily, f.SizeInPoints * 0.8f);
						sf.LineAlignment = StringAlignment.Center;
						g.DrawString(copyrightText, cr, Brushes.Black, (RectangleF)rt, sf);
						cr.Dispose();
					}
				}
			}
			finally
			{
				// Only the last font is disposed here, because AdjustFont already disposed every
				// font it replaced.
				g.RestoreTransform(ixx);
				f.Dispose();
				sf.Dispose();
			}
		}

		/// <summary>
		/// Shrinks the font in 5% steps until the measured text fits rt, for example 20, 19, 18.05
		/// and so on.
		/// </summary>
		private Font AdjustFont(IGraphics g, Font font, string str, RectangleF rt)
		{
			while (true)
			{
				SizeF sz = g.MeasureString(str, font);
				if (sz.Width <= rt.Width && sz.Height <= rt.Height)
					return font;
				else
				{
					float f = font.Size * 9.5f / 10f;

					// Stops once multiplying by 0.95 no longer changes the size, so the loop
					// cannot run forever.
					if (f == font.Size)
						return font;
					// The font passed in is disposed, so callers must use the returned font.
					// Replacement fonts are always Arial, whatever family the passed font had.
					font.Dispose();
					font = null;
					font = new Font("Arial", f);
				}
			}
		}

		/// <summary>
		/// Same shrinking loop, but the text is measured with rt's size as the layout area and with
		/// sf, so it wraps within rt.
		/// </summary>
		private Font AdjustFont(IGraphics g, Font font, string str, RectangleF rt, StringFormat sf)
		{
			while (true)
			{
				SizeF sz = g.MeasureString(str, font, rt.Size, sf);
				if (sz.Width <= rt.Width && sz.Height <= rt.Height)
					return font;
				else
				{
					float f = font.Size * 9.5f / 10f;
					if (f == font.Size)
						return font;
					font.Dispose();
					font = null;
					font = new Font("Arial", f);
				}
			}
		}

		private string HtmlColor(Color col)
		{
			// Lowercase hex with alpha dropped: R=255, G=0, B=128 gives "#ff0080".
			return string.Format("#{0:x2}{1:x2}{2:x2}", col.R, col.G, col.B);
		}

		public string RenderLegendAsHtml(Klassifizierung k, string caption)
		{
			string text;
			int spaltenCountGes = k.Count + (showRestklasse ? 1 : 0);
			// Unlike DrawLegend, the column count comes from the entry count and not the aspect
			// ratio: 10 entries give floor(sqrt(10)+0.5) = 3 columns of 4 rows.
			float aufgespreizt = multicolumn ? (float)Math.Sqrt(spaltenCountGes) + 0.5f : 1;
			int spaltencount = Math.Max(1, (int)Math.Floor(aufgespreizt));
			int stringscount = (infoText == "" && copyrightText == "" ? 0 : 2);
			int zeilenCountGes = (int)Math.Ceiling((float)spaltenCountGes / spaltencount);
			text = "<table width=\"100%\">\n";
			text += "<thead><tr><td colspan=\"" + (spaltencount + stringscount).ToString() + "\" align=\"left\"><p class=\"header\">" + caption + "</p></td></tr></thead>\n";
			text += "<tbody><tr><td height=\"100%\">\n";

			for (int i = 0; i < spaltencount; i++)
			{
				text += "<table height=\"100%\" width=\"100%\">";
				for (int j = 0; j < zeilenCountGes; j++)
				{
					// Fills column by column. With the Restklasse shown, the index is shifted by
					// one so the first cell maps to -1. Indexes past the end are skipped, so the
					// last column may be shorter.
					int wkIndex = j + i * zeilenCountGes + (showRestklasse ? -1 : 0);

					if (wkIndex < k.Count)
					{
						Werteklasse wk = wkIndex == -1 ? k.Restklasse : k[wkIndex];

						// The colour swatch is a VML rectangle filled with the representative
						// colour of the class brush.
						text += "<tr><td><v:rect fillcolor=\"" + HtmlColor(BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(wk.farbe)) +
							 "\" strokecolor=\"#000000\" style=\"position:relative;top:1;left:1;width:12;height:12\"></v:rect></td>";

						if (showValues)
						{
							// Value cells always span three columns together (lower, bis, upper),
							// using colspan for open ends so all rows align.
							if (wkIndex == -1)
								text += "<td colspan=\"3\" align=\"center\" nowrap>" + wk.bezeichnung + "</td>";
							else if (wk.von == null)
								text += "<td colspan=\"2\" align=\"right\" nowrap>" + unendlichUnten + "</td><td align=\"right\">" + kb(k, wk) + "</td>";
							else if (wk.bis == null)
								text += "<td align=\"right\">" + kv(k, wk) + "</td><td colspan=\"2\" nowrap>" + unendlichOben + "</td>";
							else
								text += "<td align=\"right\">" + kv(k, wk) + "</td><td align=\"center\">" + bis + "</td><td align=\"right\">" + kb(k, wk) + "</td>";
						}
						// Here the label is added for the Restklasse too, unlike in DrawLegend.
						if (showBezeichnung)
							text += "<td>" + wk.bezeichnung + "</td>";
						text += "</tr>\r\n";
					}
				}
				text += "</table>\r\n";
				if (i < spaltencount - 1)
					text += "</td><td height=\"100%\">\n";
			}

			if (stringscount > 0)
			{
				text += "</td><td width=5></td><td height=\"100%\"><table height=\"100%\" width=\"100%\" valign=\"top\"><tr><td class=\"infotext\" valign=\"top\">" + infoText.Replace("\n", "<br/>") + "\r\n</td></tr><tr valign=\"bottom\"><td class=\"copyrighttext\">" + copyrightText + "</td></tr></table>";
			}
			text += "</td></tr></tbody>\r\n";
			text += "</table>\r\n";

			return text;
		}
	}
}
