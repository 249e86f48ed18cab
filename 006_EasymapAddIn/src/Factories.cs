/*
 * Gives COM callers, through the IFactories interface, one CommonFactory built from the document
 * passed to the internal constructor.
 */
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;

namespace Easymap.AddIn
{
    /// <summary>
    /// Wrapper class for Easymap.AddIn.COM.IFactories interface
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IFactories))]
    public sealed class Factories : BaseObject, IFactories
    {
        /// <summary>
        /// Set only in the constructor, so every read of CommonFactory returns the same instance.
        /// </summary>
        private CommonFactory m_CommonFactory;

        internal Factories(Document doc)
        {
            m_CommonFactory = new CommonFactory(doc);
        }

        /// <summary>
        /// Gets the CommonFactory
        /// </summary>
        public CommonFactory CommonFactory => m_CommonFactory;
    }
}
