/*
 * Offers a drop-down menu that moves the current map selection onto another container. Attach
 * hooks the menu, and each time the menu opens it is rebuilt with the visible sibling containers
 * of the current selection target. Clicking an entry builds a polygon from the selected objects.
 * The polygon comes either from a mask provider given the selected children's keys, or from the
 * union of the objects' own shapes. The click then clears the selection, makes the clicked
 * container the selection target and selects its children inside that polygon. All of this runs
 * inside one undo container and reports progress from 0 to 100. Dispose unhooks the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.Properties;
using BriveVik.Undo;
using BriveVik.Common.Interfaces;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper;
using BriveVik.Common.Interfaces.ProgressHelper;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Controls.MapView_
{
   public sealed class TransferMarkHandler : IDisposable
   {
      public WindowlessHostControl MapContainer { get; set; }

      public MapView MapView { get; private set; }

      public ToolStripDropDownItem ToolStripItem { get; private set; }

      public TransferMarkHandler()
      {
      }

      /// <summary>
      /// This must run before the menu is first opened, and item must not be null. MapContainer
      /// stays settable afterwards.
      /// </summary>
      public void Attach(MapView mapView, WindowlessHostControl host, ToolStripDropDownItem item)
      {
         this.MapView = mapView;
         MapContainer = host;
         ToolStripItem = item;
         item.DropDownOpening += item_DropDownOpening;         
      }

      /// <summary>
      /// Runs lazily and yields matches from FindByType under the parent. It skips the current
      /// selection target, compound layers, and containers that cannot select children or are not
      /// effectively visible. A null parent yields nothing.
      /// </summary>
      private IEnumerable<WindowlessContainer> GetPossibleTargetsIn(WindowlessContainer wConParent)
      {
         if (wConParent == null) yield break;

         IList<WindowlessContainer> containerList = LTComponentHelper.FindByType<WindowlessContainer>(wConParent, false);

         foreach (WindowlessContainer con in containerList)
         {
            if (con != MapContainer.SelectionTarget 
               && !(con is CompoundLayer)
               && con.CanSelectChilds && con.EffectiveVisible)
            {
               if (con is CompoundLayer)
               {
                  foreach (WindowlessContainer cchild in this.GetPossibleTargetsIn(con))
                  {
                     yield return cchild;
                  }
               }
               else
                  yield return con;
            }
         }
      }

      /// <summary>
      /// Returns an empty sequence when there is no host or no selection target. When the target's
      /// parent is a CompoundLayer, the search starts one level higher, so layers grouped in one
      /// compound layer look for targets beside that compound layer.
      /// </summary>
      private IEnumerable<WindowlessContainer> PossibleTargets
      {
         get
         {
            if(MapContainer==null || MapContainer.SelectionTarget==null )
               return new WindowlessContainer[0] { };

            WindowlessContainer wConParent = MapContainer.SelectionTarget.Parent;

            if (wConParent is CompoundLayer)
               wConParent = wConParent.Parent;

            return this.GetPossibleTargetsIn(wConParent);
         }
      }
      private void item_DropDownOpening(object sender, EventArgs e)
      {
         // Clearing first keeps entries from piling up across openings.
         ToolStripItem.DropDownItems.Clear();
         try
         {

            foreach (WindowlessContainer wcon in PossibleTargets)
            {
               ToolStripItem si = new ToolStripMenuItem();
               si.Text = wcon.Caption;
               // Tag keeps the target container for si_Click.
               si.Tag = wcon;
               if (wcon is IIconProvider)
               {
                  // The icon is requested at the drop-down's image scaling size and on its back
                  // color.
                  si.Image = ((IIconProvider)wcon).GetIcon(new IconProviderArgs(ToolStripItem.GetImageScalingSize().FromGDI(), ToolStripItem.BackColor.FromGDI(), Drawing.Winforms.WinformsFactory.Default)).ToGDI();
               }
               si.Click += si_Click;
               ToolStripItem.DropDownItems.Add(si);
            }

            return;           
         }
         finally
         {
            // This runs in finally, so the disabled placeholder also appears when enumerating
            // targets throws.
            if (ToolStripItem.DropDownItems.Count == 0)
            {
               ToolStripItem itemNo = ToolStripItem.DropDownItems.Add(Resources.NoObjectAvailable);
               itemNo.Enabled = false;
            }
         }
      }

      /// <summary>
      /// Lazily yields the keys of selected objects that implement IVirtualChild and skips all
      /// others.
      /// </summary>
      private IEnumerable GetSelectedChildsKeys() 
      {
         foreach (WindowlessComponent wc in MapContainer.SelectedObjects)
         {
            TraceHelper.Assert(wc.Parent == MapContainer.SelectionTarget);

            IVirtualChild vc = wc as IVirtualChild;
            if (vc != null)
               yield return vc.Key;
         }
      }

      /// <summary>
      /// Unions one outline per selected object. Mask providers give their mask, map object
      /// wrappers give their element shape, and anything else gives the rectangle of its location
      /// corners. An object that throws is traced and left out, so the union covers the rest.
      /// </summary>
      private PolyPolygonF GetSelectionContour(bool destinationIsAreal)
      {
         List<PolyPolygonF> list = new List<PolyPolygonF>();

         bool acceptArealInLinear = !destinationIsAreal;

         foreach (WindowlessComponent wc in MapContainer.SelectedObjects)
         {
            try
            {
               if (wc is IInvariantMaskProvider)
               {
                  list.Add((((IInvariantMaskProvider)wc).GetMask()).ToPolyPolygon());
                  acceptArealInLinear = true;
               }
               else if (wc is MapObjectWrapper)
               {
                  list.Add(((MapObjectWrapper)wc).Element.Shape);
               }
               else
               {
                  list.Add(new PolygonF(wc.Location.Corners));
                  acceptArealInLinear = true;
               }
            }
            catch (Exception ex)
            {
               TraceHelper.TraceError(ex);
            }
         }

         return PolyPolygonF.Union(list.ToArray());
      }

      /// <summary>
      /// Non-geographic components count as areal unless they are ILinearComponent. A geographic
      /// layer is areal only when its logical layer is an ILogicalAreaLayer, and a null logical
      /// layer counts as non-areal.
      /// </summary>
      private static bool IsAreal(WindowlessComponent wc)
      {
         GeographicLayer comp = wc as GeographicLayer;

         if (comp == null)
            return wc is ILinearComponent ? false : true;
         ILogicalLayer logLayer = comp.LogicalLayer;

         if (logLayer == null)
            return false;

         return logLayer as ILogicalAreaLayer != null;
      }

      void si_Click(object sender, EventArgs e)
      {
         ToolStripItem tsi = sender as ToolStripItem;
         if (tsi == null) return;

         WindowlessContainer wcon = tsi.Tag as WindowlessContainer;
         if (wcon == null || !wcon.CanSelectChilds)
            return;

         

         if (MapContainer == null)
         {
            // Without a host, the one owning the clicked container is used.
            MapContainer = wcon.Control as WindowlessHostControl;
         }



         bool sourceIsAreal = IsAreal(MapContainer.SelectionTarget);
         bool destinationIsAreal = IsAreal(wcon);


         IProgressReporterEx ipro = MapContainer?.GetService<IProgressReporterEx>();
         IUndoTarget undo = MapContainer?.GetService<IUndoTarget>();

         // Progress reporting and undo are optional, so each use below checks for null.
         TraceHelper.Assert(ipro != null);

         ProgressEventArgs pea = new ProgressEventArgs(this, String.Empty);
         pea.Text = Resources.ActionTransferSelection;


         pea.Percent = 0;
         if (ipro != null)
            ipro.RaiseProgressChanged(pea);


         // The mask source is the selection target itself, or for a geographic layer its logical
         // area layer. A non-area logical layer marks the old-mode source.
         IMaskProvider mc = MapContainer.SelectionTarget as IMaskProvider;
         bool oldModeSourceGiven = false;

         if (mc == null && MapContainer.SelectionTarget is GeographicLayer)
         {
            ILogicalLayer log = ((GeographicLayer)MapContainer.SelectionTarget).LogicalLayer;

            if (log is ILogicalAreaLayer)
            {
               mc = log as IMaskProvider;                     
            }
            else
            {
               oldModeSourceGiven = true;
            }
         }

         PolyPolygonF mask = null;

         bool doNotUseMask = false;

         // In legacy polygon mode, going from a non-area geographic source to an areal destination
         // skips the mask. The source's bounds and a bidirectional handler are used further down
         // instead.
         if (oldModeSourceGiven && destinationIsAreal && WindowlessComponent.CurrentPolygonHandlerMode == PolygonHandlerMode.LegacyMode)
            doNotUseMask = true;

         else if (mc != null )
         {

            IEnumerable list = GetSelectedChildsKeys();

            if (list == null) return;


            // The mask covers only the selected children, identified by their keys.
            IMask m = mc.GetMask(list);

            

            // An infinite mask selects every child of the clicked container and returns before the
            // undo container opens or the current selection is cleared.
            if (m.IsInfinite)
            {
               wcon.SelectAllChilds();
               return;
            }

            mask = m.Mask;

           

            // The mask is moved into the space given by the selection target's transform, unless
            // that transform is identity.
            if (!MapContainer.SelectionTarget.Transform.IsIdentity)
            {
               mask = mask.Transform(MapContainer.SelectionTarget.Transform);
            }
         }
         else
         {
            mask = GetSelectionContour(destinationIsAreal);
         }


         if (undo != null)
         {
            // The undo container is named after the menu item. finally closes it, so the grouping
            // also ends when selection fails.
            undo.BeginContainer(ToolStripItem.Text, null);
         }

         try
         {
            WindowlessComponent.GetInPolygonHandler ip = WindowlessComponent.TouchesPolygonHandler;
            ip = WindowlessComponent.GetCurrentPolygonHandlerDelegate();


            // The default handler is swapped for the inner-point test.
            if (ip == WindowlessComponent.DefaultGetInPolygonHandler)
               ip = WindowlessComponent.InnerPointGetInPolygonHandler;


            if (MapContainer.SelectionTarget is GeographicLayer && ip == WindowlessComponent.DefaultGetInPolygonHandler)
            {
               ip = BidirectionalRepresentativePointHandler.GetBidirectionalHandler(MapContainer.SelectionTarget as GeographicLayer, false);
            }


            if (doNotUseMask)
            {
               mask = BriveVik.Geometry.PolyPolygonFExtensions.ToPolyPolygonF(MapContainer.SelectionTarget.Location.Bounds);
               ip = BidirectionalRepresentativePointHandler.GetBidirectionalHandler(MapContainer.SelectionTarget as GeographicLayer, true);
            }
            

            // The old selection is cleared and the target unlocked before the target is switched
            // to the clicked container.
            MapContainer.DeselectAll();

            MapContainer.LockSelectionTarget = false;

            pea.Percent = 20;

            if (ipro != null)
               ipro.RaiseProgressChanged(pea);


            WindowlessContainer source = MapContainer.SelectionTarget;

            MapContainer.SelectionTarget = wcon;

            ProgressDelegator progress = null;
            
            if(ipro != null )
            {
                progress = new ProgressDelegator(ipro, pea);
                // Progress 0 to 20 is reported here. The selection routine's own progress is
                // mapped into the remaining 20 to 100.
                progress.ProzentIntervall = new ProzentIntervall(20, 100);
            }

            // When both containers share an outer composite transform, the mask is used as is on
            // the new target. Otherwise it is transformed by the source's composite transform and
            // selected through the host.
            if (source.OuterCompositeTransform.Equals(wcon.OuterCompositeTransform))
            {
               SelectionHelper.SelectInPolygonDirect(MapContainer.SelectionTarget, mask, ip, SelectionHelper.GetSelectionMode(), progress);
            }
            else
            {
               PolyPolygonF masktp = PolyPolygonF.Transform(mask, source.CompositeTransform);
               SelectionHelper.SelectInPolygon(MapContainer, masktp, ip, SelectionHelper.GetSelectionMode(), progress);

            }

            
         }
         finally
         {

            // Finished is raised even on failure, so a progress display can close.
            pea.Finished = true;
            if (ipro != null)
               ipro.RaiseProgressChanged(pea);

            if (undo != null)
               undo.EndContainer();
         }


      }


      /// <summary>
      /// This unhooks only the menu-opening handler, and entries already built keep their click
      /// handlers.
      /// </summary>
      public void Dispose()
      {
         this.MapContainer = null;
         if (ToolStripItem != null)
            ToolStripItem.DropDownOpening -= item_DropDownOpening;
         ToolStripItem = null;
      }
   }
}
