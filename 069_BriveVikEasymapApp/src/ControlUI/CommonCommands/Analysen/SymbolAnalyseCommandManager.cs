/*
 * Adds symbol-analysis commands to a layer on top of the base set: conversion commands, and four
 * placement commands that act on the selection. ShouldRemoveCommand marks the same command types
 * for removal, so any command type added in AddCommands must also be listed there.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen
{
	public class SymbolAnalyseCommandManager : AnalyseCommandsManager
	{
		protected override void AddCommands()
		{
			base.AddCommands();

			// Conversion commands are added only for symbol analysis layers, while the placement
			// commands are added for any component.
			var tl = this.Component as SymbolAnalysisLayer;
			if(tl != null)
			{
				foreach(var cmdDiaUmwandelnList in DiagrammanalyseUmwandelnCommand.GetUmwandelnCommands(tl, this.Document))
				{
					this.Component.Commands.Add(cmdDiaUmwandelnList);
				}
			}

			PlacementCommand cmdPlacement = new PlacementCommand(Component, this.Document);
			cmdPlacement.RespectSelection = true;
			this.Component.Commands.Add(cmdPlacement);

			var cmdPlacementAttach = new AttachPlacementCommand(Component, this.Document);
			cmdPlacementAttach.RespectSelection = true;
			this.Component.Commands.Add(cmdPlacementAttach);

			var cmdCentralPlacement = new CentralPlacementCommand(Component, this.Document);
			cmdCentralPlacement.RespectSelection = true;
			this.Component.Commands.Add(cmdCentralPlacement);

			var resolvePlacement = new ResolveClustersPlacementCommand(Component, this.Document);
			resolvePlacement.RespectSelection = true;
			this.Component.Commands.Add(resolvePlacement);
		}

		protected override bool ShouldRemoveCommand(Command c)
		{
			if (base.ShouldRemoveCommand(c))
			{
				return true;
			}

			if (c is DiagrammanalyseUmwandelnCommand)
			{
				return true;
			}

			if (c is PlacementCommand)
			{
				return true;
			}

			if (c is AttachPlacementCommand)
			{
				return true;
			}

			if (c is CentralPlacementCommand)
			{
				return true;
			}

			if (c is ResolveClustersPlacementCommand)
			{
				return true;
			}

			return false;
		}
	}
}
