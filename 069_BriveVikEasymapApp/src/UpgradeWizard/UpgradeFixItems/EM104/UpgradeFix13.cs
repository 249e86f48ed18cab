using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using C1.Win.C1FlexGrid;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM104
{
    /// <summary>
    /// Fixing configuration when updating from version 10.4.0
    /// </summary>
    internal class UpgradeFix13 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix13"/> class.
        /// </summary>
        public UpgradeFix13()
            : base(new Version(0, 0), new Version(10, 4, 3))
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
            FixShapeMasks(doc);
        }

        /// <summary>
        /// Fixes the shape masks without projection settings.
        /// </summary>
        /// <param name="doc">Das Dokument.</param>
        private void FixShapeMasks(EMDocument doc)
        {
            foreach (IMaskable maskable in doc.NodeManager.FindByType<IMaskable>(false))
            {
                IMask m = maskable.Mask;

                if (m == null || m.ProjectionSettings != null)
                {
                    continue;
                }

                CheckMask(m);
            }
        }


        private MethodInfo s_miGetShapMaskFix;
        private bool s_failed;

        /// <summary>
        /// Gibt die Shape-Masken-Korrektur zurück.
        /// </summary>
        /// <returns></returns>
        private MethodInfo GetShapMaskFix()
        {
            if (s_failed)
            {
                return null;
            }

            if (s_miGetShapMaskFix != null)
            {
                return s_miGetShapMaskFix;
            }
            s_failed = true;
            Type t = Type.GetType("BriveVik.Maps.Providers.SHP.Masks.ShapeMaskFix1, BriveVik.Maps.Providers.SHP");
            if (t == null)
            {
                return null;
            }
            s_miGetShapMaskFix = t.GetMethod("FixMask", BindingFlags.Public | BindingFlags.Static);
            s_failed = s_miGetShapMaskFix == null;
            return s_miGetShapMaskFix;
        }

        /// <summary>
        /// Überprüft eine Maske
        /// </summary>
        /// <param name="m">Die Maske</param>
        private void CheckMask(IMask m)
        {
            string typeName = m.GetType().Name;

            if (typeName != "ShpMask")
            {
                return;
            }

            MethodInfo miFix = GetShapMaskFix();

            if (miFix != null)
            {
                miFix.Invoke(null, new object[1]
                {
                    m
                });
            }
        }
    }
}
