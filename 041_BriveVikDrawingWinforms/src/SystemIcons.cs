using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Loads message-box icons from imageres.dll, falling back to the framework's stock icons.
    /// </summary>
    public static class SystemIcons
    {
        private static Dictionary<int, Icon>? _LoadedImageResIcons;

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern uint ExtractIconEx(string szFileName,
            int nIconIndex, IntPtr[]? phiconLarge, IntPtr[]? phiconSmall, uint nIcons);

        /// <summary>
        /// Gibt das Icon für den angegebenen Iconbezeichner zurück.
        /// Dies sind die folgenden Bezeichner:
        /// <para/>Information → Asterisk
        /// <para/>Warnung → Exclamation
        /// <para/>Fehler → Hand
        /// <para/>Frage → Question
        /// </summary>
        /// <param name="mbi">Der Iconbezeichner.</param>
        /// <returns>Das Icon, Bild 32x32. Oder das Standard-Systemicon.</returns>
        public static Icon GetIcon(MessageBoxIcon mbi)
        {
            Icon result;
            try
            {
                // Any failure, including an unsupported icon kind or a missing DLL, lands in the
                // catch below.
                result = LoadIconFromImageResDll(GetImageResIndex(mbi));
            }
            catch
            {
                switch (mbi)
                {
                    case MessageBoxIcon.Asterisk:
                        result = System.Drawing.SystemIcons.Asterisk;
                        break;
                    case MessageBoxIcon.Hand:
                        result = System.Drawing.SystemIcons.Error;
                        break;
                    case MessageBoxIcon.Exclamation:
                        result = System.Drawing.SystemIcons.Warning;
                        break;
                    case MessageBoxIcon.Question:
                        result = System.Drawing.SystemIcons.Question;
                        break;
                    // Icon kinds with no stock fallback rethrow the original exception.
                    default:
                        throw;
                }
            }

            return result;
        }

        private static int GetImageResIndex(MessageBoxIcon mbi)
        {
            switch (mbi)
            {
                case MessageBoxIcon.Asterisk:
                    return 76;
                case MessageBoxIcon.Hand:
                    return 93;
                case MessageBoxIcon.Exclamation:
                    return 79;
                case MessageBoxIcon.Question:
                    return 94;
                default:
                    throw new NotSupportedException("Dieser Typ wird nicht unterstützt.");
            }
        }

        /// <summary>
        /// Lädt ein Bild aus der ImageResDll.
        /// </summary>
        /// <param name="index">Der Index</param>
        /// <returns>Das Icon.</returns>
        private static Icon LoadIconFromImageResDll(int index)
        {
            // The cache is created on first use with no locking, so concurrent first calls may
            // each build and fill their own.
            if (_LoadedImageResIcons is null) _LoadedImageResIcons = new Dictionary<int, Icon>(10);

            Icon? icon = null;
            // Cached icons are returned shared; callers must not dispose them.
            if (_LoadedImageResIcons.TryGetValue(index, out icon))
            {
                return icon;
            }

            icon = ExtractIcon(@"imageres.dll", index, true);
            // Icon.FromHandle given a zero handle throws rather than returning null, so a failed
            // extraction usually surfaces as that exception instead.
            if (icon is null)
            {
                throw new FileNotFoundException(@"imageres.dll");
            }

            _LoadedImageResIcons[index] = icon;
            return icon;
        }

        /// <summary>
        /// Ermittelt aus einer Resource-Datei (.dll) das angegebene Icon
        /// und gibt es als Icon zurück.
        /// </summary>
        /// <param name="file">Zu untersuchende Resource-Datei</param>
        /// <param name="number">Der Index das Icons, gezählt ab Null.</param>
        /// <param name="largeIcon">True, wenn das Icon mit der 
        /// Standard-Icon-Größe
        /// von 32 Pixeln zurückgegeben werden soll, False, wenn das 
        /// kleine 16-Pixel-Icon
        /// gewünscht wird.</param>
        /// <returns>Das Ergebnicon</returns>
        public static Icon ExtractIcon(string file, int number, bool largeIcon)
        {
            // Only one handle is requested; which array receives it decides large or small size.
            IntPtr[] x = new IntPtr[1];
            ExtractIconEx(file, number, largeIcon ? x : null, largeIcon ? null : x, 1);
            // The returned Icon wraps the native handle without owning it, so disposing the Icon
            // does not destroy the handle.
            return Icon.FromHandle(x[0]);
        }
    }
}
