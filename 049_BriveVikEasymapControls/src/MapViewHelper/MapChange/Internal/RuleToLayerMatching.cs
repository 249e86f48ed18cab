using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Comparison;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Winforms;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
   /// <summary>
   /// Builds one MapChangeItem per layer by finding its MapChangeRule, opening the destination data
   /// sources and picking the best-scoring replacement layer.
   /// </summary>
   internal class RuleToLayerMatching
   {
      OpenedMapCache _openedMapCache;

      public RuleToLayerMatching(GlobalMapPool pool, IServiceProvider serviceProvider)
      {
         if (pool == null)
            throw new ArgumentNullException(nameof(pool));
         MapPool = pool;
         ServiceProvider = serviceProvider;
      }

      public GlobalMapPool MapPool { get; private set; }
      public IServiceProvider ServiceProvider { get; private set; }
      public IProgressReporterEx ReportProgress { get; set; }

      //-----------------------------------------------------------------------------------
      // Methodik:
      // 1. Für den übergebenen (quell-)Layer wird die passende Regel gefunden.
      //    (Die Rules basieren auf einem bestimmten Pfad (nämlich dem der Quelle)).
      // 2. Jetzt gibt es zwei Fälle:
      //    a. Die Ermittlung der anderen Dateien basiert auf einem Scan.
      //       Dann werden alle Browse-Results rausgesucht, die aktuell der Regel
      //       entsprechen (Logik 1.a).
      //    b. Oder die Ermittlung basiert auf einer Pfadumleitung.
      //       Dann wird die KP gefunden, die in der Browse-Result durch den neuen
      //       Pfad ersetzt wurde (-> Logik 1.b).
      // 3. Dann werden die gefundenen Ziele (dest) alle geöffnet und die
      //    Namen der Layer, die sie enthalten, überprüft. Diese werden damit bewertet,
      //    wie gut sie nach der Logik weiter unten zum Original passen.
      //    Der beste passende Layer wird als Ergebnis der Zuordnung zwischen Quelle
      //    und Ziel verwendet.

      private MapChangeRule FindMapChangeRule(BrowseResult? source, IEnumerable<MapChangeRule> mapChangeRules)
      {
         // Suche mit dem exakten Pfad
         var candidates = mapChangeRules.Where(r => r.source == source.GetCombinedPath(r.sourceMask)).ToList();

         TraceHelper.Assert(candidates.Count <= 1, $@"Es wurden mehrere Regeln gefunden, die zum LogicalLayer passen: {candidates.Count}", false);
         // Returns null when no rule matches; the caller reports this as "no rule found".
         return candidates.FirstOrDefault();
      }

      private MapChangeRule FindMapChangeRule(GlobalMapPool pool, IGeographicStructureBased source, IEnumerable<MapChangeRule> mapChangeRules)
      {
         IPhysicalMap? sourcePhysicalMap = Helper.GetPhysicalMap(source);
         var browseResult = pool.GetBrowseResult(sourcePhysicalMap!);
         // A layer whose physical map has no browse result in the pool gets no rule, so it is
         // reported as "no rule found".
         if (browseResult == null)
            return null;
         var mcRule = FindMapChangeRule(browseResult, mapChangeRules);
         return mcRule;
      }

      /// <summary>
      /// Für Upgrades innerhalb von KPFs, wo LTGs und TRANSMIT-Daten gemischt vorkommen können.
      /// </summary>
      public static bool IsPossibleReplacement(IGeographicStructure? current, IGeographicStructure candidate)
      {
         // Both candidates must be logical layers, or neither; a mixed pair is never a
         // replacement.
         if ((current is ILogicalLayer) ^ (candidate is ILogicalLayer))
            return false; // Es sind unterschiedliche logische Layer-Typen
         // When neither is a logical layer there is nothing more to compare, so any candidate is
         // accepted.
         if (current is not ILogicalLayer logicalLayerOld || candidate is not ILogicalLayer physicalLayerNew)
            return true;
         if (!LogicalLayerBaseTypeEqualityComparer.Instance.Equals(logicalLayerOld, physicalLayerNew) &&
             !MelraniaToMapApiCompatibility.IsAllowedReplacementLayerType(logicalLayerOld, physicalLayerNew, false))
            return false;
         return true;
      }

      private static int GetMatchingScore(IGeographicStructure current, IGeographicStructure candidate)
      {
         int score = 0;
         // A name or theme match gives 10 points; anything else scores 0 and can never be chosen.
         if (current.ToString() == candidate.ToString() || MelraniaToMapApiCompatibility.Instance.IsSameThematic(current, candidate, false))
            score += 10;
         // The MAPAPI bonus only applies on top of a match, so a matching MAPAPI layer (11) beats
         // a matching non-MAPAPI layer (10).
         if (score > 0 && candidate?.PhysicalLayer?.PhysicalMap?.GeoDataFormat?.Name == "MAPAPI")
            ++score;
         return score;
      }

      static bool IsPotentialDuplicateLayer(ILogicalLayer logicalLayerOld, ILogicalLayer physicalLayerNew)
      {
         return MelraniaToMapApiCompatibility.Instance.IsPotentialDuplicateLayer(logicalLayerOld, physicalLayerNew);
      }

      static bool InspectPhysicalLayer(IGeographicStructure logicalLayer, IPhysicalLayer physicalLayer)
      {

         var logicalLayerPhysicalLayer = logicalLayer.PhysicalLayer!;
         bool isSameLayerName = logicalLayerPhysicalLayer.Name == physicalLayer.Name ||
                                MelraniaToMapApiCompatibility.Instance.LayerNamesEuqalLazy(logicalLayerPhysicalLayer.Name, physicalLayer.Name);
         return isSameLayerName;
      }

      ReplacementLayer? CreateLayerForBestMatching(IGeographicStructure logicalLayer, IEnumerable<BrowseResult> destCandidatesBrowseResults)
      {
         int bestScore = -1;
         ReplacementLayer? bestReplacement = null;
         foreach (var brDest in destCandidatesBrowseResults)
         {
            var hasStableLayerNames = Helper.HasStableLayerNames(brDest);
            // Without stable layer names, matching is only possible when there is a single
            // destination; with several, the destination is skipped.
            if (!hasStableLayerNames && destCandidatesBrowseResults.Count() > 1)
            {
               // in diesem Fall ist die Zuordnung nicht (einfach) möglich.
               // er muss bereits bei der Erstellung der Map-Change-Rules unterbunden werden.
               TraceHelper.Assert(false, "Dieser Fall müsste bereits bei der Erzeugung der Rules unterbunden werden!", false);
               continue;
            }

            // Den Layer an der korrekten Stelle im BrowseResult öffnen:
            string destinationConnectionString = BrowseResultConnectionStringHelper.SetConnectionParameterNested(
               brDest.connectionString, "Mode", "Info", true);

            // Die best-möglichen Projektions-Einstellungen der Themen-Ebene setzen oder an die der Kartengrundlage angleichen
            string? connectionString = BrowseResultConnectionStringHelper.SetConnectionParameterNested(
               brDest.connectionString, "ProjectionSettings", logicalLayer.ProjectionSettings?.SemicolonSeparatedString, true);

            // Der "richtige" Layer IIN der Datenquelle brSource wird in diesem Fall in der Datei aus destinationConnectionString
            // gesucht.
            Predicate<IPhysicalLayer> checkMatchingLayerPredicate =
               pl => hasStableLayerNames ? InspectPhysicalLayer(logicalLayer, pl) : true;

            var replacements = ReplacementLayer.GetDelayedOpenedLayers(destinationConnectionString, ServiceProvider,
               _openedMapCache, checkMatchingLayerPredicate);
            foreach (var candidate in replacements)
            {
               // Einen der Layer in den candidates zurückgeben, der "am besten" passt:
               var candidateLayer = candidate.GetLogicalLayer(ServiceProvider);

               if (IsPossibleReplacement(logicalLayer, candidateLayer))
               {
                  // A flat score of 1 makes the first or topmost acceptable layer win when layer
                  // names are not stable.
                  int score = !hasStableLayerNames ? 1 : GetMatchingScore(logicalLayer, candidateLayer);
                  // ">=" lets a later candidate with an equal score compete, so the tie-break
                  // below can apply.
                  if (score != 0 && score >= bestScore)
                  {
                     // Besonderheit MELRANIA->MAPAPI: Wenn der score übereinstimmt, trotzdem
                     // den auswählen, der in der MELRANIA höher liegt.
                     if (score != bestScore || bestReplacement == null || candidate.PhysicalLayerIndex <= bestReplacement.PhysicalLayerIndex)
                     {
                        bestScore = score;
                        // The stored replacement carries the connection string with the adjusted
                        // projection settings, not the "Mode=Info" string used for probing.
                        bestReplacement = candidate.GetWithAlteredConnectionString(connectionString);
                        bestReplacement.UseOtherLayers = MelraniaToMapApiCompatibility.Instance.InsertAllReplacements(logicalLayer, candidateLayer);
                        if (IsPotentialDuplicateLayer(logicalLayer as ILogicalLayer, candidateLayer))
                        {
                           bestReplacement.AdditionalInfo[PotentialDuplicate] = true.ToString();
                           // The key combines the connection string hash and the layer type hash,
                           // so two sources hitting the same layer of the same type produce equal
                           // keys.
                           bestReplacement.AdditionalInfo[PotentialDuplicateHash] = string.Format("{0}.{1}",
                              connectionString?.GetHashCode(), candidateLayer.GetType().GetHashCode());
                        }
                     }
                  }
               }
            }
         }
         return bestReplacement;
      }

      const string PotentialDuplicate = "PotentialDuplicate";
      const string PotentialDuplicateHash = "PotentialDuplicateHash";

      MapChangeItem GetMapChangeItem(IGeographicStructureBased layer, IEnumerable<MapChangeRule> mapChangeRules)
      {
         var item = new MapChangeItem();
         item.Source = layer;

         var mcRule = FindMapChangeRule(MapPool, layer, mapChangeRules);
         if (mcRule == null)
         {
            //Wenn 0 gefunden: Warnung in die Konsole und weitermachen.
            item.Replacement = null;
            item.ErrorMessage = MapChange_Resources.StatusErrorNoRuleFound;
            return item;
         }

         if (mcRule.IsIdentity)
         {
            item.Replacement = null;
            item.IsIdentity = true;
            item.ErrorMessage = MapChange_Resources.StatusDoNothing;
            return item;
         }

         var destCandidatesBrowseResults = Helper.GetBrowseResultsMatchingRuleDestination(MapPool, mcRule).ToList();
         if (!destCandidatesBrowseResults.Any())
         {
            item.ErrorMessage = MapChange_Resources.StatusNoMatchingDatasetFound;
            return item;
         }

         //Wenn 1 gefunden:
         // a) Ist (a.1) die Regel vom Typ PathRedirection, oder (a.2) ist es ein klarer Umbruch (abgGrenzung.kp -> abGrenzung.tp9) 
         //    geht man davon aus, dass die Datensätze 1:1 die Änderung machen, sie werden also einfach umgeleitet.

         //Wenn mehr gefunden:
         // b) Falls Datentyp TRANSMIT, dann die Layer übereinanderlegen,
         //    jede Feature-Class matchen, dann die "bestmögliche" auswählen, hot-swap ausführen und fertig!
         // c) Falls Datentyp TRANSMIT, und er es nicht schafft, alle Layer zu matchen,
         //    als fehlerhaft markieren, den Benutzer fragen, ein Mapping selbst vorzunehmen.
         // d) Falls Datentyp MELRANIA, dann in der ALB suchen, ob eine Ebene mit entsprechendem Namen
         //    (oder Umbenennung) gibt, sonst Name.NuReDB.ldx probieren.
         // e) Falls Datentyp MELRANIA, fertig.
         var newLayerInfo = CreateLayerForBestMatching(layer.GetGeographicStructure(), destCandidatesBrowseResults);
         if (newLayerInfo == null)
         {
            // When nothing matches, some layer kinds are deleted instead of reporting an error.
            if (MelraniaToMapApiCompatibility.Instance.DeleteIfNoDestinationFound(layer.GetGeographicStructure()))
            {
               item.Replacement = ReplacementLayer.DeleteLayer; // CleanUp (Auslagerung eines Workspace von MELRANIA nach Workspace > MapApi)
            }
            else
            {
               item.ErrorMessage = MapChange_Resources.StatusNoMatchLayerFound;
            }
            return item;
         }
         item.Replacement = newLayerInfo;
         return item;
      }

      private static void CheckMarkAsDelete(MapChangeItem item, HashSet<string> context)
      {
         // CleanUp MELRANIA->MAPAPI Basisbein "Alles auf einen Streich" gerade machen.
         if (item?.Replacement == null || !item.Replacement.AdditionalInfo.ContainsKey(PotentialDuplicate))
            return;
         // Without a parent hash the duplicate check cannot group items, so the item is kept as it
         // is.
         var parentHash = Helper.GetParentHash(item.Source);
         if (parentHash == null)
            return;
         var keyPart = parentHash + "." + item.Replacement.AdditionalInfo[PotentialDuplicateHash];
         // Only the first item with a given parent and destination key keeps its replacement;
         // later ones become deletions, so enumeration order decides which one survives.
         if (context.Contains(keyPart))
         {
            item.Replacement = ReplacementLayer.DeleteLayer;
            return;
         }

         context.Add(keyPart);
      }

      public IEnumerable<MapChangeItem> GetMapChangeItems(IEnumerable<IGeographicStructureBased> layers,
         IEnumerable<MapChangeRule> mapChangeRules)
      {
         var progressReporter = new ProgressEventArgs(this, "Durchsuchen der Kartengrundlagen");
         int nLayers = layers.Count();
         int iLayer = 0;
         // A single cache serves all layers of this run, so each destination is opened once rather
         // than once per layer.
         _openedMapCache = new(ServiceProvider);
         // Holds the duplicate keys seen so far; it lives only for this enumeration.
         HashSet<string> context = new();
         try
         {
            foreach (IGeographicStructureBased layer in layers)
            {
               // The percentage is taken before incrementing, so for 4 layers the reports are 0,
               // 25, 50 and 75. Completion is signalled by Finished. With no layers the loop body
               // never runs, so there is no division by zero.
               progressReporter.Percent = (int)(100.0 * iLayer / nLayers);
               iLayer++;
               ReportProgress?.RaiseProgressChanged(progressReporter);
               // Cancellation throws out of the iterator; the finally block still reports
               // Finished.
               progressReporter.CheckThrowCancelledException();
               var item = GetMapChangeItem(layer, mapChangeRules);
               if (item == null)
                  continue;
               CheckMarkAsDelete(item, context);
               // This is a lazy iterator, so matching happens only while the caller enumerates,
               // and the finally block runs when the enumerator is disposed.
               yield return item;
            }
         }
         finally
         {
            progressReporter.Finished = true;
            ReportProgress?.RaiseProgressChanged(progressReporter);
         }
      }
   }
}
