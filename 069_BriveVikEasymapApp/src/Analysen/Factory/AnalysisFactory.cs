/*
 * Callback types: one receives an analysis to initialize, and the other returns a new analysis for
 * a given Type.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Document;
using BriveVik.Maps.Analysis;
using System;

namespace BriveVik.Easymap.App.Analysen.Factory {
    public delegate void ImmediateAnalysisInitializeDelegate(Analysis a);  
    public delegate Analysis CreateAnalysisInstanceDelegate(Type tAnalyse);
}
