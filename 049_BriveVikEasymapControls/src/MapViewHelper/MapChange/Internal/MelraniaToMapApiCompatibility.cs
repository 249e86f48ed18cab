using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal.Configuration;
using System.Xml.Serialization;
using System.Reflection;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.CompoundLayerCommands;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    /// <summary>
    /// Holds the rules for matching layers from the MELRANIA provider to layers from the MAPAPI
    /// provider; the rule set is read from an embedded XML resource.
    /// </summary>
    internal class MelraniaToMapApiCompatibility
    {
        /// <summary>
        /// This is a single shared instance, so the configuration is loaded at most once for all
        /// callers.
        /// </summary>
        public static MelraniaToMapApiCompatibility Instance { get; private set; } = new MelraniaToMapApiCompatibility();

        public bool InsertAllReplacements(IGeographicStructure source, ILogicalLayer destination)
        {
            // The non-short-circuit '&' evaluates the provider check even when the type test
            // fails, so destination and its PhysicalLayer must not be null.
            var ret = (source is MelraniaAreaBorderLayer || source is MelraniaDecorationLayer)
                & destination.PhysicalLayer.PhysicalMap.GetProviderName() == "MAPAPI";
            return ret;
        }

        public IEnumerable<BrowseResultPath> GetCompatibleUpgradePaths(BrowseResultPath browseResultPath)
        {
            if (browseResultPath == null)
                throw new System.ArgumentNullException(nameof(browseResultPath));

            // Each configured redirect whose Source regex matches yields one rewritten path, so a
            // single input can produce several results or none.
            foreach (var redirect in this.Configuration.CompatibleUpgradePaths)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(browseResultPath.HttpEncodedString, redirect.Source))
                {
                    var newPath = System.Text.RegularExpressions.Regex.Replace(
                        browseResultPath.HttpEncodedString, redirect.Source, redirect.Destination);
                    yield return BrowseResultPath.FromHttpEncodedString(newPath);
                }
            }
        }

        /// <summary>
        /// Erlaubt bestimmte Ersetzungen von Ebenentypen, die stets Sinn machen
        /// (unterscheidet sich daher von einer bloßen Zufallsauswahl von Ladeergebnissen).
        /// Der Aufrufer muss vorher prüfen, ob die Ergebnisliste keine bessere Wahl als diese
        /// Routine hier enthält.
        /// </summary>
        public static bool IsAllowedReplacementLayerType(IGeographicStructure source, ILogicalLayer destination, bool defaultResult = false)
        {
            // This value is computed but never used in the result; only the type pairs below
            // decide it.
            var isMapApi = destination.PhysicalLayer.PhysicalMap.GetProviderName() == "MAPAPI";

            if (source is MelraniaBordertextLayer && destination is ILogicalAreatextLayer)
            {
                return true;
            }
            else if (source is MelraniaDecorationLayer && destination is ILogicalPointLayer)
            {
                return true;
            }

            return defaultResult;
        }

        private bool IsMelraniaToMapapiTopoLayerMatch(string melraniaLayerSrcName, string mapApiLayerDestName)
        {
            // A match is true when the source name matches either the German or the English MELRANIA
            // pattern and the destination matches either MAPAPI pattern, in any of the four
            // combinations.
            foreach (var match in this.Configuration.TopoLayerMatches)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(melraniaLayerSrcName, match.MelraniaDe)
                    && System.Text.RegularExpressions.Regex.IsMatch(mapApiLayerDestName, match.MapApiDe))
                {
                    return true;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(melraniaLayerSrcName, match.MelraniaEn)
                    && System.Text.RegularExpressions.Regex.IsMatch(mapApiLayerDestName, match.MapApiEn))
                {
                    return true;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(melraniaLayerSrcName, match.MelraniaDe)
                    && System.Text.RegularExpressions.Regex.IsMatch(mapApiLayerDestName, match.MapApiEn))
                {
                    return true;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(melraniaLayerSrcName, match.MelraniaEn)
                    && System.Text.RegularExpressions.Regex.IsMatch(mapApiLayerDestName, match.MapApiDe))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stellt die Ebenenliste/den Ebenennamen so zusammen, dass sie für den Vergleich verwendet werden kann.
        /// </summary>
        private string GetBaseLayerName(string layerName)
        {
            if (layerName == null)
            {
                return null;
            }

            // Everything from the first " - " onward is dropped, so "Roads - Detail" compares as
            // "Roads"; a name without that separator is kept whole.
            var splittedPos = layerName.IndexOf(" - ");
            var layerBaseName = splittedPos >= 0
                ? layerName.Substring(0, splittedPos)
                : layerName;
            return layerBaseName;
        }

        /// <summary>
        /// Ist candidate der gleiche Thementyp wie current?
        /// </summary>
        public bool IsSameThematic(IGeographicStructure current, IGeographicStructure candidate, bool defaultResult = false)
        {
            var crt = current as ILogicalLayer;
            var cnd = candidate as ILogicalLayer;

            if (crt == null || cnd == null)
            {
                return defaultResult;
            }

            // Only an MELRANIA-to-MAPAPI pair can count as the same thematic; any other provider pair,
            // or a map that is null, falls back to defaultResult.
            var isCrtMelrania = crt.PhysicalLayer.PhysicalMap?.GetProviderName() == "MELRANIA";
            var isCndMapApi = cnd.PhysicalLayer.PhysicalMap?.GetProviderName() == "MAPAPI";
            if (!isCrtMelrania || !isCndMapApi)
            {
                return defaultResult;
            }

            if (LayerNamesEuqalLazy(crt.ToString(), cnd.ToString()))
            {
                return true;
            }

            return defaultResult;
        }

        public bool LayerNamesEuqalLazy(string name1, string name2)
        {
            name1 = GetBaseLayerName(name1);
            name2 = GetBaseLayerName(name2);
            // A null name on both sides counts as equal through Equals; otherwise the configured
            // topo matches are tried.
            if (Equals(name1, name2) || this.IsMelraniaToMapapiTopoLayerMatch(name1, name2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Bevorzugt Updates im Automatikmodus, wenn Nachfolger verschärft werden.
        /// </summary>
        public bool PreferForAutomaticSearch(BrowseResultPath browseResultPath)
        {
            foreach (var redirect in this.Configuration.CompatibleUpgradePaths)
            {
                // This is a plain suffix test against the raw Destination string, not a regex
                // match like the one in GetCompatibleUpgradePaths.
                if (browseResultPath.HttpEncodedString.EndsWith(redirect.Destination))
                {
                    return true;
                }
            }

            return false;
        }

        public async Task CheckCompoundLayerAsync(CompoundLayer cl, BriveVik.Common.CommandSupport.IExecutionContext executionContext)
        {
            var physicalLayers = cl.LogicalLayers.Select(ll => ll.PhysicalLayer).ToList();
            // A compound made only of MELRANIA layers is left untouched; any other provider triggers
            // the caption rewrite and the extraction.
            var allMelraniaLayer = physicalLayers.All(pl => pl.PhysicalMap.GetProviderName() == "MELRANIA");
            if (allMelraniaLayer)
            {
                return;
            }

            cl.GeographicLayers.Foreach(_gl => _gl.Caption = _gl.LogicalLayer.ToString(), false);
            // The caption is the first child's physical layer name, or MainChild's caption when
            // the compound has no geographic layers.
            cl.Caption = cl.GeographicLayers.Select(_gl => _gl.LogicalLayer.PhysicalLayer.Name).FirstOrDefault(cl.MainChild.Caption);

            var commandExtractLayer = new CommandExtractLayer(cl);
            commandExtractLayer.Update(executionContext);
            // Update must run first so that Visible and Enabled reflect the current compound
            // before the extraction is executed.
            if (commandExtractLayer.Visible && commandExtractLayer.Enabled)
            {
                await commandExtractLayer.ExecuteAsync(executionContext);
            }
        }

        /// <summary>
        /// Ausgeblendet werden sollen Dekor-Ebenen, deren Name in der Konfiguration zum automatischen Löschen markiert ist.
        /// </summary>
        public bool DeleteIfNoDestinationFound(IGeographicStructure source)
        {
            var decoLayer = source as MelraniaDecorationLayer;
            if (decoLayer == null)
            {
                return false;
            }

            // Only decoration layers whose physical name matches a handling flagged
            // AutoDeleteMismatched are marked for deletion.
            foreach (var sl in this.Configuration.SpecialLayerHandlings)
            {
                if (sl.AutoDeleteMismatched
                    && System.Text.RegularExpressions.Regex.IsMatch(decoLayer.PhysicalLayer.Name, sl.Name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ermittelt, ob das Mapping doppelt vorkommt.
        /// </summary>
        public bool IsPotentialDuplicateLayer(ILogicalLayer logicalLayerOld, ILogicalLayer physicalLayerNew)
        {
            var isDuplicateCandidateLayerTemp =
                logicalLayerOld is MelraniaTopoBorderLayer
                || logicalLayerOld is MelraniaBordertextLayer
                || logicalLayerOld is MelraniaDecorationLayer
                ;
            if (!isDuplicateCandidateLayerTemp)
            {
                return false;
            }

            var lplOld = logicalLayerOld?.PhysicalLayer;
            var lplNew = physicalLayerNew?.PhysicalLayer;
            if (lplOld == null || lplNew == null)
            {
                return false;
            }

            // Identical names are not counted as duplicates; only names that differ but match
            // lazily (same base name or topo rule) count.
            if (lplOld.Name == lplNew.Name)
            {
                return false;
            }

            var isDuplicateCandidateLayer = Instance.LayerNamesEuqalLazy(lplOld.Name, lplNew.Name);

            return isDuplicateCandidateLayer;
        }

        public LtToMapApiConfiguration Configuration
        {
            get
            {
                // The configuration is loaded once and cached; the lazy load has no lock, so
                // concurrent first calls may each deserialize it.
                if (_cfg != null)
                {
                    return _cfg;
                }

                var xs = new XmlSerializer(typeof(LtToMapApiConfiguration));
                var asm = Assembly.GetExecutingAssembly();
                // The resource is resolved relative to this type's namespace, so renaming the file
                // or the namespace breaks loading.
                using (var stream = asm.GetManifestResourceStream(typeof(MelraniaToMapApiCompatibility), "MelraniaToMapApiCompatibility.xml"))
                {
                    this._cfg = (LtToMapApiConfiguration)xs.Deserialize(stream);
                }

                return this._cfg;
            }
        }
        private LtToMapApiConfiguration _cfg;
    }

}
