using System;

namespace BriveVik.Drawing
{
	/// <summary>
	/// Bietet Helfermethoden der Art SaveAll-RestoreAll, SaveTransform-RestoreTransform und SaveClip-RestoreClip.
	/// </summary>
	public static class GraphicsStateHelper
	{
		/// <summary>
		/// Nur für Debugging
		/// </summary>
		public static long s_trackerId;
		/// <summary>
		/// Nur für Debugging
		/// </summary>
		public static long s_nestedId;

		static GraphicsStateHelper()
		{
			GraphicsStateMode = GraphicsStateModes.UseRestoredProperties;
		}

		/// <summary>
		/// Ermittelt den verwendeten Modus.
		/// </summary>
		public static GraphicsStateModes GraphicsStateMode { get; set; }

		/// <summary>
		///  Aktiviert die Prüfung "Zeichenoperation außerhalb SaveTransform-Block".
		/// </summary>
		public static bool CheckInvalidModifications { get; set; }

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		public static IGraphicsStateEx SaveTransform(this IGraphics g)
		{
			return SaveTransform(g, false, GraphicsStateMode);
		}

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		/// <param name="makeOldStatePropertyAvailable">
		/// Erleichtert bei Debugging-Aufgaben das Nachvollziehen, indem
		/// Transform und Clip im erstellten IGraphicsStateEx-Objekt verfügbar sind.
		/// </param>
		public static IGraphicsStateEx SaveTransform(this IGraphics g, bool makeOldStatePropertyAvailable)
		{
			return SaveTransform(g, makeOldStatePropertyAvailable, GraphicsStateMode);
		}

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		/// <param name="makeOldStatePropertyAvailable">
		/// Erleichtert bei Debugging-Aufgaben das Nachvollziehen, indem
		/// Transform und Clip im erstellten IGraphicsStateEx-Objekt verfügbar sind.
		/// </param>
		public static IGraphicsStateEx SaveTransform(this IGraphics g, bool makeOldStatePropertyAvailable, GraphicsStateModes forcedMode)
		{
			GraphicsStateEx gs = new GraphicsStateEx
			{
				Mode = forcedMode,
				StateType = GraphicsStateExTypes.SaveTransform,
				CreatedFor = g,
				TrackID = s_trackerId++,
				NestedID = s_nestedId++
			};
			if (gs.Mode == GraphicsStateModes.UseGraphicsState)
			{
				gs.State = g.Save();
				if (makeOldStatePropertyAvailable)
				{
					gs.Matrix = g.Transform;
					gs.MatrixValid = true;
				}
			}
			else
			{
				gs.Matrix = g.Transform;
				gs.MatrixValid = true;
			}

			return gs;
		}

		/// <summary>
		/// Stellt den Zustand aus 'gsEx' wieder her.
		/// </summary>
		/// <param name="gsEx">Von SaveTransform abgelieferter Zustand.</param>
		public static void RestoreTransform(this IGraphics g, IGraphicsStateEx gsEx)
		{
			GraphicsStateEx gs = gsEx as GraphicsStateEx;
			if (gs == null)
				throw new ArgumentException("gsEx");
			if (gs.CreatedFor.GetID() != g.GetID())
				throw new ArgumentException("gsEx");
			s_nestedId--;
			if (gs.StateType != GraphicsStateExTypes.SaveTransform)
				throw new ArgumentException("Dieses Objekt wurde nicht über SaveTransform geliefert.", "gsEx");
			if (gs.Mode == GraphicsStateModes.UseGraphicsState)
			{
				if (gs.State == null)
					throw new InvalidOperationException("113953209: Dieses Objekt wurde bereits in einem Aufruf RestoreTransform verwendet.");
				g.Restore(gs.State);
				gs.State = null;
				gs.MatrixValid = true;
				if (gs.Matrix != null)
				{
					gs.Matrix.Dispose();
					gs.Matrix = null;
				}
				gs.MatrixValid = false;
				gs.ClipValid = false;
			}
			else
			{
				if (gs.Matrix == null)
					throw new InvalidOperationException("113953209: Dieses Objekt wurde bereits in einem Aufruf RestoreTransform verwendet.");
				g.Transform = gs.Matrix;
				gs.MatrixValid = true;
				if (gs.Matrix != null)
				{
					gs.Matrix.Dispose();
					gs.Matrix = null;
				}
				gs.MatrixValid = false;
				gs.ClipValid = false;
			}
		}

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		public static IGraphicsStateEx SaveClip(this IGraphics g)
		{
			return SaveClip(g, false, GraphicsStateMode);
		}

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		/// <param name="makeOldStatePropertyAvailable">
		/// Erleichtert bei Debugging-Aufgaben das Nachvollziehen, indem
		/// Transform und Clip im erstellten IGraphicsStateEx-Objekt verfügbar sind.
		/// </param>
		public static IGraphicsStateEx SaveClip(this IGraphics g, bool makeOldStatePropertyAvailable)
		{
			return SaveClip(g, makeOldStatePropertyAvailable, GraphicsStateMode);
		}

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		/// <param name="makeOldStatePropertyAvailable">
		/// Erleichtert bei Debugging-Aufgaben das Nachvollziehen, indem
		/// Transform und Clip im erstellten IGraphicsStateEx-Objekt verfügbar sind.
		/// </param>
		public static IGraphicsStateEx SaveClip(this IGraphics g, bool makeOldStatePropertyAvailable, GraphicsStateModes forcedMode)
		{
			GraphicsStateEx gs = new GraphicsStateEx
			{
				Mode = forcedMode,
				StateType = GraphicsStateExTypes.SaveClip,
				CreatedFor = g,
				TrackID = s_trackerId++,
				NestedID = s_nestedId++
			};
			if (gs.Mode == GraphicsStateModes.UseRestoredProperties)
			{
				// Bei Rotation oder Scherung (Matrix-Element 1 oder 2 ungleich 0) muss
				// GraphicsStateModes.UseGraphicsState verwendet werden.
				float[] matrixElements = g.Transform.Elements;
				if (matrixElements[1] != 0 || matrixElements[2] != 0)
				{
					gs.Mode = GraphicsStateModes.UseGraphicsState;
				}
			}
			if (gs.Mode == GraphicsStateModes.UseGraphicsState)
			{
				gs.State = g.Save();
				if (makeOldStatePropertyAvailable)
				{
					gs.Clip = g.Clip;
					gs.ClipValid = true;
				}
			}
			else
			{
				gs.Clip = g.Clip;
				gs.ClipValid = true;
			}

			return gs;
		}

