using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.ContentLegends;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
	/// <summary>
	/// Creates the area legend of a map layer for the content container.
	/// </summary>
	public class AreaContentLegendFactory : BaseContentLegendFactory
	{
		/// <summary>
		/// Inner area legend factory that makes no control UI of its own; the content factory
		/// adds its UI afterwards.
		/// </summary>
		private class _MyLegendFactory : AreaLegendFactory
		{
			public _MyLegendFactory()
			{
				this.m_DoNotCreateControlUI = true;
			}
		}

		private AreaLegendFactory _innerFactory;

		/// <summary>
		/// Layer whose areas the legend shows.
		/// </summary>
		public WindowlessComponent Master { get; set; }

		public override ILTComponent Create()
		{
			// Both the master layer and the document are required; there is no fallback.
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
			// Sets the legend provider to the master.
			_innerFactory?.Finish(new object[] { component });
		}

		protected override IControlUI CreateControlUI() { return new AreaContentLegendUI(); }

		protected override void OnAddedControlUI(IControlUI controlUI)
		{
			base.OnAddedControlUI(controlUI);
			AreaContentLegendUI csUI = controlUI as AreaContentLegendUI;
			if(csUI != null) csUI.CheckBinding();
		}
	}
}
