using BriveVik.Common;
using System;


namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Flag values; None is zero, so test the other flags with a bitwise and.
    /// </summary>
    [Flags]
    public enum SignatureScaleAdaptionInfos
    {
        None = 0x00,
        ParentPlacementAffectedByScaled = 0x01,
        ParentPlacementIsScaled = 0x02,
    }

    /// <summary>
    /// Reports how the parent placement is affected by scaling.
    /// </summary>
    public interface ISignatureScaleAdaptionInfo
    {
        SignatureScaleAdaptionInfos GetSignatureScaleAdaptionInfos();
    }

    /// <summary>
    /// An interface witch support an signature scale adaption (for opposite symetric scaling)
    /// </summary>
    public interface ISignatureScaleAdaptionSupport
    {
        float SignatureScaleAdaption { get; set; }
    }
}
