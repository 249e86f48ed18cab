using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using Resource = BriveVik.Easymap.App.AnalyseCommands_Resources;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.MapElements
{
	/// <summary>
	/// Base of the commands that put a legend of one provider (analysis, layer, map) on the active
	/// sheet; the subclasses supply the legend factory. The insertion is one undo step.
	/// </summary>
	public abstract class CommandNeueLegendeBlatt : XamlCommand
	{
		protected CommandNeueLegendeBlatt(EMDocument doc, ILTComponent legendProvider)
			: base(Resource.CommandNeueLegendeBlatt)
		{
			Document = doc;
			LegendProvider = legendProvider;
		}

		public EMDocument Document { get; internal set; }

		public ILTComponent LegendProvider { get; private set; }

		/// <summary>
		/// The factory that makes the legend; null when no legend can be made for the provider.
		/// </summary>
		protected abstract ElementFactory CreateInnerFactory();

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			Visible = LegendProvider != null;
			Enabled = Document?.ActivePage?.MapContainer != null;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (LegendProvider == null || Document == null)
				return;
			// The sheet is the page's paper, into which the toolbox and the map command insert too.
			WindowlessContainer sheet = Document.ActivePage?.MapContainer?.Zeichenflaeche;
			if (sheet == null)
				return;
			ElementFactory factory = CreateInnerFactory();
			if (factory == null)
				return;

			Document.UndoManager?.BeginContainer(this.Text);
			try
			{
				// The legend is inserted at the sheet's corner and grows about its centre as it lays out
				// its rows; its corner is then put on the corner of the sheet's usable area (inside the
				// margins), so that it lies on the sheet.
				if (factory.CreateAndInsert(sheet) && factory.InnerObject is WindowlessComponent legend && legend.Parent == sheet)
				{
					RectangleF corner = ((WindowlessComponent)sheet).UsableArea.Normalized.Bounds;
					legend.SetLeft(corner.Left);
					legend.SetTop(corner.Top);
				}
			}
			finally
			{
				Document.UndoManager?.EndContainer();
			}
		}
	}
}
