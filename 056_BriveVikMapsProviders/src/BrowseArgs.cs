using BriveVik.Maps.Providers.Browsing;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Settings and result buffer for one browse run. The context from CreateBrowseContext reports
    /// every hit back through pm_BrowseResult.
    /// </summary>
    public class BrowseArgs 
    {
        /// <summary>
        /// Hält die Werte fest, die von der Browsing-Routine zurückgegeben werden.<br/>
        /// ConcurrentQueue wird als Puffer genutzt, der Aufrufer kann zu beliebigen Zeiten nachsehen, ob welche vorhanden sind.
        /// </summary>
        public ConcurrentQueue<BrowseResultEntry> ResultQueue { get; } = new ConcurrentQueue<BrowseResultEntry>();


        #region Aufrufmodalitäten

        /// <summary>
        /// Wie lange wird bis zum ersten NewResult minimal gewartet.<br/>
        /// Sollte nur sehr kurz sein falls überhaupt eingesetzt,
        /// kann z.B. verwendet werden um UI-Stottern bei sehr schnellen Queries zu verhindern.
        /// </summary>
        public TimeSpan InitialWait { get; set; } = TimeSpan.Zero;

        /// <summary>
        /// Erstellt das <see cref="IBrowseContext"/> das hinter dem Lauf steht.
        /// </summary>
        private Func<IBrowseContext> BrowseContextFactory { get; set; } =
            () => new DefaultBrowseContext();
        
        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

        public string[] Folders { get; set; }
        public bool IsDefaultFolder { get; set; }

        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Prüfung auf zulässige Werte, Result Passed false, wenn nicht und kommt
        /// nie zu .Result rüber, wohlgemerkt vor.
        /// </summary>
        public Func<BrowseResult, List<BrowseResult>, bool> PreFilter { get; set; }

        /// <summary>
        /// Aufruf nur falls zusätzliche Einträge vorhanden sind und... nun ja sie
        /// dem Filter standhalten.
        /// </summary>
        public Action<BrowseArgs> NewResult { get; set; }

        /// <summary>
        /// Cachebehandlung, soweit unterstützt. Nützlich falls Zeit zwischen den
        /// Aufrufen liegt, z.B. über Zeit/beliebig mehrfach Aufgerufenes/Manual-Reload-Szenarien
        /// </summary>
        public bool ClearCache { get; set; } = false;

        #endregion Aufrufmodalitäten


        public BrowseArgs(Func<IBrowseContext> browseContextFactory)
        {
            // A null factory keeps the default context factory.
            if (browseContextFactory != null)
                this.BrowseContextFactory = browseContextFactory;
        }

        /// <summary>
        /// Erstellt nach <see cref="BrowseContextFactory"/> einen neuen
        /// Context für den Browsing-Vorgang, der nach Feststellung kompatibel
        /// mit den angegebenen Folders und IsDefaultFolder hernach ausgeführt
        /// wird. <see cref="LTBrowseArgsConnectedExtensions.BrowseAsync(Functor{BrowseArgs, Task}, BrowseArgs)"/>
        /// </summary>
        protected internal IBrowseContext CreateBrowseContext()
        {
            // Each call creates a fresh context and copies the current settings into it, so later
            // changes to these properties do not reach a context that already exists.
            var browseContext = BrowseContextFactory();

            // Allgemeine Cancellation
            browseContext.CancellationToken = CancellationToken;
            
            // Eine Callback/Sammelmöglichkeit für hinter einer Enumeration aufgespannte einzelne Ergebnisse:
            browseContext.BrowseResultHandler = pm_BrowseResult;

            // 2019-02-05
            browseContext.IsDefaultFolder = IsDefaultFolder;

            // Cachebehandlung, soweit unterstützt
            browseContext.ClearCache = ClearCache;

            return browseContext;
        }



        /// <summary>
        /// BrowseResult wird von <see cref="IBrowseContext"/> per Eventhandler quasi
        /// der Reihe nach aufgerufen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="map">Root Result</param>
        /// <param name="layers">Weitere Results, Eltern zuerst in der Liste. Gilt auch nach rekursive Aufspreizung des Ausgangsziels.</param>
        protected void pm_BrowseResult(object sender, BrowseResult map, List<BrowseResult> layers)
        {
            // Once cancellation is requested, late results are dropped silently instead of queued.
            if (this.CancellationToken.IsCancellationRequested)
                return;
            
            // Results without a description are never queued and never reach PreFilter.
            if (string.IsNullOrEmpty(map.description))
                return;

            // Falls der BrowseResult dem Filter nicht entspricht brich hier ab.
            // Mir nachts doch recht unschlüssig ob diese Prüfung überhaupt in die BrowseResultHandler-Routine gehört, aber gut, das sollte erstmal keine Rolle spielen,
            // tun wirds.
            if (this.PreFilter != null)
                if (!this.PreFilter(map, layers))
                    return;


            // Entsprechend zwischenspeichern und den Aufrufer informieren,
            // das es was zum Eindrehen gibt:
            this.ResultQueue.Enqueue(new BrowseResultEntry(map, layers));


            // NewResult runs after the enqueue, on the thread of the reporting context, so the
            // queue already holds the entry when the handler looks.
            NewResult?.Invoke(this);

        }
        


    }

    /// <summary>
    /// Eintrag in <see cref="BrowseArgs.ResultQueue" />: das Browsing-Ergebnis samt der weiteren beteiligten Results,
    /// die unmittelbar für die Ausführung gebraucht werden.
    /// </summary>
    public class BrowseResultEntry
    {

        public BrowseResultEntry(BrowseResult map, List<BrowseResult> layers)
        {
            this.Map = map;
            // The list is copied, so changes the context makes later to its list do not reach the
            // entry. A null list leaves Layers null.
            if (layers != null)
                this.Layers = new List<BrowseResult>(layers);
        }

        /// <summary>
        /// Auf jeden Fall vorhanden, repräsentiert einen beliebigen DataSourceContainer,<br/>
        /// im ScrewyProvider würd's vermutlich ungefähr der DbConnectionstring-Layer sein.
        /// </summary>
        public BrowseResult Map { get; }

        /// <summary>
        /// Layer, welche aktive Komponenten, Aufzählungen u.a. enthalten, die selbst nach IDataSource nicht zu Waage sind.
        /// (zuvor auch ILayer-typbasierter Test genutzt, inzwischen alle BrowseResults zurückgegeben)
        /// </summary>
        public List<BrowseResult> Layers { get; }
    }

}
