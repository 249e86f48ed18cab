/*
 * Selects the mask from a list for a set of layers. With a parent window, a modal dialog lists the
 * affected layers and their objects. Each successful Apply or Finish stores the chosen layer and
 * keys and runs the base command with the arguments saved for the dialog's lifetime. Without a
 * parent window, the command runs silently on MaskDefiningLayer and MaskDefiningKeys set
 * beforehand. The overridden getters are how the base class receives these two properties.
 */
using scg = System.Collections.Generic;
using colln = System.Collections;
using System;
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
using BriveVik.Easymap.Controls.Dialogs.Hierarchical;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.LayerBased {
   using WindowlessComponents = global::BriveVik.WindowlessComponents;
   /// <summary>
   /// auswahl der ort nach liste
   /// </summary>
   [CommandOrdinal(520)] // Kommt in den seriellen Ablauf. Traue keinem Autoformat.
   public class CommandSetMaskByList : WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased.CommandSetMaskByList { 
      public CommandSetMaskByList(WindowlessComponent gl)
      : base(gl) {
      }

      /// <summary>
      /// Wenn Control null ist, wird das bei als Map vorgegebene GeogrphicArea verwendet
      /// </summary>
      public WindowlessHostControl Control {
         get;
         set;
      }
      
      /// <summary>
      /// this is the layer which defines the inner object priority
      /// </summary>
      public GeographicLayer MaskDefiningLayer {
         get;
         set;
      }

      /// <summary>
      /// the object keys on which basses the MaskDefiningLayer object selection
      /// </summary>
      public scg.IEnumerable<object> MaskDefiningKeys {
         get;
         set;
      }

      /// <summary>
      /// Gives the base command the layer chosen in the dialog or assigned by the caller.
      /// </summary>
      protected override GeographicLayer GetMaskDefiningLayer() {
         return MaskDefiningLayer;
      }

      protected override System.Collections.Generic.IEnumerable<object> GetMaskDefiningKeys() {
         return MaskDefiningKeys;
      }

      /// <summary>
      /// Copies the dialog's selected layer and keys into the properties. Returns false when no
      /// GeographicLayer is selected, or when no key is selected (after telling the user), so the
      /// handlers skip running the command.
      /// </summary>
      private bool InternalApplySettings(DlgHierarchicalSelectionInselOneLayer dlg) {
         MaskDefiningLayer = dlg.PageHierachicalSelection.SelectedLayer as GeographicLayer;
         if (this.MaskDefiningLayer == null) {
            return false;
         }

         MaskDefiningKeys = dlg.PageHierachicalSelection.SelectedKeys.ToList();
         if (MaskDefiningKeys == null) {
            return false;
         }

         if (MaskDefiningKeys.Count() == 0) {
            MessageBox.Show(Easymap.Controls.Properties.Resources.MsgGebietAuswaehlen);
            return false;
         }

         return true;
      }

      /// <summary>
      /// Apply leaves the dialog open; if validation fails, m_bResult keeps its previous value.
      /// </summary>
      private void OnApplySettings(object sender, System.EventArgs e) {
         if (InternalApplySettings(sender as DlgHierarchicalSelectionInselOneLayer)) {
            base.OnDoCommand(m_orgArgs, m_orgMultiArgs);
            m_bResult = true;
         }
      }

      /// <summary>
      /// If the settings are invalid on Finish, Cancel is set so the dialog stays open for
      /// correction.
      /// </summary>
      private void OnFinishSettings(object sender, System.ComponentModel.CancelEventArgs e) {
         if (InternalApplySettings(sender as DlgHierarchicalSelectionInselOneLayer)) {
            base.OnDoCommand(m_orgArgs, m_orgMultiArgs);
            m_bResult = true;
         }
         else
            e.Cancel = true;
      }

      /// <summary>
      /// Written by the handlers while ShowDialog runs; it is true once any Apply or Finish has
      /// executed the command.
      /// </summary>
      private bool m_bResult;
      private CommandExecuteArgs m_orgArgs;
      private MultiLayerCommandArgs m_orgMultiArgs;

      /// <summary>
      /// The original arguments must be stored before ShowDialog, because the Apply and Finish
      /// handlers call the base command with them while the modal dialog runs. They are cleared
      /// once the dialog has closed.
      /// </summary>
      private bool OnDoCommandInteractive(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e) {
         DlgHierarchicalSelectionInselOneLayer dlg = new DlgHierarchicalSelectionInselOneLayer();
         dlg.PageHierachicalSelection.LayersToChange = e.AffectedLayers.ToArray();
         dlg.PageHierachicalSelection.PreselectedLayer = e.AffectedLayers.FirstOrDefault();
         // The navigator is built from the root container of the first affected layer's control;
         // OnDoCommand has already ensured the list is not empty.
         dlg.PageHierachicalSelection.ObjectNavigator = new LTComponentObjectNavigator(e.AffectedLayers[0].Control.Root as ILTContainer);
         dlg.Apply += OnApplySettings;
         dlg.Finish += OnFinishSettings;

         m_bResult = false;
         m_orgMultiArgs = e;
         m_orgArgs = commandExecuteArgs;

         dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
         dlg.Dispose();

         m_orgMultiArgs = null;
         m_orgArgs = null;

         return m_bResult;
      }

      /// <summary>
      /// Both properties must be set by the caller beforehand, otherwise InvalidOperationException
      /// is thrown.
      /// </summary>
      private bool OnDoCommandSilent(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e) {
         if (MaskDefiningLayer == null || MaskDefiningKeys == null)
            throw new InvalidOperationException();
         else
            return base.OnDoCommand(commandExecuteArgs, e);
      }

      /// <summary>
      /// A null AffectedLayers throws and an empty list returns false without any dialog.
      /// Otherwise, the presence of a parent window chooses between the interactive and the silent
      /// path.
      /// </summary>
      protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e) {
         if (e.AffectedLayers == null)
            throw new ArgumentNullException();

         if (e.AffectedLayers.Count == 0)
            return false;

         if (commandExecuteArgs.GetParentWindow() != null)
            return OnDoCommandInteractive(commandExecuteArgs, e);
         else
            return OnDoCommandSilent(commandExecuteArgs, e);
      }
   }
}
