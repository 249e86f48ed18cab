/*
 * Holds the settings for a file-open wizard page as a designer component: file name, filter,
 * texts, caption image, parent window, next-button text and mode. Its properties store and return
 * values without validation. Both constructors run InitializeComponent and then Init. The
 * container overload first adds the page to the given container, so the page is disposed along
 * with it. Disposal releases only the internal component container.
 */
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik
{
  namespace Printing
  {
    namespace UI
    {
      public class FileOpenWizardPage : System.ComponentModel.Component
      {
        /// <summary>
        /// These are protected, so derived classes can read or set them directly without going
        /// through the properties.
        /// </summary>
        protected string m_filename;

        protected string m_filter;

        protected string m_caption;

        protected string m_description;

        protected string m_defExtension;

        protected string m_initialDir;

        protected string m_title;

        protected Bitmap m_captionImage;

        protected IWin32Window m_parent;

        /// <summary>
        /// Init does not touch this field, so it stays null until NextButtonText is set.
        /// </summary>
        protected string m_nextButonText;

        protected FileOpenWizardPageMode m_mode;

        private System.ComponentModel.Container components;

        public FileOpenWizardPage(System.ComponentModel.IContainer container)
        {
          bool constructionSucceeded = false;
          try
          {
            // Adding happens before any initialisation; a null container throws here, and the
            // finally block then disposes the page.
            container.Add(this);
            this.InitializeComponent();
            this.Init();
            constructionSucceeded = true;
          }
          finally
          {
            // Disposes a page whose construction failed before the exception reaches the caller.
            if (!constructionSucceeded)
            {
              base.Dispose(true);
            }
          }
        }

        public FileOpenWizardPage()
        {
          bool constructionSucceeded = false;
          try
          {
            this.InitializeComponent();
            this.Init();
            constructionSucceeded = true;
          }
          finally
          {
            if (!constructionSucceeded)
            {
              base.Dispose(true);
            }
          }
        }

        /// <summary>
        /// Starts as Open after Init; any value is stored as given.
        /// </summary>
        public FileOpenWizardPageMode Mode
        {
          get
          {
            return this.m_mode;
          }
          set
          {
            this.m_mode = value;
          }
        }

        public string Filename
        {
          get
          {
            return this.m_filename;
          }
          set
          {
            this.m_filename = value;
          }
        }

        public string Filter
        {
          get
          {
            return this.m_filter;
          }
          set
          {
            this.m_filter = value;
          }
        }

        public string Title
        {
          get
          {
            return this.m_title;
          }
          set
          {
            this.m_title = value;
          }
        }

        public string InitialDir
        {
          get
          {
            return this.m_initialDir;
          }
          set
          {
            this.m_initialDir = value;
          }
        }

        public string DefaultExtension
        {
          get
          {
            return this.m_defExtension;
          }
          set
          {
            this.m_defExtension = value;
          }
        }

        public string Caption
        {
          get
          {
            return this.m_caption;
          }
          set
          {
            this.m_caption = value;
          }
        }

        public string Description
        {
          get
          {
            return this.m_description;
          }
          set
          {
            this.m_description = value;
          }
        }

        /// <summary>
        /// Only the reference is stored, and Dispose never disposes this bitmap, so whoever
        /// supplies it keeps ownership.
        /// </summary>
        public Bitmap CaptionImage
        {
          get
          {
            return this.m_captionImage;
          }
          set
          {
            this.m_captionImage = value;
          }
        }

        /// <summary>
        /// Null after Init; no owner window is set until a caller assigns one.
        /// </summary>
        public IWin32Window Parent
        {
          get
          {
            return this.m_parent;
          }
          set
          {
            this.m_parent = value;
          }
        }

        public string NextButtonText
        {
          get
          {
            return this.m_nextButonText;
          }
          set
          {
            this.m_nextButonText = value;
          }
        }

        /// <summary>
        /// InitializeComponent always creates the container, so the null check only matters if
        /// disposal runs after construction failed early.
        /// </summary>
        private void DisposeComponents()
        {
          if (this.components != null)
          {
            this.components.Dispose();
          }
        }

        /// <summary>
        /// Filename, filter, caption and description become empty strings, and mode becomes Open.
        /// Default extension, initial directory, title, caption image and next-button text are left
        /// unset and remain null, so readers of those must handle null.
        /// </summary>
        protected void Init()
        {
          this.m_filename = string.Empty;
          this.m_filter = string.Empty;
          this.m_caption = string.Empty;
          this.m_description = string.Empty;
          this.m_parent = null;
          this.m_mode = FileOpenWizardPageMode.Open;
        }

        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
          // True disposes the internal container and then the base. False skips managed cleanup,
          // as on the finalizer path, and only calls the base.
          if (b)
          {
            try
            {
              this.DisposeComponents();
            }
            finally
            {
              base.Dispose(true);
            }
          }
          else
          {
            base.Dispose(false);
          }
        }
      }
    }
  }
}