		/// <summary>
		/// Stellt den Zustand aus 'gsEx' wieder her.
		/// </summary>
		/// <param name="gsEx">Von SaveClip abgelieferter Zustand.</param>
		public static void RestoreClip(this IGraphics g, IGraphicsStateEx gsEx)
		{
			GraphicsStateEx gs = gsEx as GraphicsStateEx;
			if (gs == null)
				throw new ArgumentException("gsEx");
			if (gs.CreatedFor.GetID() != g.GetID())
				throw new ArgumentException("gsEx");
			s_nestedId--;
			if (gs.StateType != GraphicsStateExTypes.SaveClip)
				throw new ArgumentException("Dieses Objekt wurde nicht über SaveClip geliefert.", "gsEx");
			if (gs.Mode == GraphicsStateModes.UseGraphicsState)
			{
				if (gs.State == null)
					throw new InvalidOperationException("113953208: Dieses Objekt wurde bereits in einem Aufruf RestoreTransform verwendet.");
				g.Restore(gs.State);
				gs.State = null;
				gs.ClipValid = true;
				if (gs.Clip != null)
				{
					gs.Clip.Dispose();
					gs.Clip = null;
				}
				gs.MatrixValid = false;
				gs.ClipValid = false;
			}
			else
			{
				if (gs.ClipValid == false)
					throw new InvalidOperationException("113953208: Dieses Objekt wurde bereits in einem Aufruf RestoreTransform verwendet.");
				g.Clip = gs.Clip;
				gs.ClipValid = true;
				if (gs.Clip != null)
				{
					gs.Clip.Dispose();
					gs.Clip = null;
				}
				gs.MatrixValid = false;
				gs.ClipValid = false;
			}
		}

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		public static IGraphicsStateEx SaveAll(this IGraphics g)
		{
			return SaveAll(g, false);
		}

		/// <summary>
		/// Speichert den Zustand.
		/// </summary>
		/// <param name="makeOldStatePropertyAvailable">
		/// Erleichtert bei Debugging-Aufgaben das Nachvollziehen, indem
		/// Transform und Clip im erstellten IGraphicsStateEx-Objekt verfügbar sind.
		/// </param>
		public static IGraphicsStateEx SaveAll(this IGraphics g, bool makeOldStatePropertyAvailable)
		{
			GraphicsStateEx gs = new GraphicsStateEx
			{
				Mode = GraphicsStateModes.UseGraphicsState,
				StateType = GraphicsStateExTypes.SaveAll,
				CreatedFor = g,
				TrackID = s_trackerId++,
				NestedID = s_nestedId++
			};
			gs.State = g.Save();
			if (makeOldStatePropertyAvailable)
			{
				gs.Matrix = g.Transform;
				gs.MatrixValid = true;
				gs.Clip = g.Clip;
				gs.ClipValid = true;
			}

			return gs;
		}

		/// <summary>
		/// Stellt den Zustand aus 'gsEx' wieder her.
		/// </summary>
		/// <param name="gsEx">Von SaveAll abgelieferter Zustand.</param>
		public static void RestoreAll(this IGraphics g, IGraphicsStateEx gsEx)
		{
			GraphicsStateEx gs = gsEx as GraphicsStateEx;
			if (gs == null)
				throw new ArgumentException("gsEx");
			if (gs.CreatedFor.GetID() != g.GetID())
				throw new ArgumentException("gsEx");
			s_nestedId--;
			if (gs.Mode != GraphicsStateModes.UseGraphicsState)
				throw new InvalidOperationException("113953244: Dieses Objekt wurde nicht über SaveAll erstellt.");
			if (gs.StateType != GraphicsStateExTypes.SaveAll)
				throw new ArgumentException("Dieses Objekt wurde nicht über SaveAll geliefert.", "gsEx");
			if (gs.State == null)
				throw new InvalidOperationException("113953202: Dieses Objekt wurde bereits in einem Aufruf RestoreTransform verwendet.");
			g.Restore(gs.State);
			gs.State = null;
			gs.MatrixValid = true;
			if (gs.Matrix != null)
			{
				gs.Matrix.Dispose();
				gs.Matrix = null;
			}
			gs.ClipValid = true;
			if (gs.Clip != null)
			{
				gs.Clip.Dispose();
				gs.Clip = null;
			}
			gs.MatrixValid = false;
			gs.ClipValid = false;
		}
	}
}
