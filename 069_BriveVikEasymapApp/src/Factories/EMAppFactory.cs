/*
 * Creates windowless components through the base factory and, for each MapView in the document's
 * node manager, renames the new component with GetNextCaption unless
 * CopyHelper.ShouldAssignLocalCaption returns true for it. Service lookups try the base factory
 * first and then the document. A second factory gives every component a new DefaultScaleController
 * as its scaling controller.
 */
using System;
using System.Linq;

//Siehe BriveVik.Easymap.Controls.WindowlessComponents.EMWindowlessComponentFactory

using System.IO;
using System.Xml.Serialization;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Factories;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Aggregation;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Easymap.App.Factories.Kopieren;

namespace BriveVik.Easymap.App.Factories
{
	//Sorgt dafür, daß alle neu generierten Komponenten
	//vom Anwendungsframework eingebunden werden (ComponentModel.Nodes.Document.NodeManager)
	//und die verwendeten Grafikmedien (IGraphicsMediumProvider) angebunden werden.
	public class EMAppFactory : EMWindowlessComponentFactory
	{
		protected EMDocument m_Document;

		public EMAppFactory(EMDocument doc, EasyMapContainerCtrl ctrl)
			: base(ctrl)
		{
			m_Document = doc;
		}


		public override WindowlessComponent Create(Type t)
		{
			WindowlessComponent wc = null;

			if (wc == null)
			{
				wc = base.Create(t);
			}

			if (wc != null && !CopyHelper.ShouldAssignLocalCaption(wc))
			{
				// Each GetNextCaption call receives the caption returned for the previous MapView,
				// so with several MapViews the final caption is the chained result of all of them.
				foreach (ILTComponent c in m_Document.NodeManager.Items.Where(c => c is MapView))
				{
					wc.Caption = LTComponentHelper.GetNextCaption((ILTContainer)c, wc.Caption, true);
				}
			}

			return wc;
		}


		/// <summary>
		/// Returns the base factory's service if there is one; otherwise asks the document, and
		/// returns null when no document is set.
		/// </summary>
		protected override object InternalGetService(Type serviceType)
		{
			//Provides a configured service type. Most of all cases this is the IGraphicsMediumProvider or the IStyleEditorSite

			object o;

			o = base.InternalGetService(serviceType);

			if (o != null) { return o; }

			o = m_Document?.GetService(serviceType);

			return o;
		}
	}
}


namespace BriveVik.Easymap.App.Factories
{
	internal class EMCustomSignatureScalingControllerFactory : CustomSignatureScalingControllerFactory
	{
		/// <summary>
		/// The component argument is ignored, so every component gets its own new controller of the
		/// same kind.
		/// </summary>
		public override ICustomSignatureScalingController Create(WindowlessComponent wc)
		{
			return new BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleController();
		}
	}
}
