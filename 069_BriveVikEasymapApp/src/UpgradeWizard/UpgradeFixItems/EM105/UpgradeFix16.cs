using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM105
{
    /// <summary>
    /// Fixing configuration when updating from version 10.4.x
    /// </summary>
    internal class UpgradeFix16 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix16"/> class.
        /// </summary>
        public UpgradeFix16()
            : base(new Version(0, 0), new Version(10, 5, 3))
        {
        }

        /// <summary>
        /// runs this fix.
        /// </summary>
        /// <param name="wnd">The WND.</param>
        /// <param name="doc">The doc.</param>
        /// <param name="reader">The reader.</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Layers are repaired before masks, and duplicate bindings are removed last, after
            // both shape fixes have run.
            FixShapeLogicalLayer(doc);
            FixShapeMasks(doc);
            RemoveDuplicateBindungs(doc);
        }

        /// <summary>
        /// Fixes the shape masks.
        /// </summary>
        /// <param name="doc">Das Dokument.</param>
        private void FixShapeMasks(EMDocument doc)
        {
            // Only nodes that expose a mask are visited; the false argument is passed unchanged to
            // FindByType.
            foreach (IMaskable maskable in doc.NodeManager.FindByType<IMaskable>(false))
            {
                IMask m = maskable.Mask;

                // Nodes without a mask have nothing to repair and are skipped.
                if (m == null)
                {
                    continue;
                }

                CheckMask(m);
            }
        }

        /// <summary>
        /// Caches the resolved FixMask method so the type lookup runs at most once per instance of
        /// this fix.
        /// </summary>
        private MethodInfo s_miGetShapeMaskFix;
        /// <summary>
        /// Set once the lookup has failed, so later masks do not repeat a lookup that cannot
        /// succeed.
        /// </summary>
        private bool s_failedMaskFix;

        /// <summary>
        /// Gibt die Shape-Masken-Korrektur zurück.
        /// </summary>
        /// <returns></returns>
        private MethodInfo GetShapMaskFix()
        {
            if (s_failedMaskFix)
            {
                return null;
            }

            if (s_miGetShapeMaskFix != null)
            {
                return s_miGetShapeMaskFix;
            }
            // Marked as failed before the lookup, so a missing type leaves the flag set and the
            // method returns null.
            s_failedMaskFix = true;
            // The shape provider type is resolved by name at run time, so this fix works even when
            // that assembly cannot be loaded; in that case masks stay unchanged.
            Type t = Type.GetType("BriveVik.Maps.Providers.SHP.Masks.ShapeMaskFix2, BriveVik.Maps.Providers.SHP");
            if (t == null)
            {
                return null;
            }
            s_miGetShapeMaskFix = t.GetMethod("FixMask", BindingFlags.Public | BindingFlags.Static);
            // Cleared only when a public static FixMask method was found.
            s_failedMaskFix = s_miGetShapeMaskFix == null;
            return s_miGetShapeMaskFix;
        }

        /// <summary>
        /// Überprüft eine Maske
        /// </summary>
        /// <param name="m">Die Maske</param>
        private void CheckMask(IMask m)
        {
            string typeName = m.GetType().Name;

            // Compared by simple type name, because the shape mask type is only known through the
            // dynamically loaded assembly.
            if (typeName != "ShpMask")
            {
                return;
            }

            MethodInfo miFix = GetShapMaskFix();

            if (miFix != null)
            {
                // FixMask is static, so the target is null and the mask is its only argument.
                miFix.Invoke(null, new object[1]
                {
                    m
                });
            }
        }

        /// <summary>
        /// Fixes the shape logical layer.
        /// </summary>
        /// <param name="doc">Das Dokument.</param>
        private void FixShapeLogicalLayer(EMDocument doc)
        {
            // Problem: Es gehen ggf. doppelte Shape-Dateinamen bei der Shape-Ebene rein,
            // welche dann im Assistenten nicht mehr wählbar sind.
            // -> prüfe und korrigiere Ebene

            foreach (var gla in doc.NodeManager.FindByType<WindowlessComponents.Special.Predefined.GeographicLayer>(false))
            {
                // Geographic layers without a logical layer are skipped.
                ILogicalLayer ll = gla.LogicalLayer;
                if (ll == null)
                {
                    continue;
                }

                CheckLogicalLayer(ll);
            }
        }

        /// <summary>
        /// Cached FixUniqueFilename method, resolved at most once per instance of this fix.
        /// </summary>
        private MethodInfo s_miGetShapeLogLayerFix;
        private bool s_failedLogLayerFix;

        /// <summary>
        /// Gibt die Shape-Ebenen-Korrektur zurück.
        /// </summary>
        /// <returns></returns>
        private MethodInfo GetShapeLogLayerFix()
        {
            if (s_failedLogLayerFix)
            {
                return null;
            }

            if (s_miGetShapeLogLayerFix != null)
            {
                return s_miGetShapeLogLayerFix;
            }
            // Pessimistic flag: it stays set when the type or the method cannot be found.
            s_failedLogLayerFix = true;
            // Resolved by name, so a missing shape provider assembly leaves all logical layers
            // unchanged.
            Type t = Type.GetType("BriveVik.Maps.Providers.SHP.Layer.ShapeLogicalLayerFix1, BriveVik.Maps.Providers.SHP");
            if (t == null)
            {
                return null;
            }
            s_miGetShapeLogLayerFix = t.GetMethod("FixUniqueFilename", BindingFlags.Public | BindingFlags.Static);
            s_failedLogLayerFix = s_miGetShapeLogLayerFix == null;
            return s_miGetShapeLogLayerFix;
        }

        /// <summary>
        /// Überprüft eine logische Ebene.
        /// </summary>
        /// <param name="ll">Die Ebene</param>
        private void CheckLogicalLayer(ILogicalLayer ll)
        {
            // Every logical layer is passed on, shape or not; the filter is left to
            // FixUniqueFilename.
            MethodInfo miFix = GetShapeLogLayerFix();

            if (miFix != null)
            {
                miFix.Invoke(null, new object[1]
                {
                    ll
                });
            }
        }

        /// <summary>
        /// Entfernt doppelte Bindungen.
        /// </summary>
        /// <param name="doc">Das Dokument.</param>
        private void RemoveDuplicateBindungs(EMDocument doc)
        {
            var aa = new CommandBindungsduplikateLoeschen();
            aa.Document = doc;
            // Runs synchronously with no parent window, so the fix finishes before this step
            // returns.
            aa.ExecuteAsync(null).AssertCompleted();
        }
    }
}
