using System;
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal {
    /// <summary>
    /// Hilfsklasse, um eine ungewollte Wirkung der Iteration zurückzunehmen.
    /// </summary>
    public class Veränderungen : IOuputState {
        public List<Action> Aktionen = new List<Action>();
    }
}
