/*
 * Puts masks (island views) on map areas, layers and other maskable components. The mask comes
 * either from the objects selected in the selection layer or from a shape drawn with the mouse.
 * Selection-based calls get a mask from the layer's IMaskProvider and merge it into each target
 * through MaskCombination. The freehand path installs a circular, rectangular or polygonal mouse
 * mode and stores its context in the mode's Tag; mmSetMask_Finished later restores the previous
 * mode and sets the drawn mask on every component. Area changes end in SetView, which zooms only
 * while ZoomAfterInselChange is true.
 */
using System;
using System.Windows.Forms;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung
{
	/// <summary>
	/// Kapselt die Operationen für die Inseldarstellung
	/// </summary>
	public static class InseldarstellungHelper
	{
		#region Vergrößern des Kartenausschnittes nach Inseldarstellung
		private static bool s_bZoomAfterInselChange = true;

		/// <summary>
		/// Flag, ob nach der Erstellung einer Inseldarstellung das Fenster auf die aktuelle Inseldarstellung gezoomt wird.
		/// Default ist True
		/// </summary>
		public static bool ZoomAfterInselChange
		{
			get => s_bZoomAfterInselChange;
		    set => s_bZoomAfterInselChange = value;
		}        

		/// <summary>
		/// Context carried to mmSetMask_Finished through the mouse mode's Tag, since the event
		/// delivers only the sender.
		/// </summary>
		private class InseldarstellungMouseDefInfo
		{
			public System.Collections.Generic.List<WindowlessComponent>	gls;
			public MaskAlterOp					alterOp;
			public MouseModeManager				mmMgr;
			public IMouseMode					mmCurrent;
			public System.EventHandler			beforeOperation;
			public System.EventHandler			afterOperation;
			public MaskMode						maskMode;
		}

		/// <summary>
		/// A null or zero-area result returns before the edit mode is restored or any callback
		/// runs. Otherwise the drawn shape is wrapped once and applied to each component between
		/// beforeOperation and afterOperation.
		/// </summary>
		private static void mmSetMask_Finished(object sender, System.EventArgs e)
		{
			var rm = sender as IInseldarstellungMode;
			var inselDefence = rm?.Tag as InseldarstellungMouseDefInfo;
			if (rm?.Mask == null || rm.Mask.Area == 0) return;

			// RückzugMouseMode Handler
			inselDefence.mmMgr.EditMode = inselDefence.mmCurrent;
			
			IMask  mask			= new SimpleMask((PolyPolygonF)rm.Mask);
			((SimpleMask)mask).Description	= rm.Description;

			if(inselDefence.beforeOperation != null) inselDefence.beforeOperation(sender, e);
			try 
			{
                GeographicArea firstArea = null;
                foreach (var component in inselDefence.gls)
                {
                    // The inverse composite transform maps the shape into this component's own
                    // coordinates; geographic components then get a mask tied to their area's
                    // projection source.
                    var newMask = mask.GetTransformedInstance(component.InverseCompositeTransform);
                    if (component is GeographicArea)
                        newMask = new SimpleMask(newMask.Mask, ((GeographicArea)component).ProjectionObject.Source);
                    else if (component is GeographicLayer)
                        newMask = new SimpleMask(newMask.Mask, ((GeographicLayer)component).GeographicArea.ProjectionObject.Source);
                    else if (component is CompoundLayer)
                        newMask = new SimpleMask(newMask.Mask, ((CompoundLayer)component).GeographicArea.ProjectionObject.Source);
                    // The mask is replaced with MaskAlterOp.Set, not merged; layers use
                    // allowEmptyResult false, so an empty mask throws EmptyMaskException.
                    if (component is GeographicArea)
                        Map.AlterMask((GeographicArea)component, newMask, MaskAlterOp.Set);
                    else if (component is GeographicLayer || component is CompoundLayer)
                        LayerCollection.AlterMask(new WindowlessComponent[] { component }, newMask, MaskAlterOp.Set, false);
                    else
                    {
                        if (component is IMaskable)
                            ((IMaskable)component).Mask = newMask;
                        if (component is IMaskableEx)
                            ((IMaskableEx)component).MaskMode = MaskMode.Exclude;
                    }

                    if (component is GeographicArea && firstArea == null)
                        firstArea = (GeographicArea)component;
                }

                // SetView runs again here for the first GeographicArea only; with none in the list
                // firstArea stays null and it does nothing.
                SetView(firstArea);
			}
			catch(Exception exc)
			{
				// Errors are shown against the first component's control when it is a window,
				// otherwise only traced.
				IWin32Window iw = inselDefence.gls[0].Control as IWin32Window;
				if (iw == null)
				{
					TraceHelper.TraceError(exc, true);
				}
				else
				{
					TraceHelper.DisplayError(iw.ToIWindow(), exc, "Fehler bei der Erstellung der Inseldarstellung", true);
				}
			}
			finally 
			{
				// In finally, so afterOperation follows beforeOperation even when applying the
				// mask failed.
				if(inselDefence.afterOperation != null) inselDefence.afterOperation(sender, e);
			}

		}

        /// <summary>
        /// The margin is max(width, height) times GeographicArea.Randzugabe on every side: with a
        /// factor of 0.1, a 100 by 40 rectangle gets 10 per side and becomes 120 by 60.
        /// </summary>
        public static void ZoomToMaskBounds(GeographicArea ga, RectangleF maskBounds)
        {
            RectangleF rect = maskBounds;

            float dRandzugabe = System.Math.Max(rect.Width, rect.Height) * GeographicArea.Randzugabe;
            rect.Inflate(dRandzugabe, dRandzugabe);
            ga.ZoomRect(rect);
        }


        /// <summary>
        /// Does nothing while zooming is off or ga is null; zooms to the mask's zoom area, or
        /// resets the view when there is no mask or that area is empty.
        /// </summary>
        private static void SetView(GeographicArea ga)
		{
			if (!s_bZoomAfterInselChange) return;
			if(ga == null) return;

			RectangleF rect = ga.Mask?.GetZoomToArea(ga) ?? RectangleF.Empty;
			if (!rect.IsEmpty) ZoomToMaskBounds(ga, rect); else ga.ResetView();
		}
		#endregion

		/// <summary>
		/// Starts a freehand selection on the first component's host control; the mask change
		/// itself happens in mmSetMask_Finished. An empty list or an unknown selection type returns
		/// without changing the edit mode.
		/// </summary>
		private static void AlterMask(MouseModeManager mmMgr, System.Collections.Generic.List<WindowlessComponent> gls, MaskAlterOp alterOp, FreehandSelectionType fst, System.EventHandler beforeOperation, System.EventHandler afterOperation)
		{
			// MouseModeManager eine Selektion abfragen
			IMouseMode mmCurrent = mmMgr.EditMode;
			IInseldarstellungMode rsm = null;

			if (gls.Count == 0) return;

			switch(fst)
			{
				case FreehandSelectionType.Radius:
					rsm = new CircularMode(gls[0].Control as WindowlessHostControl);
					break;

				case FreehandSelectionType.Rectangular:
					rsm = new RectangularMode(gls[0].Control as WindowlessHostControl);
					break;

				case FreehandSelectionType.Polygonal:
					rsm = new PolygonalMode(gls[0].Control as WindowlessHostControl);
					break;
			}

			if(rsm == null) return;

			mmMgr.EditMode = (IMouseMode)rsm;
			rsm.ModeFinished += new System.EventHandler(mmSetMask_Finished);
			// The handler reads everything it needs from Tag, so this must be set before
			// ModeFinished fires.
			rsm.Tag = new InseldarstellungMouseDefInfo { alterOp = alterOp, gls = gls, mmMgr = mmMgr, mmCurrent = mmCurrent, beforeOperation =  beforeOperation, afterOperation = afterOperation, maskMode = MaskMode.Exclude};
		}

		#region GeographicArea
		/// <summary>
		/// Operations on a single GeographicArea; each path that changes the mask ends in SetView.
		/// </summary>
		public static class Map
		{
			public static void RemoveInseldarstellung(GeographicArea ga)
			{
				ga.Mask = null;
				SetView(ga);
			}

			/// <summary>
			/// Merges ppNewMask into the current mask as CombineMask does for alterOp, then
			/// refreshes the view.
			/// </summary>
			public static void AlterMask(GeographicArea ga, IMask ppNewMask, MaskAlterOp alterOp)
			{
				ga.Mask = MaskCombination.CombineMask(ga.Mask, ppNewMask, alterOp);
				SetView(ga);
			}

			/// <summary>
			/// Uses the keys of the selected objects in the control's selection layer; no
			/// GeographicLayer target or nothing selected means no change.
			/// </summary>
			public static void SetToMarked(GeographicArea ga, MaskAlterOp alterOp, bool allowEmptyResult) {
				if(alterOp == MaskAlterOp.None) {
					Map.RemoveInseldarstellung(ga);
					return;
				}
				var selektionsEbene = ga.Control.SelectionTarget as GeographicLayer;
				if (selektionsEbene == null) return;
                System.Collections.Generic.List<object> selektion = new System.Collections.Generic.List<object>();
                foreach (MapObjectWrapper mow in selektionsEbene.Childs)
				{
					if(mow.Selected) selektion.Add(mow.ElementKey);
				}
				if(selektion.Count == 0) return;

				Map.AlterMask(ga, alterOp, selektionsEbene, selektion, allowEmptyResult);
			}
			
			/// <summary>
			/// An empty key list throws ArgumentException and a layer without IMaskProvider is
			/// ignored; later errors are not rethrown but shown in a message box (empty result when
			/// not allowed) or displayed or traced.
			/// </summary>
			public static void AlterMask(GeographicArea ga, MaskAlterOp alterOp, GeographicLayer glDefining, System.Collections.Generic.List<object> selektion, bool allowEmptyResult)
			{
				if(alterOp == MaskAlterOp.None) {
					Map.RemoveInseldarstellung(ga);
					return;
				}
				if(selektion.Count == 0) throw new System.ArgumentException("Liste darf nicht leer sein.", "selektion");
				if (glDefining.LogicalLayer is IMaskProvider == false) return;

				var  ll  = glDefining.LogicalLayer as IMaskProvider;
				try
				{
					IMask ipp = (alterOp == MaskAlterOp.None) ? null : ll.GetMask(selektion);
					if(!allowEmptyResult && ipp != null && ipp.Mask.IsEmpty) throw new EmptyMaskException();
					// A non-identity layer transform is applied to the mask with the area's
					// projection settings.
					if(ipp != null && !glDefining.Transform.IsIdentity) {
						ipp = ipp.GetTransformedInstance(glDefining.Transform, ga.ProjectionSettings);
					}
					// A null mask from the provider becomes an empty SimpleMask.
					AlterMask(ga, ipp ?? new SimpleMask(PolyPolygonF.Empty), alterOp);
				}
				catch(EmptyMaskException exc) {
					IWin32Window iw = ga.Control as IWin32Window;
					using (new PleaseWaitSuspend()) {
						MessageBox.Show(iw, exc.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				catch(Exception exc)
				{
					IWin32Window iw = ga.Control as IWin32Window;
					if (iw == null)
					{
						TraceHelper.TraceError(exc, true);
					}
					else
					{
						TraceHelper.DisplayError(iw.ToIWindow(), exc, "Fehler bei der Erstellung der Inseldarstellung", true);
					}
				}
			}

			public static void AlterMask(MouseModeManager mmMgr, GeographicArea ga, MaskAlterOp alterOp, FreehandSelectionType fst, System.EventHandler beforeOperation, System.EventHandler afterOperation)
			{
				System.Collections.Generic.List<WindowlessComponent> gls = new System.Collections.Generic.List<WindowlessComponent>();
				gls.Add(ga);
				InseldarstellungHelper.AlterMask(mmMgr, gls, alterOp, fst, beforeOperation, afterOperation);
			}
		}
		#endregion

		/// <summary>
		/// Each value picks one mouse mode in the private AlterMask.
		/// </summary>
		public enum FreehandSelectionType
		{
			Radius=1,
			Rectangular=2,
			Polygonal=4,
			// Other names the callers use for the values above.
			Ellipse = Radius,
			Rectangle = Rectangular,
			Polygon = Polygonal
		}

		#region LayerCollection
		/// <summary>
		/// Operations on component arrays; they refresh no view and touch only components
		/// implementing IMaskable or IMaskableEx.
		/// </summary>
		public static class LayerCollection
		{
			/// <summary>
			/// Clears masks but leaves MaskMode at Exclude; ResetInseldarstellung sets Normal
			/// instead.
			/// </summary>
			public static void RemoveInseldarstellung(WindowlessComponent[] wcs)
			{
                foreach (var m in wcs)
                {
                    if (m is IMaskableEx)
                        ((IMaskableEx)m).MaskMode = MaskMode.Exclude;
                    if (m is IMaskable)
                        ((IMaskable)m).Mask = null;
                }
			}

			public static void ResetInseldarstellung(WindowlessComponent[] wcs)
			{
                foreach (var m in wcs)
                {
                    if (m is IMaskableEx)
                        ((IMaskableEx)m).MaskMode = MaskMode.Normal;
                    if (m is IMaskable)
                        ((IMaskable)m).Mask = null;
                }
			}


			/// <summary>
			/// The empty check runs before the loop, so a disallowed empty mask changes no
			/// component.
			/// </summary>
			public static void AlterMask(WindowlessComponent[] wcs, IMask ppNewMask, MaskAlterOp alterOp, bool allowEmptyResult)
			{
				if(!allowEmptyResult && ppNewMask != null && ppNewMask.Mask.IsEmpty) throw new EmptyMaskException();

                foreach (var m in wcs)
                {
                    if (m is IMaskableEx)
                        ((IMaskableEx)m).MaskMode = MaskMode.Exclude;
                    if (m is IMaskable)
                        ((IMaskable)m).Mask = MaskCombination.CombineMask(((IMaskable)m).Mask, ppNewMask, alterOp);
                }
			}


			/// <summary>
			/// False when there are no components, the first one's control has no GeographicLayer
			/// selection target, or that layer provides no masks; an empty selection is still
			/// passed on.
			/// </summary>
			public static bool SetToMarked(WindowlessComponent[] wcs, MaskAlterOp alterOp, bool allowEmptyResult)
			{
			    if (wcs.Length == 0) return false;
			    
				var selektionsEbene = wcs[0].Control.SelectionTarget as GeographicLayer;
				if(selektionsEbene == null) return false;

                var selektion = new System.Collections.Generic.List<object>();

				// Prüfen ob es ein logischer Provider ist.
				if (selektionsEbene.LogicalLayer is IMaskProvider == false) {
					return false;
				}

                foreach (MapObjectWrapper mow in selektionsEbene.Childs)
				{
					if(mow.Selected) selektion.Add(mow.ElementKey);
				}

				return AlterMask(wcs, alterOp, selektionsEbene, selektion, allowEmptyResult);
			}
			
			/// <summary>
			/// True once the mask was applied; false for an empty array, for None after removing
			/// the masks, or for a layer without IMaskProvider. Every error, EmptyMaskException
			/// included, is rethrown wrapped with the ErrSetMask message.
			/// </summary>
			public static bool AlterMask(WindowlessComponent[] wcs, MaskAlterOp alterOp, GeographicLayer glDefining, System.Collections.Generic.List<object> selektion, bool allowEmptyResult)
			{
				if(wcs.Length == 0) return false;

				if(alterOp == MaskAlterOp.None) {
					RemoveInseldarstellung(wcs);
					return false;
				}

				if (glDefining.LogicalLayer is IMaskProvider == false) return false;
				
				try
				{
					var ll = glDefining.LogicalLayer as IMaskProvider;
					IMask ipp = (alterOp == MaskAlterOp.None) ? null : ll.GetMask(selektion);
					// A null provider mask becomes an empty SimpleMask, which with
					// allowEmptyResult false throws EmptyMaskException and is wrapped below.
					AlterMask(wcs, ipp ?? new SimpleMask(PolyPolygonF.Empty), alterOp, allowEmptyResult);
				}
				catch(Exception exc)
				{
					throw new Exception(Properties.Resources.ErrSetMask, exc);
				}
				return true;
			}

			/// <summary>
			/// Defaults allowEmptyResult to false, so an empty mask ends in an exception.
			/// </summary>
			public static bool AlterMask(WindowlessComponent[] wcs, MaskAlterOp alterOp, GeographicLayer glDefining, System.Collections.Generic.List<object> selektion)
			{
				return LayerCollection.AlterMask(wcs, alterOp, glDefining, selektion, false);
			}
			


			/// <summary>
			/// endgülitge Überladung
			/// </summary>
			public static void AlterMask(MouseModeManager mmMgr, System.Collections.Generic.List<WindowlessComponent> gls, MaskAlterOp alterOp, FreehandSelectionType fst, System.EventHandler beforeOperation, System.EventHandler afterOperation)
			{
				InseldarstellungHelper.AlterMask(mmMgr, gls, alterOp, fst, beforeOperation, afterOperation);
			}
        }

        #endregion
    }
}
