using BriveVik.WindowlessComponents.Special.Predefined;

#pragma warning disable CS8624
namespace BriveVik.Easymap.Controls.MapView_.Commands.Pro
{
    /// <summary>
    /// Status von EasyMap-Professional-Commands
    /// </summary>
    public enum EMProCommandStates : int
    {
        /// <summary>
        /// Der Status für ein verwendetes Kommando ist eingeschaltet.
        /// </summary>
        Enabled,

        /// <summary>
        /// Der Settings für ein aktuell nicht verwendetes Kommando.
        /// </summary>
        Disabled,

        /// <summary>
        /// Der Status für ein nicht verfügbares Kommando.
        /// </summary>
        Hidden,

        /// <summary>
        /// Der Status ohne EasyMap-Professional: Kommandos, die nur ohne Professional angeboten werden, sind verfügbar.
        /// </summary>
        NotPro,

        /// <summary>
        /// Der Status bei widersprüchlicher Konfiguration: solche Kommandos werden ausgeblendet.
        /// </summary>
        Contradiction
    }
}
