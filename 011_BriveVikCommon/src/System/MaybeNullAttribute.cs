namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// The output may be null even if the type says otherwise. (.NET Framework 4.8 declares this
    /// attribute internal only, so the [MaybeNull] annotations of this part need their own copy.)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = false)]
    public sealed class MaybeNullAttribute : Attribute
    {
    }
}
