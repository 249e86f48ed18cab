/*
 * Wraps a System.Drawing icon behind the IIcon interface; while no icon is held, the properties
 * return zero, an empty size or IntPtr.Zero. The autodispose flag decides ownership: Dispose
 * disposes icons built by FromHandle or FromFile, but only drops its reference to icons passed to
 * the public constructor. Static helpers map system icon ids to the stock icons. They also turn a
 * local file path into its associated icon through a shell call and wrap the returned handle with
 * FromHandle.
 */
using System;
using System.Text;

using BriveVik.Drawing.Imaging;



using System.Runtime.InteropServices;

using static BriveVik.WinApi.Win32;
using IOPath = System.IO.Path;
using System.IO;

namespace BriveVik.Drawing.Winforms
{
    // Inside the namespace, so that the alias wins over the namespace BriveVik.GDI.
    using GDI = System.Drawing;

    public sealed class WFIcon : IIcon
    {
        private const int MAX_PATH = 260;
        private const int IDI_APPLICATION = 32512;
        private const int IDI_HAND = 32513;
        private const int IDI_QUESTION = 32514;
        private const int IDI_EXCLAMATION = 32515;
        private const int IDI_ASTERISK = 32516;
        private const int IDI_WINLOGO = 32517;
        private const int IDI_WARNING = 32515;
        private const int IDI_ERROR = 32513;
        private const int IDI_INFORMATION = 32516;
        private const int IDI_SHIELD = 32518;

        /// <summary>
        /// Null stands for an empty wrapper; Dispose sets it back to null, so after that every
        /// getter below falls back to its zero or empty result.
        /// </summary>
        internal GDI.Icon img { get; set; }

        #region non-static members
        public WFIcon()
        {
            this.img = null;
        }

        public WFIcon(GDI.Icon i)
        {
            this.img = i;
        }

        public override bool Equals(object obj)
        {
            // Two wrappers are equal when both hold no icon or when their held icons compare
            // equal; GetHashCode returns 0 for the null case, so equal empty wrappers hash alike.
            return obj is WFIcon && (((WFIcon)obj).img != null && ((WFIcon)obj).img.Equals(this.img) || ((WFIcon)obj).img == null && this.img == null);
        }

        public override int GetHashCode()
        {
            if (img == null)
            {
                return 0;
            }
            return img.GetHashCode();
        }

        public System.Drawing.Icon Icon
        {
            get { return this.img; }
        }

        public IntPtr Handle
        {
            get
            {
                if (img != null)
                {
                    return img.Handle;
                }
                return IntPtr.Zero;
            }
        }

        public int Height
        {
            get
            {
                if (img != null)
                {
                    return img.Height;
                }
                return 0;
            }
        }

        public Size Size
        {
            get
            {
                if (img != null)
                {
                    return img.Size.FromGDI();
                }
                return new Size();
            }
        }

        public int Width
        {
            get
            {
                if (img != null)
                {
                    return img.Width;
                }
                return 0;
            }
        }

        public object Clone()
        {
            // The copy goes through the public constructor, so its autodispose stays false and the
            // new wrapper's Dispose does not dispose the cloned icon.
            return new WFIcon((GDI.Icon)(this.img != null ? this.img.Clone() : null));
        }

        public void Dispose()
        {
            // Only icons this wrapper created through FromHandle or FromFile are disposed here,
            // but the reference is cleared in every case.
            if (autodispose)
            {
                if (img != null)
                {
                    img.Dispose();
                }
            }
            img = null;
        }

        /// <summary>
        /// False by default; only the two factory methods below set it, through object
        /// initializers.
        /// </summary>
        private bool autodispose = false;

        public static WFIcon FromHandle(IntPtr ichndl)
        {
            GDI.Icon img = GDI.Icon.FromHandle(ichndl);
            return new WFIcon(img)
            {
                autodispose = true
            };
        }

        public static WFIcon FromFile(string file)
        {
            GDI.Icon img = new GDI.Icon(file);
            return new WFIcon(img)
            {
                autodispose = true
            };
        }


