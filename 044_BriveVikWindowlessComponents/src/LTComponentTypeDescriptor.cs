using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Beschreibt Dokumentkomponenten für Auswahllisten: Beschriftung, Symbol und als Kategorien
    /// die Beschriftungen der umgebenden Container (äußerster zuerst).
    /// </summary>
    public class LTComponentTypeDescriptor : UITypeDescriptor
    {
        /// <summary>Anzahl der Kategorien, die bestimmte Ebenen der Beschreibung belegen.</summary>
        public static class ComponentCategories
        {
            /// <summary>Der oberste Container (Seite oder Karte).</summary>
            public const int Container = 1;
        }

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            ILTComponent component = obj as ILTComponent;
            if (component == null)
                return false;

            desc.Name = component.Name;
            desc.Caption = component.Caption;
            if (!noImage && obj is IIconProvider)
                desc.SetIconProvider((IIconProvider)obj, imageSize);

            foreach (ILTComponent container in this.GetContainers(component))
            {
                TypeDescription category = new TypeDescription();
                category.Name = container.Name;
                category.Caption = container.Caption;
                if (!noImage && container is IIconProvider)
                    category.SetIconProvider((IIconProvider)container, imageSize);
                desc.Categories.Add(category);
            }
            return true;
        }

        /// <summary>Liefert die umgebenden Container, den äußersten zuerst.</summary>
        protected virtual IEnumerable<ILTComponent> GetContainers(ILTComponent component)
        {
            return new ILTComponent[0];
        }
    }

    /// <summary>
    /// Beschreibt Zeichenelemente; die Kategorien sind die Container des Elements unterhalb der
    /// Wurzel.
    /// </summary>
    public class WindowlessComponentTypeDescriptor : LTComponentTypeDescriptor
    {
        private static readonly WindowlessComponentTypeDescriptor s_default = new WindowlessComponentTypeDescriptor();

        /// <summary>Die Standardinstanz.</summary>
        public static WindowlessComponentTypeDescriptor Default
        {
            get { return s_default; }
        }

        protected override IEnumerable<ILTComponent> GetContainers(ILTComponent component)
        {
            List<ILTComponent> result = new List<ILTComponent>();
            WindowlessComponent wc = component as WindowlessComponent;
            if (wc == null)
                return result;

            for (WindowlessContainer parent = wc.Parent; parent != null && !(parent is WindowlessRoot); parent = parent.Parent)
                result.Insert(0, parent);
            return result;
        }
    }
}
