/*
 * Lets the user add elements to a geographic layer by clicking on the map. The command wraps a
 * mouse-mode manager that holds the document, the layer, the cursor and the click handler.
 * Executing the command draws the layer's icon onto the cursor, remembers the execution context
 * and starts the mouse mode. Each click is turned from a view point into a layer coordinate and
 * handed to the layer. The layer then calls back so the user can edit the new element's properties
 * in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WinApi;
using Resources = BriveVik.Common.Resources;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands
{
    class CommandElementeDurchKlickHinzufuegen : Command
    {
        /// <summary>
        /// Border-text layers get the topography caption and all other layers the generic map
        /// element caption, for both the command text and the cursor text.
        /// </summary>
        static string GetElementCaption(GeographicLayer gl)
        {
            if (gl.LogicalLayer is ILogicalBordertextLayer)
                return ControlUI_Resources.Topografiebeschriftung;

            return ControlUI_Resources.Kartenelement;
        }

        public CommandElementeDurchKlickHinzufuegen(GeographicLayer gl, EMDocument doc)
            : base(CommandName,
                   string.Format(ControlUI_Resources.CommandElementeDurchKlickHinzufuegen, GetElementCaption(gl)))
        {
            m_manager = new ElementeDurchKlickHinzufuegenMouseModeManager();
            m_manager.Document = doc;
            m_manager.Layer = gl;
            m_manager.ClickHandler = OnAddPoint;
            var dpiFactor = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
            // This plain cursor image is only a placeholder, because OnExecute replaces it via
            // InitImage with a version that carries the layer icon.
            m_manager.CursorImage = XamlImageCache.Instance.GetBitmap(
                "Hinzufuegen_16x", Resources.Hinzufuegen_16x, new System.Drawing.Size(16, 16).Scale(dpiFactor).FromGDI()
                );
            m_manager.CursorText = string.Format(ControlUI_Resources.CommandElementeDurchKlickHinzufügen_CursorText, GetElementCaption(gl));
        }

        ElementeDurchKlickHinzufuegenMouseModeManager m_manager;


        public EMDocument Document => m_manager.Document;
        public GeographicLayer Layer => m_manager.Layer;

        /// <summary>
        /// The command is offered only for layers whose logical layer implements
        /// ISupportsAddElements, and a null layer is rejected.
        /// </summary>
        public static bool CanUseFor(GeographicLayer gl)
        {
            return gl != null &&
                   gl.LogicalLayer is ISupportsAddElements;
        }

        bool IsEnabled()
        {
            return 
                Document != null &&
                CanUseFor(this.Layer);
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // Visibility depends only on the extended-editing setting, and the command can be
            // enabled only while it is visible.
            Visible = AssemblyGlobalProperties.AllowExtendedEditing();
            Enabled = Visible && IsEnabled();
            base.OnUpdate(updateArgs);
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Without a current map view there is nowhere to click, so the mouse mode is not
            // started.
            if (null == m_manager.CurrentMapView)
                return;

			InitImage();

            // The context is kept so that ShowInitUI, which runs later from the click callback,
            // has a parent for its properties dialog.
            m_lastParentWindow = executeArgs.ExecutionContext;
            m_manager.BeginMode();
        }

		private void InitImage()
		{
			var dpiFactor = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null).FromGDI();
			IBitmap bitmapBase = XamlImageCache.Instance.GetBitmap(
			   "Hinzufuegen_16x", Resources.Hinzufuegen_16x, new BriveVik.Drawing.Size(16, 16).Scale(dpiFactor));
			using (var g = WinformsFactory.Default.CreateGraphics(bitmapBase))
			{
				var iconImage = Layer.GetIcon(new IconProviderArgs(new BriveVik.Drawing.Size(12, 12).Scale(dpiFactor), Color.White, WinformsFactory.Default));

				if (iconImage != null)
				{
					// The 12-unit icon sits 4 units in from the top-left corner of the 16-unit
					// base image, and all three sizes use the same scaling factor.
					var iconCornerPos = 4.Scale(dpiFactor.ToGDI());
					g.DrawImage(iconImage, new Point(iconCornerPos, iconCornerPos));
				}
			}
			m_manager.CursorImage = bitmapBase;
		}

        IExecutionContext m_lastParentWindow;

        /// <summary>
        /// The layer's AddElement calls this with the new element, and cancelling the properties
        /// dialog marks that element as deleted.
        /// </summary>
        private void ShowInitUI(ILayerElement newElem)
        {
            var parent = m_lastParentWindow;
            if (null == parent)
                return;

            var selectedObjects = new List<object>();
            selectedObjects.Add(newElem);

            var cmdProp = new CommandEditProperties(null, selectedObjects);
            cmdProp.DialogCaption = ControlUI_Resources.CommandElementeDurchKlickHinzufügen_New;
            cmdProp.DialogDescription = ControlUI_Resources.CommandElementeDurchKlickHinzufügen_NewDescription;
            cmdProp.Update(parent);

            // If the properties command is not available, the new element stays as created and no
            // dialog is shown.
            if (!cmdProp.Enabled || !cmdProp.Visible)
                return;

            cmdProp.ExecuteAsync(m_lastParentWindow).AssertCompleted();
            if (cmdProp.Cancelled)
            {
                newElem.Deleted = true;
            }
        }

        /// <summary>
        /// Returns false if the click is rejected. Only a click that hits no map beeps; the other
        /// rejections return silently.
        /// </summary>
        bool OnAddPoint(PointF fpt)
        {
            var gm = m_manager.GetMapFromPoint(fpt);
            if (null == gm)
            {
                Win32.MessageBeep(Win32.MessageBeepStyle.MB_ICONHAND);
                return false;
            }

            var supElem = Layer.LogicalLayer as ISupportsAddElements;
            if (null == supElem)
                return false;

            // The click is first mapped into map coordinates to test it against the viewport, then
            // through the layer's inverse transform into the layer's own coordinates.
            var mx = gm.InverseCompositeTransform;
            var mapPoint = fpt.TransformPoint(mx);            
            if (!gm.Viewport.Contains(mapPoint))
                return false;                

            var geoPoint = mapPoint.TransformPoint(Layer.InverseTransform);
            if (!supElem.CanAddElement(geoPoint))
                return false;

            supElem.AddElement(geoPoint, ShowInitUI);

            return true;
        }


        public static string CommandName = typeof(CommandElementeDurchKlickHinzufuegen).FullName;
    }
}
