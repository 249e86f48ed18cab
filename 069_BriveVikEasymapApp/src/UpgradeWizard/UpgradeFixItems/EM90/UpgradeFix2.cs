/*
 * Moves mask modes from geographic layers up to the compound layer that contains them, for
 * documents whose version lies from 9.0.6 to 9.0.7. Each child whose mode is not Exclude hands its
 * mode to the parent and is then set to Exclude.
 */
namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM90
{
    using System;
    using System.Windows.Forms;
    using System.Xml;

    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Xml;
    using BriveVik.Easymap.App.DataBinding.GenericBinding;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.Controls.WindowlessComponents;
    using BriveVik.Maps.Analysis.Mapbased;
    using BriveVik.Maps.Providers;
    using BriveVik.Maps.Providers.Masks;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;

    /// <summary>
    /// Fix für grandioses GeographicLayer MaskMode Desaster in Version 9.0.0 bis 9.0.6.
    /// </summary>
    internal class UpgradeFix2 : UpgradeFixItem
    {
        /// <inheritdoc cref="UpgradeFix2"/>
        public UpgradeFix2()
            : base(new System.Version("9.0.6"), new System.Version("9.0.7"))
        {
        }

        /// <inheritdoc />
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            var compoundLayers = LTComponentHelper.FindByType<CompoundLayer>(doc.NodeManager);
            foreach (CompoundLayer cl in compoundLayers)
            {
                foreach (WindowlessComponent wc in cl.Childs)
                {
                    GeographicLayer gl = wc as GeographicLayer;
                    if ((gl != null) && (gl.MaskMode != MaskMode.Exclude))
                    {
                        // The parent passes through None before taking the child's mode. With
                        // several such children, the last one in Childs order decides the parent's
                        // mode. Example: a child at None leaves the parent at None and itself at
                        // Exclude.
                        cl.MaskMode = MaskMode.None;
                        cl.MaskMode = gl.MaskMode;
                        gl.MaskMode = MaskMode.Exclude;
                    }
                }
            }
        }
    }
}
