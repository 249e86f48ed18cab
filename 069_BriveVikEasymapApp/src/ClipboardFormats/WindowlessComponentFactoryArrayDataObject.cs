/*
 * Extends the element factory array data object with a "WindowlessComponentObjectNameList" format
 * that lists the names of those inner objects of the factories that are windowless components. The
 * format is offered only when at least one such component exists. Every other format, and this one
 * when there are none, falls through to the base class.
 */
using System.Collections.Generic;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    class WindowlessComponentFactoryArrayDataObject : ElementFactoryArrayDataObject
    {
        private bool? m_bContainsSomeWindowlessComponents;

        public WindowlessComponentFactoryArrayDataObject (ElementFactory[] factories) : base(factories)
        { 
        }

        public bool ContainsSomeWindowlessComponents
        {
            get
            {
                // The answer is computed on the first read and cached, so later changes to the
                // factory array are not reflected.
                if (m_bContainsSomeWindowlessComponents.HasValue)
                    return m_bContainsSomeWindowlessComponents.Value;

                var list = GetWindowlessComponentListData() as string[];
                m_bContainsSomeWindowlessComponents = (list?.Length ?? 0) > 0;
                return m_bContainsSomeWindowlessComponents.Value;
            }
        }

        protected object GetWindowlessComponentListData()
        {
            var list = new List<string>();
            foreach (var f in m_Factories)
            {
                var wc = f.InnerObject as WindowlessComponent;
                if (wc != null)
                    list.Add(wc.Name);
            }
            // A new array is built on every call, so each caller gets its own copy of the names.
            return list.ToArray();
        }

        public override object GetData(string format)
        {
            // Both GetData overloads and both GetDataPresent overloads repeat this same check, so
            // all four must be changed together.
            if (format == "WindowlessComponentObjectNameList" && ContainsSomeWindowlessComponents)
                return GetWindowlessComponentListData();
            return base.GetData(format);
        }

        public override object GetData(string format, bool autoConvert)
        {
            if (format == "WindowlessComponentObjectNameList" && ContainsSomeWindowlessComponents)
                return GetWindowlessComponentListData();
            return base.GetData(format, autoConvert);
        }
        
        public override bool GetDataPresent(string format)
        {
            if (format == "WindowlessComponentObjectNameList" && ContainsSomeWindowlessComponents)
                return true;
            return base.GetDataPresent(format);
        }

        public override bool GetDataPresent(string format, bool autoConvert)
        {
            if (format == "WindowlessComponentObjectNameList" && ContainsSomeWindowlessComponents)
                return true;
            return base.GetDataPresent(format, autoConvert);
        }
    }
}
