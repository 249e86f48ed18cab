/*
 * Replaces a compound layer by a plain group layer holding the same children. OnExecute creates
 * the group under the same parent through CommandGroupLayer.CreateGroupLayerCore, copies caption
 * and comment, moves every child across, puts the group at the old layer's position and then
 * deletes the old layer through IDeleteComponentService, all inside one undo transaction.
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
using System.Linq;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.CompoundLayerCommands
{
	public class CommandExtractLayer : XamlCommand
	{
		public static string CommandName = "CommandExtractLayer";
		private static string CommandCaption = "In Gruppe umwandeln";
		public CompoundLayer CompoundLayer;

		public CommandExtractLayer( CompoundLayer gl ) :
			base( CommandName, CommandCaption )
		{
			CompoundLayer = gl;
		}

		#region Overrides
		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			// Shown whenever a compound layer is bound, but enabled only if that layer may be
			// deleted, since execution ends by deleting it.
			Enabled = CompoundLayer != null && CompoundLayer.CanDelete;
			Visible = CompoundLayer != null;
		}

		protected override void OnExecute( CommandExecuteArgs executeArgs )
		{
			if( CompoundLayer == null )
				return;

			var sp = CompoundLayer;
			using( var usc = new CommandUndoScope( sp ) )
			{
				usc.BeginTransaction( Text );
				try
				{

					var nl = CommandGroupLayer.CreateGroupLayerCore( sp, CompoundLayer.Parent );
					if( nl == null )
						return;
					nl.Caption = CompoundLayer.Caption;
					nl.Comment = CompoundLayer.Comment;
					// The position is read before any child moves, so the group can take the
					// compound layer's place in the parent.
					int idx = CompoundLayer.Parent.Childs.IndexOf( CompoundLayer );
					// Copying to an array first lets the loop remove children from the list
					// without iterating over that same list.
					ILTComponent[] lens = CompoundLayer.Childs.ToArray();
					foreach( ILTComponent le in lens )
					{
						CompoundLayer.Childs.Remove( le );
						nl.Childs.Add( le );
					}
					CompoundLayer.Parent.MoveChildTo( nl, idx );
					DeleteComponent( CompoundLayer, sp );
				}
				finally
				{
					usc.EndTransaction();
				}
			}
		}

		private void DeleteComponent( WindowlessComponent wc, IServiceProvider serviceProvider )
		{
			var dcs = serviceProvider.GetService<IDeleteComponentService>();
			// Without the service an assertion fires and the compound layer stays in place next to
			// the new group, now without children.
			if( dcs == null )
			{
				System.Diagnostics.Trace.Assert( false, "DeleteComponentService nicht gefunden" );
				return;
			}

			DeleteComponentArgs args = new DeleteComponentArgs( wc );
			if( dcs.SupportsDelete( args ) )
			{
				dcs.Delete( args );
				TraceHelper.Assert( wc.Deleted, false );
			}

		}

		#endregion

	}
}
