namespace BriveVik.Common.Interfaces.ProgressHelper
{
    /// <summary>
    /// Describes the behaviour of a boolean flag which equates progress reaching 100%
    /// </summary>
    public enum FinishFlagBehaviours
    {
        /// <summary>
        /// flag will only be switched if progress reaches 100%
        /// </summary>
        Automatic,

        /// <summary>
        /// flag value will passed through to the parent
        /// </summary>
        PassThrough,

        /// <summary>
        /// flag will never be set
        /// </summary>
        Ignore,

        /// <summary>
        /// flag will only be set by the delegator whose interval ends at 100%
        /// </summary>
        OnlyLastChildWins
    }
}
