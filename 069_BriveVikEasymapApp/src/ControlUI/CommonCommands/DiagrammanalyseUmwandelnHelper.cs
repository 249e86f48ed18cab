using System;
using System.Reflection;
using BriveVik.Charts;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands {
    /// <summary>
    /// Converts the diagram of a diagram analysis into a diagram of another type.
    /// </summary>
    public static class DiagrammanalyseUmwandelnHelper {
        /// <summary>
        /// Replaces the analysis' chart by a new chart of destinationType. Settings the two chart
        /// types share (same name, writable on the new type, assignable type) are taken over. The
        /// change is recorded as one undo step.
        /// </summary>
        public static void Umwandeln(IDiagramAnalysis analysis, Type destinationType, UndoManager undoManager) {
            IMultiChart oldChart = analysis.Chart;
            if (oldChart != null && oldChart.GetType() == destinationType)
                return;

            IMultiChart newChart = (IMultiChart)Activator.CreateInstance(destinationType);
            if (oldChart != null)
                CopySharedSettings(oldChart, newChart);

            analysis.Chart = newChart;
            undoManager?.AddUndo(DiagrammanalyseUmwandelnCommand.GetCaption(destinationType),
                new PropertyChangeUndo(analysis, typeof(IDiagramAnalysis), nameof(IDiagramAnalysis.Chart), oldChart, newChart));
        }

        private static void CopySharedSettings(IMultiChart source, IMultiChart destination) {
            Type destType = destination.GetType();
            foreach (PropertyInfo piSource in source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)) {
                if (!piSource.CanRead || piSource.GetIndexParameters().Length > 0)
                    continue;
                PropertyInfo piDest = destType.GetProperty(piSource.Name, BindingFlags.Instance | BindingFlags.Public);
                if (piDest == null || !piDest.CanWrite || piDest.GetSetMethod() == null || piDest.GetIndexParameters().Length > 0)
                    continue;
                if (!piDest.PropertyType.IsAssignableFrom(piSource.PropertyType))
                    continue;
                try {
                    piDest.SetValue(destination, piSource.GetValue(source, null), null);
                } catch (TargetInvocationException) {
                    // A value the new chart type does not accept keeps the new chart's default.
                }
            }
        }
    }
}
