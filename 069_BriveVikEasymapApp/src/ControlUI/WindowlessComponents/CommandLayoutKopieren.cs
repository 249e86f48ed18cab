using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using MelraniaLayoutKopieren = BriveVik.Maps.Providers.MELRANIA.UI.Commands.CommandLayoutKopieren;
using DlgLayoutKopieren = BriveVik.Easymap.App.Dialogs.LayoutKopieren.DlgLayoutKopieren;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Remembers the layout (styles, text and symbol positions, texts) of a layer's MELRANIA map,
	/// so that CommandLayoutEinfuegen can transfer it onto another layer of the same kind. The
	/// layer is a geographic layer or a compound layer (its main child).
	/// </summary>
	public class CommandLayoutKopieren : Command
	{
		private static WeakReference<MelraniaLogicalLayer> s_CopiedLayout;

		public CommandLayoutKopieren(WindowlessComponent layer)
			: this(layer, null)
		{
		}

		public CommandLayoutKopieren(WindowlessComponent layer, EMDocument doc)
			: base(ControlUI_WindowlessComponents_Resources.LayoutKopieren)
		{
			Layer = layer;
			Document = doc;
		}

		public WindowlessComponent Layer { get; private set; }

		public EMDocument Document { get; set; }

		/// <summary>
		/// The MELRANIA map of a geographic layer, or of the main child of a compound layer; null
		/// for other layers.
		/// </summary>
		internal static MelraniaLogicalLayer GetMelraniaLayer(WindowlessComponent layer)
		{
			if (layer is CompoundLayer cl)
				layer = cl.MainChild;
			return (layer as GeographicLayer)?.LogicalLayer as MelraniaLogicalLayer;
		}

		/// <summary>
		/// The map whose layout was copied last, while it still exists.
		/// </summary>
		internal static MelraniaLogicalLayer CopiedLayout
		{
			get
			{
				MelraniaLogicalLayer ll = null;
				if (s_CopiedLayout != null && s_CopiedLayout.TryGetTarget(out ll))
					return ll;
				return null;
			}
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			Visible = GetMelraniaLayer(Layer) != null;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			MelraniaLogicalLayer ll = GetMelraniaLayer(Layer);
			if (ll != null)
				s_CopiedLayout = new WeakReference<MelraniaLogicalLayer>(ll);
		}
	}

	/// <summary>
	/// Transfers the layout remembered by CommandLayoutKopieren onto this layer's MELRANIA map,
	/// after asking which parts to take (styles, positions, texts), as one undo step of the
	/// document.
	/// </summary>
	public class CommandLayoutEinfuegen : Command
	{
		public CommandLayoutEinfuegen(WindowlessComponent layer, EMDocument doc)
			: base(ControlUI_WindowlessComponents_Resources.LayoutInsert)
		{
			Layer = layer;
			Document = doc;
		}

		public WindowlessComponent Layer { get; private set; }

		public EMDocument Document { get; set; }

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			MelraniaLogicalLayer destination = CommandLayoutKopieren.GetMelraniaLayer(Layer);
			MelraniaLogicalLayer source = CommandLayoutKopieren.CopiedLayout;
			Visible = destination != null;
			Enabled = source != null && destination != null && source != destination && source.GetType() == destination.GetType();
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
		{
			MelraniaLogicalLayer destination = CommandLayoutKopieren.GetMelraniaLayer(Layer);
			MelraniaLogicalLayer source = CommandLayoutKopieren.CopiedLayout;
			if (destination == null || source == null || !executeArgs.AllowUI)
				return;

			var cmd = new MelraniaLayoutKopieren(destination);
			cmd.Source = source;
			using (var dlg = new DlgLayoutKopieren())
			{
				dlg.UseDarstellung = cmd.Options.Grenzdarstellungen && cmd.Options.Textdarstellungen && cmd.Options.Symboldarstellungen;
				dlg.UsePositions = cmd.Options.Gebietstextpunkte && cmd.Options.Gebietssymbolpunkte && cmd.Options.Grenztextpunkte;
				dlg.UseTexts = cmd.Options.Gebietstextwortlaute;
				if (dlg.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK)
					return;
				cmd.Options.Grenzdarstellungen = dlg.UseDarstellung;
				cmd.Options.Textdarstellungen = dlg.UseDarstellung;
				cmd.Options.Symboldarstellungen = dlg.UseDarstellung;
				cmd.Options.Gebietstextpunkte = dlg.UsePositions;
				cmd.Options.Gebietssymbolpunkte = dlg.UsePositions;
				cmd.Options.Grenztextpunkte = dlg.UsePositions;
				cmd.Options.Gebietstextwortlaute = dlg.UseTexts;
			}

			var undo = Document?.UndoManager;
			undo?.BeginContainer(ControlUI_WindowlessComponents_Resources.LayoutInsert, null);
			try
			{
				cmd.Update(executeArgs.ExecutionContext);
				if (cmd.Enabled)
					await cmd.ExecuteAsync(executeArgs.ExecutionContext);
			}
			catch (Exception ex)
			{
				TraceHelper.DisplayError(executeArgs.GetParentIWindow(), ex, ControlUI_WindowlessComponents_Resources.ErrorLayoutInsert);
			}
			finally
			{
				undo?.EndContainer();
			}
			Layer?.Invalidate();
		}
	}
}
