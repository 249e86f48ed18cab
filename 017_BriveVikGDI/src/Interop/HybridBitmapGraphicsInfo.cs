using System;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;

namespace BriveVik.GDI.Interop
{
    /// <summary>
    /// Wenn die Aktuelle Auflösung zur Berechnung anderer als die bereitgestellte ist,
    /// können die realen dpi von bidir her bereitgestellt werden.
    /// </summary>
    internal class HybridBitmapGraphicsInfo
    {
        /// <summary>
        /// Eindeutige ID
        /// </summary>
        public
        IntPtr
            ID = IntPtr.Zero;

        /// <summary>
        /// real benötigte (vorgesehene) X-Auflösung
        /// (Die tatsächliche Auflösung der Graphics-Instanz kann davon abweichen,
        /// da (z.B.) bei GDI die DPI immer 96dpi ist.
        /// </summary>
        public
        float
            RealDpiX;

        /// <summary>
        /// real benötigte (vorgesehene) Y-Auflösung
        /// (Die tatsächliche Auflösung der Graphics-Instanz kann davon abweichen,
        /// da (z.B.) bei GDI die DPI immer 96dpi ist.
        /// </summary>
        public
        float
            RealDpiY;

        /// <summary>
        /// zu Verwendendes Pixelformat der Daten
        /// </summary>
        public System.Drawing.Imaging.PixelFormat RealPixelPormat;
    }

    /// <summary>
    /// Hilfsklasse, um die bidir-Informationen der Zeichenfläche abzufragen HybridBitmapGraphicsInfo auf Graphics anzuwenden.
    /// </summary>
    internal class HybridBitmapGraphicsInformations
    {
        /// <summary>
        /// Sammlung aller bidir-Informationen
        /// </summary>
        private static Dictionary<IntPtr, HybridBitmapGraphicsInfo>
            s_infos = new Dictionary<IntPtr, HybridBitmapGraphicsInfo>();

        /// <summary>
        /// Ermittle den Handle der Zeichenfläche, um Informationen zugehörig zu speichern
        /// </summary>
        /// <param name="g">
        /// übergebene Graphics-Instanz
        /// </param>
        /// <returns>
        /// internen Handle
        /// </returns>
        private static IntPtr GetNativeGraphics(Graphics g)
        {
            // Null is rejected here, so GetInfo, AddInfo and RemoveInfo all throw
            // ArgumentNullException for a null Graphics.
            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            FieldInfo fi;

            // As with the backing image, two private field names are tried to cover different
            // runtime builds.
            string name1 = "nativeGraphics";
            fi = g.GetType().GetField(name1, BindingFlags.Instance | BindingFlags.NonPublic);

            if (fi == null)
            {
                string name2 = "NativeGraphics";
                fi = g.GetType().GetField(name2, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            if (fi == null)
            {
                // Mono's System.Drawing keeps the handle under this name.
                fi = g.GetType().GetField("nativeObject", BindingFlags.Instance | BindingFlags.NonPublic);
            }
            if (fi == null)
            {
                throw new InvalidOperationException(
                    "20210219: GetNativeGraphics failed");
            }

            // The native GDI+ handle serves as the registry key, so distinct Graphics wrappers
            // over one native handle share one entry.
            return (IntPtr)fi.GetValue(g);
        }

        /// <summary>
        /// Besorge die Information für übergebene Zeichenfläche.
        /// </summary>
        /// <param name="g">
        /// übergebene Zeichenfläche
        /// </param>
        /// <returns>
        /// bereits beantragte Information zu übergebene Zeichenfläche oder null
        /// </returns>
        public static HybridBitmapGraphicsInfo GetInfo(Graphics g)
        {
            // Entries are keyed by native handle, not by the Graphics object, so an entry left
            // behind after disposal can be found by a later Graphics that receives the same handle
            // value.
            IntPtr key = GetNativeGraphics(g);

            HybridBitmapGraphicsInfo info = null;
            // TryGetValue leaves info null when nothing is registered; callers treat null as
            // "plain surface".
            s_infos.TryGetValue(key, out info);
            return info;
        }

        /// <summary>
        /// Fügt die zugehörige bidir-Information für die übergebene Zeichenfläche ein.
        /// </summary>
        /// <param name="g">
        /// übergebene Zeichenfläche
        /// </param>
        /// <param name="info">
        /// zugehörige bidir-Information
        /// </param>
        public static void AddInfo(Graphics g, HybridBitmapGraphicsInfo info)
        {
            IntPtr key = GetNativeGraphics(g);

            // The indexer overwrites any earlier entry for the same handle instead of throwing on
            // a duplicate.
            s_infos[key] = info;
        }

        /// <summary>
        /// Löscht die zugehörige bidir-Information für die übergebene Zeichenfläche.
        /// </summary>
        /// <param name="g">
        /// übergebene Zeichenfläche
        /// </param>
        public static void RemoveInfo(Graphics g)
        {
            IntPtr key = GetNativeGraphics(g);

            // Removing an unregistered handle is a no-op.
            s_infos.Remove(key);
        }


        /// <summary>
        /// Removes every entry whose ID equals id, so one ID can group several surfaces.
        /// </summary>
        public static void RemoveInfosById(IntPtr id)
        {
            HashSet<IntPtr> hashsetKeys = new HashSet<IntPtr>();

            IntPtr key = default(IntPtr);
            // Matching keys are collected first and removed in a second pass, because removing
            // from a Dictionary while enumerating its Keys throws.
            foreach (IntPtr key1 in s_infos.Keys)
            {
                key = key1;

                if (s_infos[key].ID == id)
                {
                    hashsetKeys.Add(key);
                }
            }

            foreach (IntPtr key2 in hashsetKeys)
            {
                key = key2;

                s_infos.Remove(key);
            }
        }
    }
}
