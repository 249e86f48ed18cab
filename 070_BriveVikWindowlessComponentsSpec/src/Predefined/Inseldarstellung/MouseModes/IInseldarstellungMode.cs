/*
 * Mouse mode that produces a polygon mask, raises ModeFinished when it is done, and carries a
 * caller-settable tag.
 */
using System;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes
{
	public interface IInseldarstellungMode
	{
		event EventHandler ModeFinished;
		PolygonF Mask { get; }
		object Tag { get; set; }
		string Description { get; }
	}
}
