/*
 * Groups one or more selected layers under a new light compound layer. With multiselect the
 * command runs once per selected layer in a shared MultiCommandExecutionContext: the first call
 * puts a list into its Tag, each call adds its own layer, and the last call does the grouping
 * inside one undo transaction. GroupLayers creates the group through ICreateComponentService in
 * the first layer's parent, moves every given layer into it and places the group at the smallest
 * former index among them.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Services;
using BriveVik.Common.Logging;
using BriveVik.Common.Undo;
using BriveVik.Drawing;
using BriveVik.Drawing.Skia;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.CompoundLayerCommands
{
	public class CommandGroupLayer : XamlCommand
	{
		public static string CommandName = "CommandGroupLayer";
		private static string CommandCaption = "Gruppieren";
		public GeographicLayer Layer;

		public CommandGroupLayer( GeographicLayer gl ) :
			base( CommandName, CommandCaption )
		{
			Layer = gl;
			SupportsMultiselect = true;
		}

		#region Overrides
		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			Enabled = Layer != null;
			// Enabled for any bound layer, but shown only when the layer sits directly in a
			// GeographicArea.
			Visible = Layer != null && Layer.Parent is GeographicArea;
		}

		protected override void OnExecute( CommandExecuteArgs executeArgs )
		{
			if( Layer == null )
				return;
			var eac = executeArgs.ExecutionContext as MultiCommandExecutionContext;
			// Outside a multi-command context nothing happens, even for a single layer.
			if( eac == null )
				return;
			if( eac.IsFirstConsumer )
			{
				eac.Tag = new List<WindowlessComponent>();
			}
			( (List<WindowlessComponent>)eac.Tag ).Add( Layer );
			if( eac.IsLastConsumer )
			{
				var sp = Layer;
				using( var usc = new CommandUndoScope( sp ) )
				{
					usc.BeginTransaction( Text );
					try
					{
						// Only the last consumer groups, so with three selected layers the first
						// two calls just collect and the third moves all three.
						GroupLayers( (List<WindowlessComponent>)eac.Tag, sp );
					}
					finally
					{
						usc.EndTransaction();
					}
				}
			}
		}
		#endregion

		public static CompoundLayerLight CreateGroupLayerCore( IServiceProvider serviceProvider, WindowlessContainer parent )
		{
			if( serviceProvider == null )
				throw new ArgumentNullException( nameof( serviceProvider ) );
			var cs = serviceProvider.GetService<ICreateComponentService>();
			if( cs == null )
				throw new InvalidOperationException( "Service ICreateComponentService nicht verfügbar." );
			CreateComponentArgs cp = new CreateComponentArgs();
			cp.Container = parent;
			cp.ComponentType = typeof( CompoundLayerLight );
			// Returns null instead of throwing when the service refuses this container, so callers
			// must check the result.
			if( cs.SupportsCreate( cp ) == false )
			{
				return null;
			}
			var newComponent = cs.Create( cp ) as CompoundLayerLight;
			return newComponent;
		}

		public static CompoundLayerLight GroupLayers( IEnumerable<WindowlessComponent> layers, IServiceProvider serviceProvider )
		{
			WindowlessComponent wc1 = layers.FirstOrDefault();
			if( wc1 == null )
				return null;
			// The first layer's parent is used for the whole set, and every layer is removed from
			// that parent's child list.
			WindowlessContainer parent = wc1.Parent;
			if( parent == null )
				return null;
			var comp = CreateGroupLayerCore( serviceProvider, parent );

			if( comp == null )
				return null;

			int index = parent.Childs.IndexOf( comp );

			{
				foreach( var wc in layers )
				{
					// Keeps the lowest index seen; e.g. layers at 4 and 2 with the new group at 6
					// give 2, so the group lands where the first of them stood.
					index = Math.Min( index, parent.Childs.IndexOf( wc ) );
					parent.Childs.Remove( wc );
					comp.Childs.Add( wc );
				}
			}

			parent.MoveChildTo( comp, index );
			return comp;
		}
	}
}
