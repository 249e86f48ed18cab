/*
 * Derives from ObjectDisposedException, so handlers for disposed objects also catch it; the string
 * becomes the reported object name.
 */
namespace BriveVik.BrinoVik
{
    using System;
    using System.ComponentModel;

    [Description("Wird geworfen, falls ein Wrapper-Objekt auf einen ungültigen Speicherblock verweist.")]
    public class MMelraniaInvalidUnmanagedObjectException : ObjectDisposedException
    {
        public MMelraniaInvalidUnmanagedObjectException(string obj) : base(obj)
        {
        }
    }
}
