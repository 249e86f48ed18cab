using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.ImportExport.Export;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapViewHelper.GraphicsExportModel
{
	/// <summary>
	/// Exportdokument, das ein WindowlessComponent (oder einen Ausschnitt davon) als Grafik ausgibt.
	/// Das Bildformat setzt die Transformation vom Viewport in die Bildpunkte; hier wird nur gezeichnet.
	/// </summary>
	public class WindowlessComponentGraphicsExportDocument : GraphicsExportDocument
	{
		public WindowlessComponentGraphicsExportDocument()
		{
			this.BeforeExportGraphics += (s, e) => InternalBeforeExportGraphics(e);
			this.ExportGraphics += (s, e) => InternalExportGraphics(e);
			this.AfterExportGraphics += (s, e) => InternalAfterExportGraphics(e);
		}

		/// <summary>
		/// Das zu exportierende Objekt.
		/// </summary>
		public WindowlessComponent Component { get; set; }

		/// <summary>
		/// Der exportierte Ausschnitt (in den Koordinaten von Component.Location); null = ganzes Objekt.
		/// </summary>
		public ParallelogramF Clip { get; set; }

		/// <summary>
		/// Bei true wird der Blatthintergrund mit exportiert.
		/// </summary>
		public bool ExportPaper { get; set; }

		public static IIconProvider GetStaticIconProvider()
		{
			return new XamlImageIconProvider("Grafikexport", GetStaticXamlImageDef());
		}

		public static string GetStaticXamlImageDef()
		{
			return BriveVik.Easymap.Controls.Properties.Resources.GrafikexportXaml;
		}

		protected virtual void InternalBeforeExportGraphics(GraphicsExportEventArgs e)
		{
		}

		/// <summary>
		/// Zeichnet Component in die Grafik des Bildformats; die Papiere bekommen für die Dauer des
		/// Zeichnens die Einstellung ExportPaper, ohne Changed-Ereignis: der Export hinterlässt keinen
		/// Rückgängig-Schritt und kein geändertes Dokument.
		/// </summary>
		protected virtual void InternalExportGraphics(GraphicsExportEventArgs e)
		{
			if (Component == null || e.Graphics == null)
				return;

			var papers = new List<Paper>();
			if (Component is Paper p)
				papers.Add(p);
			if (Component is ILTContainer container)
				papers.AddRange(LTComponentHelper.FindByType<Paper>(container, false));

			var oldValues = new List<bool>();
			foreach (var paper in papers)
			{
				oldValues.Add(paper.ExportBackground);
				paper.SuspendChangedEvent();
				paper.ExportBackground = ExportPaper;
				paper.ResumeChangedEvent();
			}
			try
			{
				PaintArgs pa = new PaintArgs(e.Graphics, e.DrawAction, e.PaintableArea)
				{
					AddMetafileComments = e.AddMetafileComments,
					PerformLayout = true,
				};
				Component.Draw(pa);
			}
			finally
			{
				for (int i = 0; i < papers.Count; i++)
				{
					papers[i].SuspendChangedEvent();
					papers[i].ExportBackground = oldValues[i];
					papers[i].ResumeChangedEvent();
				}
			}
		}

		protected virtual void InternalAfterExportGraphics(GraphicsExportEventArgs e)
		{
		}
	}
}
