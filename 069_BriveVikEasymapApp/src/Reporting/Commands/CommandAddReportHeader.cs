/*
 * Adds a report header to a report windowless component as one undoable step. The command is
 * enabled only while a document and a report are present. Execution opens an undo container and
 * lets EMReportHeaderFactory insert a header at the report's centre. It then compares the children
 * before and after to find the single new EMReportHeader and finishes its setup. Any failure
 * cancels the container and rethrows.
 */
using System;
using BriveVik.Common.Graphics;
using BriveVik.Common;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Easymap.App.Doc;

using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.App.Reporting.Factories;
using System.Linq;

namespace BriveVik.Easymap.App.Reporting.Commands
{
	internal class CommandAddReportHeader : XamlCommand
	{
		public static string DefaultName = "CommandAddReportHeader";

		public CommandAddReportHeader(EMDocument doc, EMReportWindowlessComponent reportWc)
			: base(Reporting_Commands_Resources.CommandAddReportHeader)
		{
			this.Name = DefaultName;
			this.Document = doc;
			this.ReportWc = reportWc;
		}

		#region Object Structure


		public EMDocument Document { get; set; }

		public EMReportWindowlessComponent ReportWc { get; set; }

		#endregion

		#region Verhalten

		/// <summary>
		/// Both the document and the report behind ReportWc are needed, so the menu cannot offer
		/// the command when OnExecute would do nothing.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (Document == null)
					return false;

				return ReportWc?.Report != null;
			}
		}
		#endregion 

		#region Visual Item

		protected override IImage InternalGetIconImage(IconProviderArgs args)
		{
			return TextElement.GetStaticIcon(args);
		}

		#endregion

		#region Execution

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (this.Document == null || ReportWc?.Report == null)
				return;

			// Undo

			this.Document.UndoManager.BeginContainer(this.Text);

			EMReportHeaderFactory factory= new EMReportHeaderFactory();
			factory.Document = this.Document;

			try
			{
				// Snapshot taken before insertion; the set difference below relies on it to
				// identify what the factory added.
				ILTComponent[] currentChilds= ReportWc.Childs.ToArray();

				// Objekt innerhalb des Reports zentriert erzeugen

				PointF position = ReportWc.Viewport.Origin + 0.5f * ReportWc.Viewport.SpanClockwise + 0.5f * ReportWc.Viewport.SpanAntiClockwise;

				// The position is the centre of the viewport parallelogram: with Origin (0,0),
				// SpanClockwise (100,0) and SpanAntiClockwise (0,50) it is (50,25).
				factory.CreateAndInsert(ReportWc, position);

				ILTComponent[] newChilds= ReportWc.Childs.Except(currentChilds).ToArray();

				// Zero or several new children mean the factory did not insert exactly one object,
				// so the undo container is cancelled in the catch block.
				if (newChilds.Length != 1)
					throw new Exception("Die Überschrift wurde nicht korrekt eingefügt.");

				EMReportHeader header= newChilds[0] as EMReportHeader;
				if (header==null)
					throw new Exception("Die Überschrift wurde mit falschem Typ eingefügt.");

				EMReportWindowlessComponentFactory.FinishInitTextHeader(header, this.ReportWc);
				this.Document.UndoManager.EndContainer();
			}
			catch (Exception )
			{
				// Rolls back everything recorded since BeginContainer, so a half-inserted header
				// does not stay in the document or the undo history.
				this.Document.UndoManager.CancelContainer();
				throw;
			}
		}

		#endregion 
	}
}
