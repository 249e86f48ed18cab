/*
 * Loads a specific template into Melrania logical layers and makes the change undoable.
 * SetCommandCreation sets the base factory so that it builds this subclass bound to a document.
 * Before each template is set, a ChangeLttUndo snapshot of the layer's current template is
 * recorded. OnExecute wraps the work in an undo container. Under a multi-command context, the
 * first consumer opens that container and the last one closes it, so changes to several layers
 * become one undo step. ChangeLttUndo keeps one saved state in a temp file and swaps it with the
 * layer's template on both undo and redo.
 */
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.UI.Commands;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.Doc;
using System;
using BriveVik.Undo;
using BriveVik.BrinoVik;
using BriveVik.Common.IO;
using System.IO;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands
{

    [ShowForChilds(ParentCommandModes.AllLevels)]
    public class EMCommandLoadLtt : CommandLoadSpecificLtt
    {

        public EMCommandLoadLtt(EMDocument doc, ILogicalLayer ll) : base(ll)
        {
            Document = doc;
        }

        public EMCommandLoadLtt(EMDocument doc, IEnumerable<ILogicalLayer> lls) : base(lls)
        {
            Document = doc;
        }

        /// <summary>
        /// The lambda captures doc and replaces any earlier factory function, so every command the
        /// factory creates later is bound to this document.
        /// </summary>
        public static void SetCommandCreation(EMDocument doc)
        {
            CommandLoadSpecificLttFactory.CreateCommandFunc = (_lls) =>
            {
                return new EMCommandLoadLtt(doc, _lls);
            };
        }

        public EMDocument Document { get; set; }

        /// <summary>
        /// The snapshot is taken from the layer's current template, before the new one is applied.
        /// Without an undo manager, the load proceeds with no undo entry.
        /// </summary>
        protected override void OnBeforeSetExternalTemplate(MelraniaLogicalLayer melraniaLayer)
        {
            base.OnBeforeSetExternalTemplate(melraniaLayer);
            if (Document?.UndoManager != null!)
            {
                var undoState = new ChangeLttUndo(melraniaLayer);
                Document.UndoManager.AddUndo(GetProgressText(), undoState);
            }
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Without a multi-command context, this call both opens and closes its own container.
            var ctx = executeArgs?.ExecutionContext as MultiCommandExecutionContext;
            if (ctx == null! || ctx.IsFirstConsumer)
            {
                Document.UndoManager.BeginContainer(GetProgressText(), null);
            }
            var cancelException = false;
            try
            {
                base.OnExecute(executeArgs);
            }
            catch (OperationCanceledException oce)
            {
                // On cancellation the container is closed even when this is not the last consumer,
                // so it is not left open for later undo entries.
                cancelException = true;
                throw;
            }
            finally
            {
                if ((ctx == null! || ctx.IsLastConsumer) || cancelException)
                {
                    Document.UndoManager.EndContainer();
                }
            }
        }

    }

    /// <summary>
    /// A single saved state serves both undo and redo: every swap stores the template it replaces.
    /// </summary>
    internal class ChangeLttUndo : IUndo, IDisposable
    {
        public ChangeLttUndo(MelraniaLogicalLayer melraniaLayer)
        {
            if (melraniaLayer == null) throw new ArgumentNullException();
            LogicalLayer = melraniaLayer;
            SaveCurrentState(melraniaLayer.Template);
        }

        public MelraniaLogicalLayer LogicalLayer { get; private set; }
        public string OldSavedLttFilename { get; private set; }
        public ushort OldSavedLttOneTemplateEbene { get; private set; }

        /// <summary>
        /// A saved state counts only when a file name was recorded and that file still exists;
        /// otherwise a swap resets the layer.
        /// </summary>
        private bool IsOldSavedLttFilenameValid()
        {
            return OldSavedLttFilename != null! && File.Exists(OldSavedLttFilename);
        }

        public void DoUndo()
        {
            SwitchTemplate();
        }

        public void DoRedo()
        {
            SwitchTemplate();
        }

        /// <summary>
        /// The old template must be loaded before SaveCurrentState, because SaveCurrentState
        /// overwrites OldSavedLttFilename. Example: the layer has A and B is loaded, so A is saved.
        /// Undo loads A, saves B and sets A. Redo loads B, saves A and sets B.
        /// </summary>
        private void SwitchTemplate()
        {
            if (!IsOldSavedLttFilenameValid())
            {
                SaveCurrentState(LogicalLayer.Template);
                LogicalLayer.Reset();
                return;
            }

            var oldTemplate = LoadFromTempFile();
            SaveCurrentState(LogicalLayer.Template);
            LogicalLayer.SetExternalTemplate(oldTemplate, true);
        }

        public void Dispose()
        {
            LogicalLayer = null;
            OldSavedLttFilename = null;
        }

        /// <summary>
        /// A null template stores no file name and level 0, so the next swap calls Reset instead of
        /// restoring.
        /// </summary>
        private void SaveCurrentState(MGeoTemplate currentTemplate)
        {
            if (currentTemplate != null!)
            {
                OldSavedLttFilename = SaveToTempFile(currentTemplate);
                OldSavedLttOneTemplateEbene = currentTemplate.OneEbeneTemplate;
            } else
            {
                OldSavedLttFilename = null;
                OldSavedLttOneTemplateEbene = 0;
            }
        }

        /// <summary>
        /// Only an MGeoMemTemplate whose BinaryWrite succeeds is saved. Otherwise null is returned,
        /// which makes the next swap a reset.
        /// </summary>
        private string SaveToTempFile(MGeoTemplate t)
        {
            if (t == null!) return null;
            var lttTemplate = t as MGeoMemTemplate;
            if (lttTemplate == null!) return null;
            byte[] ltt;
            if (!lttTemplate.BinaryWrite(out ltt)) return null;

            var fileName = FileCopyManager.GenerateAndRegisterTempFile("dummy.ltt", false);
            File.WriteAllBytes(fileName, ltt);
            return fileName;
        }


        /// <summary>
        /// The handler is attached before BinaryRead so the saved level is applied to the template
        /// during the read. It is removed in finally even if reading throws.
        /// </summary>
        private MGeoTemplate LoadFromTempFile()
        {
            if (!IsOldSavedLttFilenameValid())
                return null;
            var t = new MGeoMemTemplate(LogicalLayer.Geographie);
            var del = new MGeoMemTemplate.__Delegate_OnTemplateCreated(() => OnTemplateCreated(t));
            t.OnTemplateCreated += del;           
            try
            {
                var lttData = File.ReadAllBytes(OldSavedLttFilename);
                t.BinaryRead(lttData, TemplateOpenFlags.SY_R_DATEN | TemplateOpenFlags.SY_NO_MAXSCALE);
            }
            finally
            {
                t.OnTemplateCreated -= del;
            }
            return t;
        }

        private void OnTemplateCreated(MGeoTemplate t)
        {
            t.OneEbeneTemplate = OldSavedLttOneTemplateEbene;
        }
    }

}
