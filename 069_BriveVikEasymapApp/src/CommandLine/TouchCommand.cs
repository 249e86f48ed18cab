/*
 * Implements a "touch" command-line handler that forces a document's data to be read and its pages
 * to be rendered, so that load or render problems show up in the trace log. Invoke turns up to two
 * parameters into a feature choice and an optional document name, finds the document, then calls
 * TouchTables, TouchPapers or both. Each data source and paper is handled in its own try block, so
 * an error is traced and the loop goes on to the next item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Easymap.App.CommandLine
{
    using Common.ComponentModel;
    using Common.Logging;
    using BriveVik.Data.Common;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using Services;

    class TouchCommand : CommandLineHandlerItem
    {
        public override string CommandLineHelp { get; set; } = Properties.Resources.TouchCommandHelp;

        enum TouchFeatureEnum
        {
            Undefined,
            Tables,
            Maps,
            All
        }

        public override void Invoke(object sender, EMCommandLineHandlerArgs args)
        {
            //enough params?
            args.CheckParams(0, 2, "touch");

            //get params
            string docName = "";
            var feature = TouchFeatureEnum.Undefined;
            if (args.CommandParams.Length == 1 || args.CommandParams.Length == 2)
            {
                // The first parameter is read as an integer and cast to the enum, with Undefined
                // (0) as the default; for example "2" selects Maps.
                feature = (TouchFeatureEnum)args.GetParam(0, (int)feature);
                //optional doc name
                if(feature == TouchFeatureEnum.Undefined || args.CommandParams.Length == 2)
                {
                    docName = args.GetParam(args.CommandParams.Length - 1, default(string));

                }
            }

            //get doc
            var doc = args.FindDoc(docName);
            if (doc == null)
                throw new ArgumentNullException("document");

            //touch
            if (feature != TouchFeatureEnum.Maps)
                TouchTables(doc);
            if (feature == TouchFeatureEnum.Maps || feature == TouchFeatureEnum.All)
                TouchPapers(doc);
        }

        void TouchTables(EMDocument doc)
        {
            Trace.TraceWarning("Touching datasources");

            foreach (ILTComponent datasource in doc.DataSources)
                TouchTable(datasource);
        }

        void TouchTable(ILTComponent datasource)
        {
            IDataSource ds = datasource.ToDataSource();
            // Components that do not convert to a data source are skipped without a trace entry.
            if (ds == null)
                return;
            Trace.TraceWarning("Touching datasource: '" + datasource.Caption + "'");

            try 
            { 
                // Every cell read is counted, so 10 rows by 3 columns gives valcount 30, and
                // nullcount is the number of those cells that are null or DBNull.
                int valcount = 0, nullcount = 0;

                foreach (var dr in ds)
                {
                    foreach (Column col in ds.Columns)
                    {
                        var val = col[dr];
                        ++valcount;
                        if (val == null || val == DBNull.Value)
                            ++nullcount;
                    }
                }

                Trace.TraceWarning(string.Format("Touched datasource: {0}: Values: {1}, NullValues: {2}", 
                    datasource.Caption, valcount, nullcount));
            }
            catch(Exception ex)
            {
                TraceHelper.TraceError("Error touching datasource '" + datasource.Caption + "'", ex, true);
            }
        }

        void TouchPapers(EMDocument doc)
        {
            Trace.TraceWarning("Touching papers");
            //get papers
            var papers = doc.NodeManager.Items.FindByType<Paper>();

            foreach (var paper in papers)
                TouchPaper(doc, paper);
        }

        void TouchPaper(EMDocument doc, Paper paper)
        {
            Trace.TraceWarning("Touching paper: '" + paper.Caption + "'");

            List<string> tempFiles = new List<string>();
            try
            {
                //generate picture
                string outfile = Common.IO.FileCopyManager.GenerateAndRegisterTempFile("paper.png");
                // The image goes to a registered temp file; only whether the export completes
                // matters here.
                doc.Export(outfile, paper, 300, 96);

                Trace.TraceWarning("Touched paper: " + paper.Caption);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError("Error touching paper '" + paper.Caption + "'", ex, true);
            }
        }
        

    }
}
