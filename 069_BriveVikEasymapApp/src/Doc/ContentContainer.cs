using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI.WindowlessHost;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Holds the components of the content view (content legends of layers, analyses and
    /// diagrams). They belong to no sheet: each one is drawn through its own host proxy in the
    /// window that shows it.
    /// </summary>
    public class ContentContainer : LTContainer
    {
        private readonly Dictionary<WindowlessComponent, WindowlessComponentHostProxy> m_Proxies =
            new Dictionary<WindowlessComponent, WindowlessComponentHostProxy>();

        public ContentContainer()
        {
            Name = "ContentContainer";
        }

        /// <summary>
        /// The document the container belongs to.
        /// </summary>
        public EMDocument Document { get; set; }

        /// <summary>
        /// The content components that show the given component: legends whose legend provider it
        /// is, and components bound to it.
        /// </summary>
        public IEnumerable<WindowlessComponent> GetContentComponentsOf(ILTComponent owner)
        {
            if (owner == null)
            {
                return Enumerable.Empty<WindowlessComponent>();
            }
            List<WindowlessComponent> result = new List<WindowlessComponent>();
            HashSet<ILTComponent> bound = new HashSet<ILTComponent>();
            if (Document != null)
            {
                foreach (ILTComponent c in DocumentHelper.FindBoundComponents(Document, owner, null, null))
                {
                    bound.Add(c);
                }
            }
            foreach (ILTComponent item in Items)
            {
                if (!(item is WindowlessComponent wc) || wc.Deleted)
                {
                    continue;
                }
                if ((wc is LegendComponent legend && legend.LegendProvider == owner) || bound.Contains(wc))
                {
                    result.Add(wc);
                }
            }
            return result;
        }

        /// <summary>
        /// The host that draws the component in a window (created on first use, one per
        /// component); the control becomes the host's current control.
        /// </summary>
        public WindowlessComponentHostProxy GetWindowlessHostProxyForComponent(WindowlessComponent wc, Control anchor)
        {
            if (wc == null)
            {
                return null;
            }
            WindowlessComponentHostProxy proxy;
            if (!m_Proxies.TryGetValue(wc, out proxy) || proxy.IsDisposed)
            {
                proxy = new WindowlessComponentHostProxy();
                proxy.Root.Childs.Add(wc);
                proxy.CurrentWindowlessComponent = wc;
                m_Proxies[wc] = proxy;
            }
            if (anchor != null)
            {
                proxy.AttachControl(anchor);
            }
            return proxy;
        }

        public WindowlessComponentHostProxy GetWindowlessHostProxyForComponent(WindowlessComponent wc, IEMForm form)
        {
            return GetWindowlessHostProxyForComponent(wc, form as Control);
        }

        public override void Dispose()
        {
            foreach (WindowlessComponentHostProxy proxy in m_Proxies.Values)
            {
                if (!proxy.IsDisposed)
                {
                    proxy.Dispose();
                }
            }
            m_Proxies.Clear();
            Document = null;
            base.Dispose();
        }
    }
}
