/*
 * Stores PageSettings as attributes of a single XML element and rebuilds them on read. Read starts
 * from a fresh PageSettings, so any absent attribute keeps that new object's value. It then
 * matches the stored paper against the sizes the stored printer offers: first by name, then by
 * width and height within one unit, then by the same size rotated. Only if all three fail does it
 * create a custom size.
 */
using System;
using System.Drawing.Printing;
using System.Xml;
using BriveVik.Common.Properties;
using BriveVik.Common.Xml;

namespace BriveVik.Common.Xml.Special
{
	public static class PageSettingsSerialization
	{
		public static void Write(LTXmlWriterHelper LTWriter, string tag, PageSettings ps)
		{
			LTWriter.WriteStartElement(tag);
			LTWriter.WriteAttributeString("Landscape", ps.Landscape);
			LTWriter.WriteAttributeString("Margins_Top", ps.Margins.Top);
			LTWriter.WriteAttributeString("Margins_Left", ps.Margins.Left);
			LTWriter.WriteAttributeString("Margins_Right", ps.Margins.Right);
			LTWriter.WriteAttributeString("Margins_Bottom", ps.Margins.Bottom);
			LTWriter.WriteAttributeString("Paper_Kind", ps.PaperSize.Kind.ToString());
			LTWriter.WriteAttributeString("Paper_Width", ps.PaperSize.Width);
			LTWriter.WriteAttributeString("Paper_Height", ps.PaperSize.Height);
			LTWriter.WriteAttributeString("Paper_Name", ps.PaperSize.PaperName);
			LTWriter.WriteAttributeString("PaperSource_Name", ps.PaperSource.SourceName);
			LTWriter.WriteAttributeString("PrinterResolution_Kind", ps.PrinterResolution.Kind.ToString());
			LTWriter.WriteAttributeString("PrinterSettings_PrinterName", ps.PrinterSettings.PrinterName);
			LTWriter.WriteEndElement();
		}

		public static PageSettings Read(LTXmlReaderHelper LTReader, string tag, PageSettings _default)
		{
			// If the element is missing, this returns the caller's default object itself, not a
			// copy.
			XmlReader child = LTReader.Read(tag) as XmlReader;
			if (child == null) return (_default);
			LTXmlReaderHelper LTChild = new LTXmlReaderHelper(child);
			PageSettings res = new PageSettings();
			res.Landscape = LTChild.GetAttribute("Landscape", res.Landscape);

			res.Margins.Top = LTChild.GetAttribute("Margins_Top", res.Margins.Top);
			res.Margins.Left = LTChild.GetAttribute("Margins_Left", res.Margins.Left);
			res.Margins.Right = LTChild.GetAttribute("Margins_Right", res.Margins.Right);
			res.Margins.Bottom = LTChild.GetAttribute("Margins_Bottom", res.Margins.Bottom);

			PaperKind pkind = (PaperKind)Enum.Parse(typeof(PaperKind), LTChild.GetAttribute("Paper_Kind", PaperKind.Custom.ToString()));
			int width = LTChild.GetAttribute("Paper_Width", res.PaperSize.Width);
			int height = LTChild.GetAttribute("Paper_Height", res.PaperSize.Height);
			string name = LTChild.GetAttribute("Paper_Name", res.PaperSize.PaperName);

			res.PaperSource.SourceName = LTChild.GetAttribute("PaperSource_Name", res.PaperSource.SourceName);

			// Enum.Parse throws when the attribute text names no PrinterResolutionKind member.
			res.PrinterResolution.Kind = (PrinterResolutionKind)Enum.Parse(typeof(PrinterResolutionKind), LTChild.GetAttribute("PrinterResolution_Kind", PrinterResolutionKind.Medium.ToString()));
			res.PrinterSettings.PrinterName = LTChild.GetAttribute("PrinterSettings_PrinterName", res.PrinterSettings.PrinterName);

			// An unknown printer only triggers a warning box; reading carries on with whatever
			// paper sizes PrinterSettings then reports.
			if (!res.PrinterSettings.IsValid)
			{
				string txt = String.Format(Resources.PrinterNotFound, res.PrinterSettings.PrinterName);
				System.Windows.Forms.MessageBox.Show(null, txt, System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
			}
			// PaperSize vergleichsweise komplex zu finden.
			bool found = false;
			foreach (PaperSize ps in res.PrinterSettings.PaperSizes)
			{
				if (ps.PaperName == name)
				{
					res.PaperSize = (ps);
					found = true;
					break;
				}
			}
			if (!found)
				foreach (PaperSize ps in res.PrinterSettings.PaperSizes)
				{
					// The tolerance is one unit per side, so a stored width of 827 matches a
					// listed width of 826, 827 or 828.
					if (Math.Abs(ps.Width - width) <= 1 && Math.Abs(ps.Height - height) <= 1)
					{
						res.PaperSize = ps;
						found = true;
						break;
					}
				}
			if (!found)
				foreach (PaperSize ps in res.PrinterSettings.PaperSizes)
				{
					// Width and height are compared swapped, and a match toggles Landscape: a
					// stored 1100 by 850 that matches a listed 850 by 1100 flips the stored
					// orientation.
					if (Math.Abs(ps.Width - height) <= 1 && Math.Abs(ps.Height - width) <= 1)
					{
						res.PaperSize = ps;
						res.Landscape = !res.Landscape;
						found = true;
						break;
					}
				}

			// With no match at all, a custom size is built from the stored name, width and height.
			if (!found)
				res.PaperSize = new PaperSize(name, width, height);
			return res;
		}
	}
}
