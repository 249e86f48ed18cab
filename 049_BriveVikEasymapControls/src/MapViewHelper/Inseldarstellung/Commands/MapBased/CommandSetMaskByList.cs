/*
 * Selects the mask from a list for a map, working on a WindowlessHostControl. That control is
 * taken from the GeographicArea passed in, given directly, or derived from Map at execution. With
 * a parent window, a modal dialog opens whose Apply and Finish handlers validate the choice, set
 * the layer, keys and Map, and run the base command with the saved arguments. Without one, the
 * command runs silently on preset properties. A static helper picks the dialog's preselected layer
 * from the selection context.
 */
using console = System.Console;
using scg = System.Collections.Generic;
using colln = System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.ComponentModel;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.MouseModes;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased;
using BriveVik.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers;
using BriveVik.Common.Utilities;
using BriveVik.Easymap.Controls.Dialogs.Hierarchical;
using BriveVik.Common.Hierarchy;

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased {
   using WindowlessComponents = global::BriveVik.WindowlessComponents;
   /// <summary>
   /// auswahl der ort nach liste
   /// </summary>
   [CommandOrdinal(520)] // Kommt in den seriellen Ablauf. Traue keinem Autoformat.
   public class CommandSetMaskByList : WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased.CommandSetMaskByList { 
      /// <summary>
      /// Allows a single selection only; Control comes from the area's host control and is null if
      /// that host is not a WindowlessHostControl.
      /// </summary>
      public CommandSetMaskByList(GeographicArea ga)
         : base(ga) {
         SupportsMultiselect = false;
         Control = ga.Control as WindowlessHostControl;
      }

      /// <summary>
      /// Starts without a map; Map is set later from the chosen layer's GeographicArea.
      /// </summary>
      public CommandSetMaskByList(WindowlessHostControl whc)
         : base((GeographicArea)null) {
         SupportsMultiselect = false;
         Control = whc;
      }

      /// <summary>
      /// Wenn Control null ist, wird das bei als Map vorgegebene GeogrphicArea verwendet
      /// </summary>
      public new WindowlessHostControl Control {
         get;
         set;
      }
      
      /// <summary>
      /// this is the layer which defines the inner object priority
      /// </summary>
      public new GeographicLayer MaskDefiningLayer {
         get;
         set;
      }

      /// <summary>
      /// the object keys on which basses the MaskDefiningLayer object selection
      /// </summary>
      public new scg.IEnumerable<object> MaskDefiningKeys {
         get;
         set;
      }

      /// <summary>
      /// These properties are declared new and hide the base ones, so this override and
      /// GetMaskDefiningKeys are how the base command receives the chosen values.
      /// </summary>
      protected override GeographicLayer GetMaskDefiningLayer() {
         return MaskDefiningLayer;
      }

      protected override System.Collections.Generic.IEnumerable<object> GetMaskDefiningKeys() {
         return MaskDefiningKeys;
      }

      /// <summary>
      /// Map is replaced by the selected layer's GeographicArea before the keys are read, so a
      /// failing key check still leaves Map on the new area. Returns false when there is no layer,
      /// no area or no keys; only the last case shows a message, owned by the parent window.
      /// </summary>
      private bool InternalApplySettings(IWin32Window parentWindow, DlgHierarchicalSelectionInsel dlg) {
         MaskDefiningLayer = dlg.PageHierachicalSelection.SelectedLayer as GeographicLayer;
         if (this.MaskDefiningLayer == null) {
            return false;
         }

         Map = MaskDefiningLayer.GeographicArea;
         if (Map == null) {
            return false;
         }

         MaskDefiningKeys = dlg.PageHierachicalSelection.SelectedKeys.ToList();
         if (MaskDefiningKeys == null) {
            return false;
         }

         if (MaskDefiningKeys.Count() == 0) {
            MessageBox.Show(parentWindow, Easymap.Controls.Properties.Resources.MsgGebietAuswaehlen, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
         }

         return true;
      }

      private void OnApplySettings(object sender, System.EventArgs e) {
         // Relies on m_orgArgs, which is set only while OnDoCommandInteractive shows the dialog.
         if (InternalApplySettings(m_orgArgs.GetParentWindow(), sender as DlgHierarchicalSelectionInsel)) {
            base.OnDoCommand(m_orgArgs);
            m_bResult = true;
         }
      }

      /// <summary>
      /// Cancels the Finish when validation fails so the user can correct the selection.
      /// </summary>
      private void OnFinishSettings(object sender, System.ComponentModel.CancelEventArgs e) {
         if (InternalApplySettings(m_orgArgs.GetParentWindow(), sender as DlgHierarchicalSelectionInsel)) {
            base.OnDoCommand(m_orgArgs);
            m_bResult = true;
         } else {
            e.Cancel = true;
         }
      }

      private bool m_bResult;
      private object m_orgSender;
      private CommandExecuteArgs m_orgArgs;

      /// <summary>
      /// Returns false before any dialog is created when no host control is known.
      /// </summary>
      private bool OnDoCommandInteractive(CommandExecuteArgs commandExecuteArgs) {
         if (this.Control == null)
            return false;

         DlgHierarchicalSelectionInsel dlg = new DlgHierarchicalSelectionInsel();
         dlg.PageHierachicalSelection.PreselectedLayer = GetPreselectedLayerDialog(Control, new Type[] { typeof(ILogicalAreaLayer) }, true);
         dlg.PageHierachicalSelection.ObjectNavigator = new LTComponentObjectNavigator((ILTContainer)Control);
         dlg.Apply += OnApplySettings;
         dlg.Finish += OnFinishSettings;

         m_bResult = false;
         m_orgSender = commandExecuteArgs.GetParentWindow();
         m_orgArgs = commandExecuteArgs;

         // Blocks until the dialog closes; m_bResult then shows whether any Apply or Finish ran
         // the command.
         dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
         dlg.Dispose();

         m_orgSender = null;
         m_orgArgs = null;

         return m_bResult;
      }

      /// <summary>
      /// MaskDefiningLayer and MaskDefiningKeys must be set by the caller; Map is not checked here.
      /// </summary>
      private bool OnDoCommandSilent(CommandExecuteArgs commandExecuteArgs) {
         if (MaskDefiningLayer == null || MaskDefiningKeys == null)
            throw new InvalidOperationException();
         else
            return base.OnDoCommand(commandExecuteArgs);
      }

      /// <summary>
      /// When only Map is known, Control is taken from its host control so the dialog can navigate
      /// it. A parent window then selects the interactive path, and its absence the silent one.
      /// </summary>
      protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs) {
         if (this.Control == null && Map != null) {
            Control = Map.Control as WindowlessHostControl;
         }

         if (commandExecuteArgs.GetParentWindow() != null)
            return OnDoCommandInteractive(commandExecuteArgs);
         else
            return OnDoCommandSilent(commandExecuteArgs);
      }


      /// <summary>
      /// kann auch auf andere Weise erledigt werden. Ist aber eine kompakte Lösung
      /// </summary>
      /// <param name="whc"></param>
      /// <param name="acceptedTypes"></param>
      /// <param name="bPreferSuchWithElementFilter"></param>
      /// <returns></returns>
      public static GeographicLayer GetPreselectedLayerDialog(WindowlessHostControl whc, Type[] acceptedTypes, bool bPreferSuchWithElementFilter) {
         // Candidates are gathered in priority order. First comes the selection target if it is a
         // layer, then the layers of its enclosing or uniquely selected GeographicArea, then those
         // found on the host control. The first candidate whose logical layer type matches an
         // accepted type is returned, or null if none matches. whc must be non-null.
         List<GeographicLayer> lstGLs = new List<GeographicLayer>();

         if (whc.SelectionTarget is GeographicLayer)
            lstGLs.Add(whc.SelectionTarget as GeographicLayer);

         WindowlessComponent wc = whc.SelectionTarget;
         // Climbs from the selection target to its enclosing GeographicArea, ending at null when
         // there is none or nothing is selected.
         while (wc != null && !(wc is GeographicArea))
            wc = wc.Parent;
         GeographicArea ga = wc as GeographicArea;

         if (ga == null && whc.UniqueSelectedObject is GeographicArea) {
            ga = whc.UniqueSelectedObject as GeographicArea;
         }

         if (ga != null)  // items aus der ga
         {
            lstGLs.AddRange(LTComponentHelper.FindByType<GeographicLayer>((ILTContainer)ga, false));
         }

         // falls nichts nach ga im kontext, dann alle der mv
         int iFirst = lstGLs.Count;  // alle, die mit ga zu tun haben, kommen zuerst

         lstGLs.AddRange(LTComponentHelper.FindByType<GeographicLayer>((ILTContainer)whc, false));

         GeographicLayer glPreselected = null;

         // Example: if the target layer's logical layer does not match but a sibling layer in the
         // same area does, the sibling is returned before any layer added from the host control.
         for (int i = 0; i < lstGLs.Count; i++) {
            GeographicLayer gl = lstGLs[i];

            foreach (Type t in acceptedTypes) {
               if (TypeHelpers.MatchType(gl.LogicalLayer.GetType(), t))
                  return gl;
            }

         }

         return glPreselected;
      }


   }
}
