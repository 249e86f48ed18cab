/*
 * Hosts a COM map control, created from the CLSID given in the constructor, as a Windows Forms
 * AxHost control so that forms can place it and call it through typed .NET members. AxHost runs
 * the lifecycle: AttachInterfaces stores the object's IMapControl interface in ocx, CreateSink
 * then connects an AxmapControlEventMulticaster to the object's IMapControlEvents connection
 * point, and DetachSink removes that connection through the saved cookie. Each property and each
 * public method besides the constructor checks ocx first. While ocx is null it throws
 * InvalidActiveXStateException; otherwise it forwards to the COM interface, and a few overloads
 * fill in default arguments. The internal Raise methods pass event arguments on to the public
 * events.
 */
namespace AxKERNELLib
{
    using KERNELLib;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// DefaultEvent makes OnBeginPaint the event the designer wires up when the control is
    /// double-clicked. DesignTimeVisible lets the control show on design surfaces. ClsidAttribute
    /// records the same CLSID string that the constructor passes to AxHost.
    /// </summary>
    [DefaultEvent("OnBeginPaint"), DesignTimeVisible(true), ClsidAttribute("{a44c9b9b-53bd-43ee-99f1-666f1af253f9}")]
    public class AxmapControl : AxHost
    {
        /// <summary>
        /// Typed interface on the hosted COM object. It is assigned only in AttachInterfaces, so it
        /// stays null until that call succeeds, and for the whole lifetime of the control if the
        /// cast there fails. Every wrapper member below tests it before forwarding.
        /// </summary>
        private IMapControl ocx;
        /// <summary>
        /// Event sink built in CreateSink with a reference back to this control and registered with
        /// the COM connection point. The field keeps a managed reference to the sink for as long as
        /// the control lives.
        /// </summary>
        private AxmapControlEventMulticaster eventMulticaster;
        /// <summary>
        /// Result of the Advise made in CreateSink, and the only handle DetachSink has for
        /// disconnecting. It stays null when CreateSink fails before or during the
        /// ConnectionPointCookie constructor.
        /// </summary>
        private ConnectionPointCookie cookie;

        /// <summary>
        /// AxHost uses this CLSID string to create the ActiveX object. The body is empty because
        /// interface lookup and event hookup happen later, in the AttachInterfaces and CreateSink
        /// overrides that AxHost calls.
        /// </summary>
        public AxmapControl() : base("a44c9b9b-53bd-43ee-99f1-666f1af253f9")
        {
        }

        /// <summary>
        /// DispId 1 is the dispatch ID of the matching COM member. Hidden keeps the designer from
        /// writing the value into generated initialization code. There is no setter, so the value
        /// comes only from the live object.
        /// </summary>
        [DispId(1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MapName
        {
            get
            {
                // This guard appears in every member. It stops a NullReferenceException when the
                // member is used before AttachInterfaces has stored the interface, and throws an
                // AxHost exception that names the member and the kind of access instead.
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MapName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.MapName;
                }
            }
        }

        /// <summary>
        /// Read-write string passed straight to the COM property. The getter reports a failure as
        /// PropertyGet and the setter as PropertySet, so the exception shows which direction was
        /// attempted.
        /// </summary>
        [DispId(2), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string VisibleMapName
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VisibleMapName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.VisibleMapName;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    // The setter has its own null check, so assigning before the object exists
                    // throws and the value is not cached anywhere for later.
                    throw new AxHost.InvalidActiveXStateException("VisibleMapName", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.VisibleMapName = value;
                }
            }
        }

