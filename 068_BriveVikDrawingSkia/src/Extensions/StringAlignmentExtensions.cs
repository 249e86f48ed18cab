/*
 * Maps string alignment to Skia text alignment: Near becomes Left, Center stays Center, and Far
 * becomes Right. Any other value throws an ArgumentException that carries no message.
 */
using System;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    internal static class StringAlignmentExtensions
    {
        internal static SKTextAlign ToSkia(this StringAlignment combineMode)
        {
            switch (combineMode)
            {
                case StringAlignment.Near:
                    return SKTextAlign.Left;
                case StringAlignment.Center:
                    return SKTextAlign.Center;
                case StringAlignment.Far:
                    return SKTextAlign.Right;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
