using System.Collections.Generic;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Refx
{
    /// <summary>
    /// Informationen über den Refx Provider
    /// </summary>
    public struct RefxInfo
    {
        /// <summary>
        /// Fields are not initialized; reference members are null in a default instance.
        /// </summary>
        public string BaseMelrania;
        public string Description;
        public string Stand;

        /// <summary>
        /// LayerCount is stored separately and is not checked against LayerInfos.Count.
        /// </summary>
        public uint LayerCount;
        public List<RefxLayerInfo> LayerInfos;
    }

    /// <summary>
    /// Informationen über einen Layer eines Refx-Files
    /// </summary>
    public struct RefxLayerInfo
    {
        public string Name;
        public uint AreaCount;

        public string PlurName;
    }

}
