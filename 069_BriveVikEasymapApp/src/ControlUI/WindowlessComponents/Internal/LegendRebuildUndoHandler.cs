using System;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents.Internal
{
    /// <summary>
    /// Groups all undo steps between a legend's BeginBuild and EndBuild into one undo container,
    /// within the user's action that caused the rebuild; outside any, nothing is recorded.
    /// Dispose unhooks the events.
    /// </summary>
    public class LegendRebuildUndoHandler : IDisposable
    {
        private LegendComponent _legendComponent;

        public LegendRebuildUndoHandler()
        {
        }

        public LegendRebuildUndoHandler(EMDocument doc, LegendComponent legendComponent)
        {
            this.Document = doc;
            this.LegendComponent = legendComponent;
        }

        public void Dispose()
        {
            this.LegendComponent = null;
        }

        public EMDocument Document { get; set; }

        public LegendComponent LegendComponent
        {
            get 
            {
                return _legendComponent; 
            }
            set
            {
                // Setting the same legend again does nothing, which prevents subscribing twice.
                if (_legendComponent == value)
                    return;

                // Events of the previous legend are removed first, so a swapped-out legend no
                // longer opens undo containers.
                if (_legendComponent != null)
                {
                    _legendComponent.BeginBuild -= _legendComponent_BeginBuild;
                    _legendComponent.EndBuild -= _legendComponent_EndBuild;
                }
                _legendComponent = value;
                if (_legendComponent != null)
                {
                    _legendComponent.BeginBuild += _legendComponent_BeginBuild;
                    _legendComponent.EndBuild += _legendComponent_EndBuild;
                }
            }
        }        

        private void _legendComponent_EndBuild(object sender, EventArgs e)
        {
            // Begin and End must come in pairs. If the document or undo manager changes during a
            // build, one container may stay open.
            if (this.Document?.UndoManager != null)
                this.Document?.UndoManager.EndContainer();
            _unrecordedDocument?.EndUnrecordedChanges();
            _unrecordedDocument = null;
        }

        // A rebuild outside any user's action (at opening, painting, a layout) records nothing
        // and leaves the document unmodified; within an action it joins that action's step.
        private EMDocument _unrecordedDocument;

        private void _legendComponent_BeginBuild(object sender, EventArgs e)
        {
            _unrecordedDocument = this.Document?.BeginUnrecordedChanges() == true ? this.Document : null;
            if (this.Document?.UndoManager != null)
                this.Document?.UndoManager.BeginContainer("$Füllen der Legende");
        }
    }    
}
