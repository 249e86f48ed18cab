/*
 * Builds a content legend for a master layer by delegating to an inner
 * GeographicLayerLegendFactory, then inserts it along the base class's content container path.
 * Create must run before Insert on the same instance, because InternalFinish hands the component
 * to the Finish of the inner factory that Create set up. The control UI is a
 * GeographicLayerContentLegendUI, whose binding is checked once it is registered.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.ContentLegends;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using System;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
	public class GeographicLayerContentLegendFactory : BaseContentLegendFactory
	{
		private class _MyLegendFactory : GeographicLayerLegendFactory
		{
			public _MyLegendFactory()
			{
				// Sets the inherited flag on the inner factory. The content legend's UI comes from
				// this outer factory's CreateControlUI.
				this.m_DoNotCreateControlUI = true;
			}
		}

		private GeographicLayerLegendFactory _innerFactory;

		/// <summary>
		/// Legende, zu der der Content gehört, der benötigt wird.
		/// </summary>
		public WindowlessComponent Master { get; set; }


		public override ILTComponent Create()
		{
			if(this.Master == null || this.Document == null) throw new InvalidOperationException();

			this._innerFactory = new _MyLegendFactory();
			this._innerFactory.Document = this.Document;
			ILTComponent ret = this._innerFactory.CreateCore(new WindowlessComponentFactory(), this.Master);

			this.InitScaleBehaviour(ret);

			return ret;
		}


		protected override void InternalFinish(ILTComponent component)
		{
			base.InternalFinish(component);
			// Null when Create was not called on this instance, and the inner Finish is then
			// skipped.
			if (_innerFactory != null)
			{
				_innerFactory.Finish(new object[] { component });
			}
		}


		protected override IControlUI CreateControlUI() { return new GeographicLayerContentLegendUI(); }

		protected override void OnAddedControlUI(IControlUI controlUI)
		{
			base.OnAddedControlUI(controlUI);

			GeographicLayerContentLegendUI csUI = controlUI as GeographicLayerContentLegendUI;
			if(csUI != null) csUI.CheckBinding();
		}
	}
}