        public void Save(System.IO.Stream outputStream)
        {
            if (img != null)
            {
                img.Save(outputStream);
            }
        }

        public IBitmap ToBitmap()
        {
            return new WFBitmap(img != null ? img.ToBitmap() : null);
        }

        public bool AutodisposeHandle
        {
            get
            {
                if (img != null)
                {
                    // The flag lives on the wrapped icon and is read and written through the
                    // IconInternals helpers; with no icon held, the getter gives false and the
                    // setter does nothing.
                    bool autodisposehandle = IconInternals.IconExtensions.GetAutodisposeHandle(this.img);
                    return autodisposehandle;
                }
                return false;
            }
            set
            {
                if (img != null)
                {
                    IconInternals.IconExtensions.SetAutodisposeHandle(this.img, value);
                }
            }
        }
        #endregion

        #region static members
        /// <summary>
        /// An unknown id, including IDI_HAND, falls back to the Error icon.
        /// </summary>
        internal static IIcon GetSystemIcon(int id)
        {
            // IDI_WARNING, IDI_INFORMATION and IDI_ERROR share values with IDI_EXCLAMATION,
            // IDI_ASTERISK and IDI_HAND, so they land in the same branches; IDI_HAND and IDI_ERROR
            // both reach the default branch.
            switch (id)
            {
                case IDI_APPLICATION:
                    return GDI.SystemIcons.Application.FromGDI();
                case IDI_EXCLAMATION:
                    return GDI.SystemIcons.Exclamation.FromGDI();
                case IDI_ASTERISK:
                    return GDI.SystemIcons.Asterisk.FromGDI();
                case IDI_WINLOGO:
                    return GDI.SystemIcons.WinLogo.FromGDI();
                case IDI_SHIELD:
                    return GDI.SystemIcons.Shield.FromGDI();
                case IDI_QUESTION:
                    return GDI.SystemIcons.Question.FromGDI();
                default:
                    return GDI.SystemIcons.Error.FromGDI();
            }
        }

        public static IIcon ExtractAssociatedIcon(String filePath, int index = 0)
        {
            // A null path is rejected with ArgumentException rather than ArgumentNullException.
            if (filePath == null)
            {
                throw new ArgumentException("Invalid argument 'filePath'.");
            }

            Uri testUri;
            // If the string can't be converted to a Uri, then it's
            // not an absolute Uri, so we make it an absolute path.
            try
            {
                testUri = new Uri(filePath);
            }
            catch (UriFormatException)
            {
                filePath = IOPath.GetFullPath(filePath);
                testUri = new Uri(filePath);
            }

            // UNC paths are refused, while a Uri that is not a file, such as an http address,
            // skips the lookup and the method returns null.
            if (testUri.IsUnc)
            {
                throw new ArgumentException("Invalid argument 'filePath'.");
            }

            if (testUri.IsFile)
            {
                // For a relative input, this check uses the full path produced in the catch block
                // above.
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException(filePath);
                }
                IIcon icon = null;
                // The builder is sized to MAX_PATH and preloaded with the path, which gives the
                // shell call a writable buffer; index is passed by reference.
                StringBuilder strB = new StringBuilder(MAX_PATH);
                strB.Append(filePath);
                IntPtr handle = Shell32.IntExtractAssociatedIcon(NullHandleRef, strB, ref index);
                // A zero handle means no icon was obtained, and the method falls through to return
                // null.
                if (handle != IntPtr.Zero)
                {
                   // The found handle is wrapped, and the wrapper owns and releases it on dispose.
                   WFIcon wrapped = FromHandle(handle);
                   wrapped.AutodisposeHandle = true;
                   icon = wrapped;
                   return icon;
                }
            }
            return null;
        }

        /// <summary>
        /// Passed as the first argument of the shell call, with no managed wrapper and a zero
        /// pointer.
        /// </summary>
        public static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);
        #endregion
    }
}
