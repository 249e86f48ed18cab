using System;
using System.Collections.Generic;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
    /// <summary>
    ///Nur zur temporären Verwendung bei Umgehung von Programmierfehlern!
    /// Anfänglicher Zweck, die Grenzebenen über alle Flächenebenen drüberzulegen wurde                        
    /// mit der Einführung des BORRAYS_-Moduls (15.02.2008) obsolet (war zu mühsam darauf umzustellen).
    /// </summary>
    static class HardcodierteLayermauschelei
    {
        #region transiente Helfer zum Zusammenspiel der Grenz- (CP-Ebene 10000) und der Topoebenen (Ebene > 20000)

        /// <summary>
        /// A compound layer is judged by its first member only and must contain at least one
        /// MelraniaLogicalLayer, otherwise the casts throw.
        /// </summary>
        public static ushort GetGrenztyp(ILogicalLayer ll)
        {
            if (ll is MelraniaLogicalLayer)
                return ((MelraniaLogicalLayer)ll).Ebene.GetGrenztyp();
            else
            {
                ILogicalCompoundLayer loc = (ILogicalCompoundLayer)ll;

                System.Collections.Generic.IEnumerator<ILogicalLayer> lle = loc.Layers.GetEnumerator();
                lle.MoveNext();
                return ((MelraniaLogicalLayer)lle.Current).Ebene.GetGrenztyp();
            }
        }

        /// <summary>
        /// Moves the first area border layer down to just before the first layer after it
        /// whose type is 9200 or more. The list is changed in place.
        /// </summary>
        public static void MoveGrenzlayerUeberGewaesser(List<ILogicalLayer> logLayers)
        {
            try
            {
                ILogicalLayer llGrenzlayer = null;
                foreach (ILogicalLayer ill in logLayers)
                    if (ill is MelraniaAreaBorderLayer)
                    {
                        llGrenzlayer = ill;
                        break;
                    }
                if (llGrenzlayer == null)
                    return;
                int i = logLayers.IndexOf(llGrenzlayer) + 1;
                // If no such layer follows, i ends at Count, and after the removal the border
                // layer goes back to the end of the list.
                while (i < logLayers.Count)
                {
                    if (GetGrenztyp(logLayers[i]) >= 9200)
                        break;
                    i++;
                }
                // Removing shifts every later index down by one, so i-1 is the slot just before
                // the layer found at i.
                logLayers.Remove(llGrenzlayer);
                logLayers.Insert(i - 1, llGrenzlayer); // unter den Siedlungsnamen legen!
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Same move for the first area text layer, with a threshold of 20000 so that the text sits
        /// just before the first topo layer.
        /// </summary>
        public static void MoveTextlayerUeberTopos(List<ILogicalLayer> logLayers)
        {
            try
            {
                ILogicalLayer ilTextlayer = null;
                foreach (ILogicalLayer ill in logLayers)
                    if (ill is MelraniaAreatextLayer)
                    {
                        ilTextlayer = ill;
                        break;
                    }
                if (ilTextlayer == null)
                    return;
                int i = logLayers.IndexOf(ilTextlayer);
                while (i < logLayers.Count)
                {
                    if (GetGrenztyp(logLayers[i]) >= 20000)
                        break;
                    i++;
                }
                logLayers.Remove(ilTextlayer);
                logLayers.Insert(i - 1, ilTextlayer); // unter den Siedlungsnamen legen!
            }
            catch (Exception ex)
            {

                TraceHelper.TraceError(ex, true);
            }
        }
        #endregion
    }
}