        /// <summary>
        /// Read-only int taken from the COM object. The wrapper does no conversion or range check
        /// on it.
        /// </summary>
        [DispId(3), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int Window
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Window", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Window;
                }
            }
        }

        /// <summary>
        /// Read-write int passed through unchanged in both directions. The wrapper does not compare
        /// the value against get_LanguageSupported; any check is left to the COM object.
        /// </summary>
        [DispId(4), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int Language
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Language", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Language;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Language", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.Language = value;
                }
            }
        }

        /// <summary>
        /// Browsable(false) hides this from the Properties window, and Hidden blocks designer
        /// serialization. The getter returns the COM object reference exactly as the interface
        /// supplies it, with no wrapper.
        /// </summary>
        [Browsable(false), DispId(6), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ILayers Layers
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Layers", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Layers;
                }
            }
        }

        /// <summary>
        /// Read-write string forwarded to the COM property. Null or empty values are passed on as
        /// given, with no validation here.
        /// </summary>
        [DispId(7), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string DataDictionary
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DataDictionary", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.DataDictionary;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DataDictionary", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.DataDictionary = value;
                }
            }
        }

        /// <summary>
        /// Read-write flag forwarded as is. SetDrawPosition and GetDrawPosition, further down, read
        /// and write per-layer positions through separate COM calls.
        /// </summary>
        [DispId(10), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AutoPaintingOrder
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AutoPaintingOrder", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.AutoPaintingOrder;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AutoPaintingOrder", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.AutoPaintingOrder = value;
                }
            }
        }

        /// <summary>
        /// Read-write ILayer. ResetExclusiveSelectable below is a separate COM method, not a setter
        /// call on this property.
        /// </summary>
        [Browsable(false), DispId(13), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ILayer ExclusiveSelectableLayer
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ExclusiveSelectableLayer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.ExclusiveSelectableLayer;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ExclusiveSelectableLayer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    // The value is already typed ILayer, so the cast does not change it before it
                    // is forwarded.
                    this.ocx.ExclusiveSelectableLayer = (ILayer)value;
                }
            }
        }

        /// <summary>
        /// ComAliasName marks the COM side as an unsigned 32-bit value. The accessors convert
        /// between that OLE color and System.Drawing.Color, so callers never handle the raw
        /// integer.
        /// </summary>
        [DispId(15), ComAliasName("System.UInt32"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Color BackGroundColor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BackGroundColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    // GetColorFromOleColor turns the stored OLE color into a Color. An OLE color
                    // keeps red in the lowest byte, so a stored 0x000000FF comes back as red.
                    return AxHost.GetColorFromOleColor(this.ocx.BackGroundColor);
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BackGroundColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    // GetOleColorFromColor performs the reverse conversion. Assigning Color.Red
                    // sends 0x000000FF, because the OLE layout orders the bytes blue, green, red
                    // from high to low.
                    this.ocx.BackGroundColor = (uint)AxHost.GetOleColorFromColor(value);
                }
            }
        }

        /// <summary>
        /// Read-write double forwarded unchanged. NaN, infinities and negative values reach the COM
        /// object without any check here.
        /// </summary>
        [DispId(16), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double DimmFactor
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DimmFactor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.DimmFactor;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DimmFactor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.DimmFactor = value;
                }
            }
        }

        /// <summary>
        /// Read-write enum from the KERNELLib interop types, passed through with no mapping.
        /// </summary>
        [DispId(17), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual EPaintQuality PaintQuality
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PaintQuality", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.PaintQuality;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PaintQuality", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.PaintQuality = value;
                }
            }
        }

        /// <summary>
        /// Read-write flag forwarded to the COM object. Reading it returns the object's current
        /// value, not a value cached by this wrapper.
        /// </summary>
        [DispId(18), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool StopPainting
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("StopPainting", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.StopPainting;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("StopPainting", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.StopPainting = value;
                }
            }
        }

        /// <summary>
        /// Read-write flag forwarded unchanged.
        /// </summary>
        [DispId(19), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Interruptable
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Interruptable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Interruptable;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Interruptable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.Interruptable = value;
                }
            }
        }

        /// <summary>
        /// Read-only flag. Each read asks the COM object again, so the value can differ between two
        /// reads.
        /// </summary>
        [DispId(20), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Painting
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Painting", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Painting;
                }
            }
        }

        /// <summary>
        /// Read-only flag read from the COM object on every access, like Painting.
        /// </summary>
        [DispId(21), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Printing
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Printing", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Printing;
                }
            }
        }

        /// <summary>
        /// Read-write enum passed through with no mapping.
        /// </summary>
        [DispId(22), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual EPrintMode PrintMode
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PrintMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.PrintMode;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PrintMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.PrintMode = value;
                }
            }
        }

        /// <summary>
        /// One of four separate side properties. Each read or write is its own COM call, so
        /// changing all four this way takes four calls. SetTotalRect and GetTotalRect move all four
        /// sides in a single call.
        /// </summary>
        [DispId(23), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TotalRectLeft
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectLeft", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TotalRectLeft;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectLeft", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.TotalRectLeft = value;
                }
            }
        }

        /// <summary>
        /// Top side of the same rectangle that TotalRectLeft, SetTotalRect and GetTotalRect work
        /// on.
        /// </summary>
        [DispId(24), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TotalRectTop
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectTop", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TotalRectTop;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectTop", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.TotalRectTop = value;
                }
            }
        }

        /// <summary>
        /// Right side. Int values pass through with no check that right is greater than left.
        /// </summary>
        [DispId(25), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TotalRectRight
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectRight", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TotalRectRight;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectRight", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.TotalRectRight = value;
                }
            }
        }

        /// <summary>
        /// Bottom side. Int values pass through with no check that bottom is greater than top.
        /// </summary>
        [DispId(26), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TotalRectBottom
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectBottom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TotalRectBottom;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TotalRectBottom", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.TotalRectBottom = value;
                }
            }
        }

        /// <summary>
        /// Read-write double forwarded unchanged, with no range check in the wrapper.
        /// </summary>
        [DispId(29), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double MaxPixelsPerUnit
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MaxPixelsPerUnit", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.MaxPixelsPerUnit;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MaxPixelsPerUnit", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.MaxPixelsPerUnit = value;
                }
            }
        }

        /// <summary>
        /// First of four side properties for the logical rectangle. SetLogicalRect and
        /// GetLogicalRect transfer all four sides in one COM call, while these properties need one
        /// call per side.
        /// </summary>
        [DispId(30), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int LogicalRectLeft
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectLeft", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.LogicalRectLeft;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectLeft", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.LogicalRectLeft = value;
                }
            }
        }

        /// <summary>
        /// Top side of the logical rectangle, forwarded as is.
        /// </summary>
        [DispId(31), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int LogicalRectTop
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectTop", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.LogicalRectTop;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectTop", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.LogicalRectTop = value;
                }
            }
        }

        /// <summary>
        /// Right side of the logical rectangle, forwarded as is.
        /// </summary>
        [DispId(32), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int LogicalRectRight
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectRight", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.LogicalRectRight;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectRight", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.LogicalRectRight = value;
                }
            }
        }

        /// <summary>
        /// Bottom side of the logical rectangle, forwarded as is.
        /// </summary>
        [DispId(33), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int LogicalRectBottom
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectBottom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.LogicalRectBottom;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LogicalRectBottom", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.LogicalRectBottom = value;
                }
            }
        }

        /// <summary>
        /// Read-only side of a rectangle that GetTrueLogicalRect also returns as a whole. It has no
        /// setter and no Set method.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(36)]
        public virtual int TrueLogicalRectLeft
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TrueLogicalRectLeft", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TrueLogicalRectLeft;
                }
            }
        }

        /// <summary>
        /// Read-only top side, also available through GetTrueLogicalRect.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(37)]
        public virtual int TrueLogicalRectTop
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TrueLogicalRectTop", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TrueLogicalRectTop;
                }
            }
        }

        /// <summary>
        /// Read-only right side, also available through GetTrueLogicalRect.
        /// </summary>
        [DispId(38), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TrueLogicalRectRight
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TrueLogicalRectRight", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TrueLogicalRectRight;
                }
            }
        }

        /// <summary>
        /// Read-only bottom side, also available through GetTrueLogicalRect.
        /// </summary>
        [DispId(39), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TrueLogicalRectBottom
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TrueLogicalRectBottom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.TrueLogicalRectBottom;
                }
            }
        }

        /// <summary>
        /// Read-write int. CenterX and CenterY are separate COM calls, so the object sees two
        /// assignments when both are changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(48)]
        public virtual int CenterX
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CenterX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.CenterX;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CenterX", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.CenterX = value;
                }
            }
        }

        /// <summary>
        /// Y counterpart of CenterX, forwarded unchanged.
        /// </summary>
        [DispId(49), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CenterY
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CenterY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.CenterY;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CenterY", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.CenterY = value;
                }
            }
        }

        /// <summary>
        /// Read-write double forwarded without conversion.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(50)]
        public virtual double Scaling
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Scaling", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Scaling;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Scaling", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.Scaling = value;
                }
            }
        }

        /// <summary>
        /// Read-write double forwarded without conversion. The wrapper does not normalize or wrap
        /// the value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(51)]
        public virtual double RotationAngle
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("RotationAngle", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.RotationAngle;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("RotationAngle", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.RotationAngle = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the Properties window. The getter returns the COM object reference as
        /// supplied by IMapControl.
        /// </summary>
        [Browsable(false), DispId(52), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IHistory History
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("History", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.History;
                }
            }
        }

        /// <summary>
        /// Hidden from the Properties window. The COM object reference is returned unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(53), Browsable(false)]
        public virtual IScrolling Scrolling
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Scrolling", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Scrolling;
                }
            }
        }

        /// <summary>
        /// Hidden from the Properties window. The COM object reference is returned unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(54), Browsable(false)]
        public virtual IZooming Zooming
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Zooming", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Zooming;
                }
            }
        }

        /// <summary>
        /// Hidden from the Properties window. The COM object reference is returned unchanged.
        /// </summary>
        [DispId(55), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ITemporary Temporary
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Temporary", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Temporary;
                }
            }
        }

        /// <summary>
        /// Keeps the trailing underscore that the interface member itself has, and forwards to
        /// ocx.Scale_ under that name.
        /// </summary>
        [Browsable(false), DispId(56), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IScale Scale_
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Scale_", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Scale_;
                }
            }
        }

        /// <summary>
        /// Hidden from the Properties window. The COM object reference is returned unchanged.
        /// </summary>
        [DispId(57), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ICompass Compass
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Compass", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.Compass;
                }
            }
        }

        /// <summary>
        /// Read-write flag forwarded unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(62)]
        public virtual bool ShowQuickInfos
        {
            get
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ShowQuickInfos", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                else
                {
                    return this.ocx.ShowQuickInfos;
                }
            }
            set
            {
                if (this.ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ShowQuickInfos", AxHost.ActiveXInvokeKind.PropertySet);
                }
                else
                {
                    this.ocx.ShowQuickInfos = value;
                }
            }
        }

        /// <summary>
        /// The object argument is marshalled to COM as a VARIANT. The four sides come back through
        /// out parameters, and the bool result is passed through unchanged. When the guard throws,
        /// the out parameters are never assigned, but the caller cannot read them anyway.
        /// </summary>
        public virtual bool GetMBR(object variant, out int left, out int top, out int right, out int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetMBR", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.GetMBR(variant, out left, out top, out right, out bottom);
            }
        }

        /// <summary>
        /// Forwards the int dc and a rectangle as five plain ints, and returns the COM result
        /// without interpreting it.
        /// </summary>
        public virtual bool PrintMap(int dc, int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("PrintMap", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.PrintMap(dc, left, top, right, bottom);
            }
        }

        /// <summary>
        /// Passes the file name and format straight through and returns the COM call's bool. The
        /// wrapper does not call GraphicFormatSupported, so the object alone decides whether the
        /// format is accepted.
        /// </summary>
        public virtual bool Export(string filename, EGraficFormat format)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Export", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.Export(filename, format);
            }
        }

        /// <summary>
        /// Takes the same EGraficFormat type as Export, and returns the COM answer unchanged.
        /// </summary>
        public virtual bool GraphicFormatSupported(EGraficFormat format)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GraphicFormatSupported", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.GraphicFormatSupported(format);
            }
        }

        /// <summary>
        /// Converts one point from the cfIn format to the cfOut format through the COM object. The
        /// bool result and both out values come straight from the interface.
        /// </summary>
        public virtual bool Transform(ECoordFormat cfIn, int xIn, int yIn, ECoordFormat cfOut, out int xOut, out int yOut)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Transform", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.Transform(cfIn, xIn, yIn, cfOut, out xOut, out yOut);
            }
        }

        /// <summary>
        /// Returns nothing itself. The distance arrives only through the out parameter, which the
        /// COM call fills.
        /// </summary>
        public virtual void GetDistance(int p1x, int p1y, int p2x, int p2y, out double pDistance)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetDistance", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.GetDistance(p1x, p1y, p2x, p2y, out pDistance);
            }
        }

        /// <summary>
        /// The parameterless overload supplies fixed arguments and calls the interface through
        /// reflection rather than directly.
        /// </summary>
        public virtual void ShowOptionDialog()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ShowOptionDialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                // Values in the order of the three-argument form: xPos and yPos as boxed -1, then
                // an empty title string.
                object[] p = new object[] { -1, -1, "" };
                // MethodInfo.Invoke wraps any exception from the COM call in
                // TargetInvocationException. Callers of this overload therefore see a different
                // exception type than callers of the three-argument overload for the same failure.
                typeof(IMapControl).GetMethod("ShowOptionDialog").Invoke(this.ocx, p);
            }
        }

        /// <summary>
        /// Direct typed call, so COM failures surface unwrapped, unlike the parameterless overload.
        /// </summary>
        public virtual void ShowOptionDialog(int xPos, int yPos, string title)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ShowOptionDialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.ShowOptionDialog(xPos, yPos, title);
            }
        }

        /// <summary>
        /// Fills all four sides in one COM call, matching the four read-only TrueLogicalRect
        /// properties.
        /// </summary>
        public virtual void GetTrueLogicalRect(out int left, out int top, out int right, out int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTrueLogicalRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.GetTrueLogicalRect(out left, out top, out right, out bottom);
            }
        }

        /// <summary>
        /// Returns the four sides from the COM object through out parameters. The wrapper has no
        /// matching setter.
        /// </summary>
        public virtual void GetDeviceRect(out int left, out int top, out int right, out int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetDeviceRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.GetDeviceRect(out left, out top, out right, out bottom);
            }
        }

        /// <summary>
        /// Overrides Control.Refresh without calling base.Refresh. The Windows Forms
        /// invalidate-and-update does not run here, and unlike the base method this throws while
        /// the COM object is not attached. It is equivalent to Refresh(false).
        /// </summary>
        public override void Refresh()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Refresh", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.Refresh(false);
            }
        }

        /// <summary>
        /// Forwards the flag unchanged. The parameterless override passes false for it.
        /// </summary>
        public virtual void Refresh(bool vOnlyTopLayers)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Refresh", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.Refresh(vOnlyTopLayers);
            }
        }

        /// <summary>
        /// Parameterless form that is the same as ZoomIn(false). The bool result comes from the COM
        /// call.
        /// </summary>
        public virtual bool ZoomIn()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomIn", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.ZoomIn(false);
            }
        }

        /// <summary>
        /// Passes bOnlyCheck straight through. The overloads without it always pass false.
        /// </summary>
        public virtual bool ZoomIn(bool bOnlyCheck)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomIn", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.ZoomIn(bOnlyCheck);
            }
        }

        /// <summary>
        /// Same as ZoomOut(false).
        /// </summary>
        public virtual bool ZoomOut()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomOut", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.ZoomOut(false);
            }
        }

        /// <summary>
        /// Forwards bOnlyCheck and returns the COM result.
        /// </summary>
        public virtual bool ZoomOut(bool bOnlyCheck)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomOut", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.ZoomOut(bOnlyCheck);
            }
        }

        /// <summary>
        /// Same as ZoomTotal(false).
        /// </summary>
        public virtual bool ZoomTotal()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomTotal", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.ZoomTotal(false);
            }
        }

        /// <summary>
        /// Forwards bOnlyCheck and returns the COM result.
        /// </summary>
        public virtual bool ZoomTotal(bool bOnlyCheck)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomTotal", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.ZoomTotal(bOnlyCheck);
            }
        }

        /// <summary>
        /// Same as Zoom(factor, false). The factor is not validated, so zero or negative values
        /// reach the COM object.
        /// </summary>
        public virtual bool Zoom(double factor)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Zoom", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.Zoom(factor, false);
            }
        }

        /// <summary>
        /// Forwards both arguments unchanged.
        /// </summary>
        public virtual bool Zoom(double factor, bool bOnlyCheck)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Zoom", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.Zoom(factor, bOnlyCheck);
            }
        }

        /// <summary>
        /// Same as Scroll(x, y, percent, false). The percent flag and coordinates are passed
        /// through without conversion.
        /// </summary>
        public virtual bool Scroll(int x, int y, bool percent)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Scroll", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.Scroll(x, y, percent, false);
            }
        }

        /// <summary>
        /// Forwards all four arguments unchanged.
        /// </summary>
        public virtual bool Scroll(int x, int y, bool percent, bool bOnlyCheck)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Scroll", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.Scroll(x, y, percent, bOnlyCheck);
            }
        }

        /// <summary>
        /// The out object receives a VARIANT from COM and is handed back without inspection. The
        /// coordinates are given in the cf format. Left, top, right and bottom are not reordered,
        /// so swapped values reach the object as given.
        /// </summary>
        public virtual bool RectangleSearch(ECoordFormat cf, int left, int top, int right, int bottom, out object vResult)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RectangleSearch", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.RectangleSearch(cf, left, top, right, bottom, out vResult);
            }
        }

        /// <summary>
        /// Same calling pattern as RectangleSearch: the bounding rectangle is given in the cf
        /// format, and the result is an untyped VARIANT in vResult.
        /// </summary>
        public virtual bool EllipseSearch(ECoordFormat cf, int left, int top, int right, int bottom, out object vResult)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("EllipseSearch", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.EllipseSearch(cf, left, top, right, bottom, out vResult);
            }
        }

        /// <summary>
        /// Forwards the point, its coordinate format and maxResults unchanged. A zero or negative
        /// maxResults is not rejected by the wrapper.
        /// </summary>
        public virtual bool NearestSearch(ECoordFormat cf, int x, int y, int maxResults, out object vResult)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("NearestSearch", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.NearestSearch(cf, x, y, maxResults, out vResult);
            }
        }

        /// <summary>
        /// Sets all four sides of the total rectangle in a single COM call, where the TotalRect
        /// properties need four.
        /// </summary>
        public virtual void SetTotalRect(int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetTotalRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.SetTotalRect(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Reads all four sides in one COM call, so the values come from a single query rather than
        /// four separate property reads.
        /// </summary>
        public virtual void GetTotalRect(out int left, out int top, out int right, out int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTotalRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.GetTotalRect(out left, out top, out right, out bottom);
            }
        }

        /// <summary>
        /// Sets all four logical-rectangle sides in one COM call.
        /// </summary>
        public virtual void SetLogicalRect(int left, int top, int right, int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetLogicalRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.SetLogicalRect(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Reads all four logical-rectangle sides in one COM call.
        /// </summary>
        public virtual void GetLogicalRect(out int left, out int top, out int right, out int bottom)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetLogicalRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.GetLogicalRect(out left, out top, out right, out bottom);
            }
        }

        /// <summary>
        /// The COM property that takes a parameter appears on IMapControl as an indexer, so the
        /// lcid argument is used as the index and the bool it yields is returned.
        /// </summary>
        public virtual bool get_LanguageSupported(int lcid)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_LanguageSupported", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx[lcid];
            }
        }

        /// <summary>
        /// Passes the file name through and returns the COM result. File errors are reported only
        /// through that bool or a COM exception.
        /// </summary>
        public virtual bool SaveState(string filename)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveState", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.SaveState(filename);
            }
        }

        /// <summary>
        /// Counterpart of SaveState, taking the same kind of file name and returning the COM call's
        /// bool.
        /// </summary>
        public virtual bool LoadState(string filename)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("LoadState", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                return this.ocx.LoadState(filename);
            }
        }

        /// <summary>
        /// Reads a layer's draw position through the out parameter, which the COM call fills.
        /// </summary>
        public virtual void GetDrawPosition(ILayer layer, out int pVal)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetDrawPosition", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.GetDrawPosition(layer, out pVal);
            }
        }

        public virtual void SetDrawPosition(ILayer layer, int newVal)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetDrawPosition", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                // The two-argument overload always passes true for absolute.
                this.ocx.SetDrawPosition(layer, newVal, true);
            }
        }

        /// <summary>
        /// Forwards layer, value and the absolute flag unchanged.
        /// </summary>
        public virtual void SetDrawPosition(ILayer layer, int newVal, bool absolute)
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetDrawPosition", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.SetDrawPosition(layer, newVal, absolute);
            }
        }

        /// <summary>
        /// Separate COM method. It does not go through the ExclusiveSelectableLayer setter.
        /// </summary>
        public virtual void ResetExclusiveSelectable()
        {
            if (this.ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ResetExclusiveSelectable", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            else
            {
                this.ocx.ResetExclusiveSelectable();
            }
        }

        /// <summary>
        /// Called by AxHost to hook up COM events. It relies on ocx, which is set in
        /// AttachInterfaces, because the cookie connects to that object's connection point.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                // The multicaster is given this control, so callbacks it receives can be routed to
                // the internal Raise methods below.
                this.eventMulticaster = new AxmapControlEventMulticaster(this);
                // ConnectionPointCookie finds the IMapControlEvents connection point on the object
                // and advises the sink. If ocx is null or the point is missing, the constructor
                // throws, the catch ignores it, and cookie stays null, so no events arrive.
                this.cookie = new ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(IMapControlEvents));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called by AxHost when tearing down the event connection. Disconnect unadvises the sink
        /// registered in CreateSink.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                // When CreateSink failed, cookie is null and this line throws. The catch swallows
                // that, so teardown continues without an error.
                this.cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called by AxHost once the ActiveX object exists. It is the only place ocx is assigned.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // The cast asks the COM object for IMapControl. If that fails, the exception is
                // swallowed, ocx stays null, and every wrapper member throws
                // InvalidActiveXStateException.
                this.ocx = (IMapControl)this.GetOcx();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Public events whose delegate types come from KERNELLib. No subscriber is required: each
        /// Raise method below checks for null and skips the call when no handler is attached.
        /// </summary>
        public event IMapControlEvents_OnBeginPaintEventHandler OnBeginPaint;
        public event IMapControlEvents_OnContinuePaintEventHandler OnContinuePaint;
        public event IMapControlEvents_OnNextLayerPaintEventHandler OnNextLayerPaint;
        public event IMapControlEvents_OnEndPaintEventHandler OnEndPaint;
        public event IMapControlEvents_OnLayerInsertedEventHandler OnLayerInserted;
        public event IMapControlEvents_OnLayerRemovedEventHandler OnLayerRemoved;
        public event IMapControlEvents_OnLogicalRectChangedEventHandler OnLogicalRectChanged;
        public event IMapControlEvents_OnNavigationChangedEventHandler OnNavigationChanged;
        public event IMapControlEvents_OnPopupMenuCreatedEventHandler OnPopupMenuCreated;
        public event IMapControlEvents_OnPopupMenuCommandEventHandler OnPopupMenuCommand;
        public event IMapControlEvents_OnMouseActionEventHandler OnMouseAction;

        /// <summary>
        /// Internal, so only code in this assembly can raise the event. With no handler attached
        /// the call does nothing. Otherwise all handlers run synchronously on the calling thread in
        /// subscription order, and an exception from a handler propagates back to the caller.
        /// </summary>
        internal void RaiseOnOnBeginPaint(object sender, IMapControlEvents_OnBeginPaintEvent e)
        {
            if (this.OnBeginPaint != null)
            {
                this.OnBeginPaint(sender, e);
            }
        }

        /// <summary>
        /// Same forwarding pattern as RaiseOnOnBeginPaint: the sender and argument object are
        /// passed to subscribers unchanged.
        /// </summary>
        internal void RaiseOnOnContinuePaint(object sender, IMapControlEvents_OnContinuePaintEvent e)
        {
            if (this.OnContinuePaint != null)
            {
                this.OnContinuePaint(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. It does nothing when no handler is
        /// attached.
        /// </summary>
        internal void RaiseOnOnNextLayerPaint(object sender, IMapControlEvents_OnNextLayerPaintEvent e)
        {
            if (this.OnNextLayerPaint != null)
            {
                this.OnNextLayerPaint(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. It does nothing when no handler is
        /// attached.
        /// </summary>
        internal void RaiseOnOnEndPaint(object sender, IMapControlEvents_OnEndPaintEvent e)
        {
            if (this.OnEndPaint != null)
            {
                this.OnEndPaint(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. It does nothing when no handler is
        /// attached.
        /// </summary>
        internal void RaiseOnOnLayerInserted(object sender, IMapControlEvents_OnLayerInsertedEvent e)
        {
            if (this.OnLayerInserted != null)
            {
                this.OnLayerInserted(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. It does nothing when no handler is
        /// attached.
        /// </summary>
        internal void RaiseOnOnLayerRemoved(object sender, IMapControlEvents_OnLayerRemovedEvent e)
        {
            if (this.OnLayerRemoved != null)
            {
                this.OnLayerRemoved(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. The wrapper does not read the
        /// logical-rectangle properties itself when this fires.
        /// </summary>
        internal void RaiseOnOnLogicalRectChanged(object sender, IMapControlEvents_OnLogicalRectChangedEvent e)
        {
            if (this.OnLogicalRectChanged != null)
            {
                this.OnLogicalRectChanged(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. It does nothing when no handler is
        /// attached.
        /// </summary>
        internal void RaiseOnOnNavigationChanged(object sender, IMapControlEvents_OnNavigationChangedEvent e)
        {
            if (this.OnNavigationChanged != null)
            {
                this.OnNavigationChanged(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. The argument object reaches handlers
        /// exactly as given.
        /// </summary>
        internal void RaiseOnOnPopupMenuCreated(object sender, IMapControlEvents_OnPopupMenuCreatedEvent e)
        {
            if (this.OnPopupMenuCreated != null)
            {
                this.OnPopupMenuCreated(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. It does nothing when no handler is
        /// attached.
        /// </summary>
        internal void RaiseOnOnPopupMenuCommand(object sender, IMapControlEvents_OnPopupMenuCommandEvent e)
        {
            if (this.OnPopupMenuCommand != null)
            {
                this.OnPopupMenuCommand(sender, e);
            }
        }

        /// <summary>
        /// Forwards the sender and arguments unchanged. This is the last of the Raise methods, and
        /// each one follows the same null-check-then-invoke pattern.
        /// </summary>
        internal void RaiseOnOnMouseAction(object sender, IMapControlEvents_OnMouseActionEvent e)
        {
            if (this.OnMouseAction != null)
            {
                this.OnMouseAction(sender, e);
            }
        }
    }
}
