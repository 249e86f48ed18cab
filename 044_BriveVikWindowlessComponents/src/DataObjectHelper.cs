/*
 * Answers data-object queries for one WindowlessComponent, by Type or by format string. GetData
 * hands out the component itself, a bitmap or a metafile from DragDropHelper, or, for the string
 * form only, the component's name. GetDataPresent and GetFormats report which formats exist. The
 * metafile formats are served by GetData but reported as absent and not listed.
 */
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Utilities;
using System;
using BriveVik.WindowlessComponents;


namespace BriveVik.WindowlessComponents
{
 public static class DataObjectHelper
 {
  /// <summary>
  /// Custom format name under which the string form of GetData returns wc.Name.
  /// </summary>
  public const string ClipboardFormatWindowlessComponentName = "WindowlessComponentObjectName";

  public static object GetData(WindowlessComponent wc, Type format)
  {
   if (TypeHelpers.MatchType(typeof(WindowlessComponent), format))
   {
    return wc;
   }

   if (format == typeof(System.Drawing.Bitmap))
   {
    return DragDropHelper.GetBitmap(wc);
   }

   if (format == typeof(System.Drawing.Imaging.Metafile))
   {
    return DragDropHelper.GetMetafile(wc);
   }

   return null;
  } // GetData

  public static object GetData(WindowlessComponent wc, string format)
  {
   // Type.ToString gives the full type name, so callers must use that exact text.
   if (format == typeof(WindowlessComponent).ToString())
   {
    return wc;
   }

   if (format == DataFormats.Bitmap)
   {
    return DragDropHelper.GetBitmap(wc);
   }

   if (format == DataFormats.EnhancedMetafile)
   {
    return DragDropHelper.GetHenhmetafile(wc);
   }

   if (format == ClipboardFormatWindowlessComponentName)
   {
    return wc.Name;
   }

   // An unknown format yields null rather than an exception.
   return null;
  } // GetData

  /// <summary>
  /// The answer depends only on the format, never on wc. The name format has no Type form here.
  /// </summary>
  public static bool GetDataPresent(WindowlessComponent wc, Type format)
  {
   if (format == typeof(System.Drawing.Bitmap))
   {
    return true;
   }

   if (format == typeof(System.Drawing.Imaging.Metafile))
   {
    return false;
   }

   if (TypeHelpers.MatchType(typeof(WindowlessComponent), format))
   {
    return true;
   }

   return false;
  } // GetDataPresent

  public static bool GetDataPresent(WindowlessComponent wc, string format)
  {
   if (format == DataFormats.Bitmap)
   {
    return true;
   }

   if (format == DataFormats.EnhancedMetafile)
   {
    return false;
   }

   if (format == typeof(WindowlessComponent).ToString())
   {
    return true;
   }

   if (format == ClipboardFormatWindowlessComponentName)
   {
    return true;
   }

   return false;
  } // GetDataPresent

  /// <summary>
  /// The same array contents come back for any wc. EnhancedMetafile is left out, matching
  /// GetDataPresent.
  /// </summary>
  public static string[] GetFormats(WindowlessComponent wc)
  {
   return new string[]{ DataFormats.Bitmap,
                typeof(WindowlessComponent).ToString(),
                ClipboardFormatWindowlessComponentName };
  } // GetFormats
 } // DataObjectHelper
} // BriveVik.WindowlessComponents
