/*
 * Moves mask modes from geographic child layers up to the compound layer that holds them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using BriveVik.Easymap.App.Doc;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;
namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems {
    class UpgradeFix2 : UpgradeFixItem {
        public UpgradeFix2()
            : base(new Version(9,0,6), new Version(9,0,7)) {
        }

        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader) {
            System.Collections.Generic.List<CompoundLayer> cls = doc.NodeManager.FindByType<CompoundLayer>(false);
            foreach(CompoundLayer cl in cls) {
                foreach(WindowlessComponent wc in cl.Childs) {
                    GeographicLayer gl = wc as GeographicLayer;
                    // Each masked child hands its mode to the compound layer and is set to
                    // ShowNoMaskAtAll. If several children are masked, the compound layer ends up
                    // with the last one's mode, while all of them lose their own.
                    if(gl != null && gl.MaskMode != BriveVik.Maps.Providers.Masks.MaskMode.ShowNoMaskAtAll) {
                        cl.MaskMode = BriveVik.Maps.Providers.Masks.MaskMode.Default;
                        cl.MaskMode = gl.MaskMode;
                        gl.MaskMode = BriveVik.Maps.Providers.Masks.MaskMode.ShowNoMaskAtAll;
                    }
                }
            }
        }
    }
}
