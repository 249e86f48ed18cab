/*
 * A zoomable container whose inner coordinate space, its viewport, takes its size from its own
 * location scaled by the parent's centimetres per coordinate. When it is resized or connected, it
 * moves or scales its children according to ResizeMode. OnLocationInitialize, OnParentChanged,
 * OnConnected and OnResize all recompute the viewport through UpdateViewport. The last two first
 * remember the old viewport and pass old and new to PerformChildResize. In UseParentPartialArea
 * mode the viewport is the location itself, and each child transform is built from the parent's
 * transforms. Margins are stored in internal coordinates but shown in centimetres, and together
 * with the modes and CanSelect they go to and from XML attributes.
 */
using System.Linq;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.PropertyGrid;
using System.Windows.Forms.Design;
using BriveVik.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Winforms;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    [DefaultResourceClass(typeof(Resources))]
    public class UserContainer : WindowlessZoomableContainer
    {
        static UserContainer()
        {
            // The static constructor runs once per type, so the description provider is in place
            // before the first instance is built or inspected.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(UserContainer));
        }

        /// <summary>
        /// Backing field shared by the read-only SizeMode override and the writable _SizeMode
        /// property.
        /// </summary>
        private SizeMode m_sizeMode = SizeMode.Maximize;

        public UserContainer()
        {
            Caption = Resources.Gruppe_Objekt_Defname;

            Border = new Pen(Color.Black, 0);
            Fill = new SolidBrush(Color.Gray);

            // The 100 by 100 viewport is only a start value; UpdateViewport replaces it once a
            // control and a parent exist.
            Viewport = new ParallelogramF(new RectangleF(0, 0, 100, 100));
            IntendedViewport = Viewport;
            DefaultViewport = (ParallelogramF)Viewport.Clone();
            DefaultIntendedViewport = (ParallelogramF)Viewport.Clone();
            // New containers are selectable; ReadXml also falls back to true when the attribute is
            // missing.
            _CanSelect = true;
        }
        private bool _CanSelect;

        public override bool CanSelect
        {
            get
            {
                return _CanSelect;
            }
        }

        /// <summary>
        /// Setzt die Eigenschaft <see cref="CanSelect"/> auf den gewünschten Wert
        /// und löst die notifizierung der UI aus;
        /// </summary>
        /// <param name="value">Wert, der die Eigenschaft <see cref="CanSelect"/> festlegen soll.</param>
        public void SetCanSelect(bool value)
        {
            // Returns early on an equal value, so listeners get no notification without a real
            // change.
            if (_CanSelect == value)
                return;

            bool original = _CanSelect;

            _CanSelect = value;
            RaisePropertyChanged(nameof(CanSelect), original, _CanSelect);
        }

        protected override string GetObjectEditHints()
        {
            return Resources.User_Container_Hint;
        }

        /// <summary>
        /// Left empty on purpose, so no mouse scaling controller is created for this container.
        /// </summary>
        protected override void CreateCustomSignatureScalingController()
        {
            // kann nicht mit der Maus skaliert werden
            // die Skalierung wird durch die Property ResizeMode bestimmt
        }

        /// <summary>
        /// Starts as the enum's default value. ReadXml sets it through the property setter, so
        /// loading can raise a change notification.
        /// </summary>
        private UserContainerResizeMode m_resizeMode;

        [LTPropertyRes("Skalierungsverhalten"),
        CategoryRes("Allgemein"),
        TypeConverter(typeof(UserContainerResizeModeTypeConverter))]
        public UserContainerResizeMode ResizeMode
        {
            get
            {
                return m_resizeMode;
            }
            set
            {
                if (m_resizeMode == value)
                    return;

                // The notification is raised before the field is assigned, so a handler that reads
                // ResizeMode still sees the old value.
                RaisePropertyChanged(nameof(ResizeMode), ResizeMode, value);
                m_resizeMode = value;
            }
        }

        /// <summary>
        ///  
        /// <para>Einstellungen für die Behandlung von Größenänderungen durch ein übergeordnetes Element.</para>
        /// <para>Die Eigenschaft ist schreibgeschützt (Kompatibilität zu <see cref="SizeMode"/>.</para>
        /// </summary>
        /// <seealso cref="_SizeMode"/>
        public override SizeMode SizeMode
        {
            get
            {
                return m_sizeMode;
            }
        }

        /// <summary>
        /// Einstellungen für die Behandlung von Größenänderungen durch ein übergeordnetes Element.
        /// </summary>
        [LTPropertyRes("Groessenaenderungen")]
        public SizeMode _SizeMode
        {
            get
            {
                return m_sizeMode;
            }
            set
            {
                if (m_sizeMode == value)
                    return;

                // As with ResizeMode, listeners are notified before the field changes.
                RaisePropertyChanged(nameof(_SizeMode), _SizeMode, value);
                m_sizeMode = value;
            }
        }

        public override BriveVik.Drawing.Drawing2D.ParallelogramF Viewport
        {
            get
            {
                // In this mode the container shows the part of the parent it covers, so its own
                // location serves as the viewport.
                if (ResizeMode == UserContainerResizeMode.UseParentPartialArea)
                {
                    return Location;
                }

                return base.Viewport;
            }
            set
            {
                base.Viewport = value;
            }
        }

        /// <summary>
        /// In UseParentPartialArea mode the result maps child coordinates through the inverse of
        /// the parent's transform for that child, then through the parent's transform for this
        /// container. Other modes use the base behaviour.
        /// </summary>
        public override Drawing.Drawing2D.Matrix GetChildSpecificTransform(WindowlessComponent wcChild)
        {
            if (ResizeMode == UserContainerResizeMode.UseParentPartialArea)
            {
                /* Die Viewports des Kindes liegen im Bezug auf den Viewport des
                 * Containers. Jedoch zeigt der UserContainer im Modus 
                 * "UseParentPartialArea" einen anderen Bereich als den
                 * Viewport dargestellten. Die nachfolgenden Transformationen sorgen
                 * dafür, dass ein Teilbereich des Viewports des Elterncontainers
                 * auf den Viewport des Kindes dargestellt wird.
                 */

                Matrix parentSpecific = Parent.GetChildSpecificTransform(this).Clone();
                Matrix invChildSpecific = Parent.GetChildSpecificTransform(wcChild).Inverted();

                // Multiply changes parentSpecific in place, which is why the parent's matrix was
                // cloned first. Prepend makes invChildSpecific act before the parent-specific
                // part.
                parentSpecific.Multiply(invChildSpecific, MatrixOrder.Prepend);
                
                return parentSpecific;
            }

            return base.GetChildSpecificTransform(wcChild);
        }

        private void UpdateViewport()
        {
            // Without a control there is no context to measure against, so the viewport keeps its
            // previous value.
            if (Control == null)
                return;

            /* Setzt Viewport, DefaultViewport, IntendedViewport, DefaultIntendedViewport */
            SuspendChangedEvent();
            try
            {
                // The size comes from the parent's scale. For example, a location 200 wide under a
                // parent with 0.05 cm per coordinate gives a viewport 10 wide, with its origin at
                // 0,0.
                float cmPerCoord = LayoutMetricHelper.GetCmPerCoord(Parent);
                Viewport = new ParallelogramF(new RectangleF(
                    0, 
                    0, 
                    Location.Width * cmPerCoord,
                    Location.Height * cmPerCoord));

                // These read back through the Viewport getter, so in UseParentPartialArea mode
                // they receive Location rather than the rectangle just set.
                DefaultViewport = Viewport;
                IntendedViewport = Viewport;
            
                DefaultIntendedViewport = IntendedViewport;
            }
            finally
            {
                // Runs in finally so change events are resumed even when one of the setters
                // throws.
                ResumeChangedEvent();
            }
        }

        protected override void OnLocationInitialize(ParallelogramF sizeNew)
        {
            base.OnLocationInitialize(sizeNew);
            UpdateViewport();
        }

        protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            base.OnParentChanged(oldParent, newParent);

            UpdateViewport();
        }

        protected override void OnDisconnected(WindowlessContainer formerParent)
        {
            base.OnDisconnected(formerParent);
        }

        protected override void OnConnected(WindowlessContainer newParent)
        {
            // The old viewport must be read before the base call and UpdateViewport change it,
            // because PerformChildResize needs old and new to build the transform.
            ParallelogramF viewportOld = Viewport;
            base.OnConnected(newParent);

            UpdateViewport();
            PerformChildResize(viewportOld, Viewport, ResizeMode);
        }

        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            // Without a parent no scale is available, so resizing leaves the viewport and children
            // unchanged.
            if (Parent == null)
                return;

            ParallelogramF viewportOld = Viewport;
            UpdateViewport();
            PerformChildResize(viewportOld, Viewport, ResizeMode);
        }

        /// <summary>
        /// Only ChildResizeProportional and NoChildResizeTopCenteredAnchor move children.
        /// TopLeftAnchor and any other mode leave them where they are.
        /// </summary>
        private void PerformChildResize(ParallelogramF oldVp, ParallelogramF newVp, UserContainerResizeMode resizeMode)
        {
            if (resizeMode == UserContainerResizeMode.ChildResizeProportional)
            {
                /* Der Container dient hauptsächlich zum Groß-Klein-Ziehen
                 * verschiedener Layoutgruppen. Bei der Vergrößerung/Verkleinerung
                 * von Layoutgruppen insbesondere zur Strukturdarstellung im Ansatzlayout
                 * soll die Transformation wie nachfolgend erfolgen.
                 */

                Matrix resizeTransform = oldVp.GetTransformation(newVp);

                foreach (var wc in Childs)
                {
                    // Children with no location or marked deleted are skipped. Each other child is
                    // changed inside BeginInit and EndInit.
                    if (wc.Location == null)
                        continue;
                    if (wc.Deleted)
                        continue;

                    wc.BeginInit();

                    Matrix wlcResize = resizeTransform.Clone();

                    // Example: scale X 2 and scale Y 1 give an average of 1.5. The two Scale calls
                    // first undo the per-axis scale, then apply 1.5 on both axes, so the child
                    // keeps its aspect ratio.
                    if (wc.SizeMode == SizeMode.KeepRatio)
                    {
                        /* Es darf nicht einfach die Größen skaliert werden, wenn die Komponente
                         * ihre Größenänderung im Verhältnis 1:1 halten soll. Das tun sie, wenn 
                         * der Eigenschaft SizeMode der Wert SizeMode.KeepRatio zugewiesen wird.
                         * 
                         * Deswegen spannen wir wieder ein Quadrat aus den drei Transformationspunkten
                         * auf
                         */
                        float scale = (wlcResize.GetScaleX() + wlcResize.GetScaleY()) / 2;
                        wlcResize.Scale(1 / wlcResize.GetScaleX(), 1 / wlcResize.GetScaleY(), MatrixOrder.Append);
                        wlcResize.Scale(scale, scale, MatrixOrder.Append);
                    }

                    // The pivot is moved with the full, unchanged resize transform, so the child's
                    // anchor point follows the container's stretch even when its size was kept in
                    // ratio.
                    var wlcOldPivot = wc.Location.Pivot.TransformPoint(resizeTransform);
                    var wlcNew = wc.Location.Transform(wlcResize);

                    // Putting the stretched pivot back on the ratio-kept shape places the child
                    // where a plain stretch would have put it.
                    wlcNew.Pivot = wlcOldPivot;

                    wc.Location = wlcNew;
                    wc.EndInit();
                }
            }
            else if (resizeMode == UserContainerResizeMode.NoChildResizeTopLeftAnchor)
            {
                // immer noch die Anfangsposition (oben links)

            }
            else if (resizeMode == UserContainerResizeMode.NoChildResizeTopCenteredAnchor)
            {
                // Children shift by half the growth. For example, width from 100 to 140 with the
                // same height gives a shift of (20, 0), which keeps them centred horizontally.
                float deltaW = newVp.Width - oldVp.Width;
                float deltaH = newVp.Height - oldVp.Height;
                VectorF translation = new VectorF(deltaW / 2, deltaH / 2);

                foreach (var wc in Childs)
                {
                    // In this mode only the location is checked; children are moved whether or not
                    // they are deleted.
                    if (wc.Location != null)
                    {
                        wc.BeginInit();
                        wc.Location = wc.Location = wc.Location + translation;
                        wc.EndInit();
                    }
                }
            }
        }

        [LTPropertyRes("LinkerRand"),
        CategoryRes("Raender")]
        public float MarginLeftMScl
        {
            get
            {
                // The stored value is in internal coordinates and is shown in centimetres. For
                // example, 20 coordinates at 0.1 cm per coordinate reads as 2. The setter converts
                // back the other way.
                return m_marginLeft * LayoutMetricHelper.GetCmPerCoord(this);
            }
            set
            {
                // The current getter value is passed as the old value before storing, so listeners
                // get both the centimetre value before and after the change.
                RaisePropertyChanged(nameof(MarginLeftMScl), MarginLeftMScl, value); // Resetschalter.
                m_marginLeft = value * LayoutMetricHelper.GetCoordsPerCm(this);
            }
        }

        [LTPropertyRes("ObererRand"),
        CategoryRes("Raender")]
        public float MarginTopMScl
        {

            get
            {
                return m_marginTop * LayoutMetricHelper.GetCmPerCoord(this);
            }
            set
            {
                RaisePropertyChanged(nameof(MarginTopMScl), MarginTopMScl, value); // Resetschalter.
                m_marginTop = value * LayoutMetricHelper.GetCoordsPerCm(this);
            }
        }

        [LTPropertyRes("RechterRand"),
        CategoryRes("Raender")]
        public float MarginRightMScl
        {

            get
            {
                return m_marginRight * LayoutMetricHelper.GetCmPerCoord(this);
            }
            set
            {
                RaisePropertyChanged(nameof(MarginRightMScl), MarginRightMScl, value); // Resetschalter.
                m_marginRight = value * LayoutMetricHelper.GetCoordsPerCm(this);
            }
        }

        [LTPropertyRes("UntererRand"),
        CategoryRes("Raender")]
        public float MarginBottomMScl
        {
            get
            {
                return m_marginBottom * LayoutMetricHelper.GetCmPerCoord(this);
            }
            set
            {
                RaisePropertyChanged(nameof(MarginBottomMScl), MarginBottomMScl, value); // Resetschalter.
                m_marginBottom = value * LayoutMetricHelper.GetCoordsPerCm(this);
            }
        }

            /// <summary>
            /// All four margins are kept in this container's coordinates; only the MScl properties
            /// convert them to centimetres.
            /// </summary>
            private float m_marginLeft;

        private float m_marginTop;

        private float m_marginRight;

        private float m_marginBottom;

        public override void WriteXml(XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);

            // Raw coordinate values are written, not centimetres, and ReadXml assigns them
            // straight back to the fields.
            w.WriteAttributeString("MarginLeft", m_marginLeft);
            w.WriteAttributeString("MarginTop", m_marginTop);
            w.WriteAttributeString("MarginRight", m_marginRight);
            w.WriteAttributeString("MarginBottom", m_marginBottom);
            w.WriteEnumValue("ResizeMode", ResizeMode);
            w.WriteEnumValue("SizeMode", _SizeMode);
            w.WriteAttributeString("CanSelect", _CanSelect);

            // The container's own attributes come before the base content, matching ReadXml, which
            // reads attributes before calling ReadElements.
            w.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);

            m_marginLeft = r.GetAttribute("MarginLeft", 0f);
            m_marginTop = r.GetAttribute("MarginTop", 0f);
            m_marginRight = r.GetAttribute("MarginRight", 0f);
            m_marginBottom = r.GetAttribute("MarginBottom", 0f);
            // Goes through the property setter, so a value that differs from the current one
            // raises a change notification while loading.
            ResizeMode = r.GetEnumValue<UserContainerResizeMode>("ResizeMode");
            // _SizeMode falls back to its current value when the attribute is missing. _CanSelect
            // is set on the field without a notification and defaults to true.
            _SizeMode = r.GetEnumValue("SizeMode", _SizeMode);
            _CanSelect = r.GetAttribute("CanSelect", true);

            r.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Renders the group icon from a XAML resource at the requested size and background colour,
        /// with the type's full name passed in as well.
        /// </summary>
        public static Drawing.IImage GetStaticIcon(Common.Graphics.IconProviderArgs args)
        {
            return IconHelper.GeticonFromXamlDef(
                typeof(UserContainer).FullName,
                Resources.GruppeXaml,
                args.Size,
                args.BackColor);
        }
    }

    /// <summary>
    /// Gibt Grundeinstellungen für das Skalierungsverhalten eines User-Container-Objekts vor.
    /// </summary>
    public class UserContainerResizeModeTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Only three modes are offered for selection, and UseParentPartialArea is not among them.
        /// As in the other converters, values and texts pair by position.
        /// </summary>
        public UserContainerResizeModeTypeConverter()
            : base(

            new object[] { 
                UserContainerResizeMode.NoChildResizeTopLeftAnchor, 
                UserContainerResizeMode.NoChildResizeTopCenteredAnchor, 
                UserContainerResizeMode.ChildResizeProportional
            },
            
            new string[] { 
                Resources.UnterelementeNichtSkalieren,
                Resources.UnterelementeNichtSkalierenAberZentrieren,
                Resources.UnterelementeSkalieren
            })
        {
        }
    }
}
