/*
 * Wraps another image format and forwards all image output to it, so a subclass only has to choose
 * which format does the real work. The inner format is built lazily by CreateInnerImageFormat on
 * first access of InnerImageFormat, gets this object's ServiceProvider, and has its drawing,
 * saving and metadata events routed back through this object. Before each output call, this
 * object's size and viewport settings are copied onto the inner format.
 */
using System.IO;

namespace BriveVik.Export.ImageFormats
{
	public abstract class ProxyImageFormat : BaseImageFormat
	{
		/// <summary>
		/// Null until InnerImageFormat is first read, and again after InvalidateInnerImageFormat.
		/// </summary>
		private BaseImageFormat _innerImageFormat;

		/// <summary>
		/// Called each time a new inner instance is needed: on first access and again after each
		/// invalidation.
		/// </summary>
		protected abstract BaseImageFormat CreateInnerImageFormat();

		protected ProxyImageFormat(Drawing.IDrawingFactory fact, string caption, Drawing.Imaging.ImageFormat imageFormat, string defaultExtension, string filter)
			: base(fact, caption, imageFormat, defaultExtension, filter)
		{
		}
		protected ProxyImageFormat(Drawing.IDrawingFactory fact, string shortCaption, Drawing.Imaging.ImageFormat imageFormat, string defaultExtension)
			: base(fact, shortCaption, imageFormat, defaultExtension)
		{
		}

		public override void Dispose()
		{
			// The inner format is unsubscribed and disposed before the base teardown runs.
			InvalidateInnerImageFormat();
			base.Dispose();
		}

		/// <summary>
		/// Reads the field rather than the property, so checking the state never creates an inner
		/// format; with none, the result is false.
		/// </summary>
		public override bool IsProduced => _innerImageFormat?.IsProduced ?? false;

		public override void UnproduceImage() => _innerImageFormat?.UnproduceImage();


		protected void InvalidateInnerImageFormat()
		{
			if (_innerImageFormat is not null)
			{
				// Handlers are removed before disposing so the old instance no longer calls into
				// this object; the next read of InnerImageFormat builds a new one.
				this.DetachInnerFormat();
				_innerImageFormat.Dispose();
			}
			_innerImageFormat = null;
		}

		public BaseImageFormat InnerImageFormat
		{
			get
			{
				if (_innerImageFormat is not null) return _innerImageFormat;
				// The field is set before AttachInnerFormat because that method reads this
				// property; with the field still null, the getter would create and attach again.
				_innerImageFormat = this.CreateInnerImageFormat();
				this.AttachInnerFormat();
				return _innerImageFormat;
			}
		}


		public override Drawing.IImage GetAsImage()
		{
			// Settings are copied on every call because this object's properties can change
			// between calls; reading InnerImageFormat here also creates the inner format if
			// needed.
			this.ApplySettingsToInner();
			Drawing.IImage image = this.InnerImageFormat.GetAsImage();
			return image;
		}

		public override void SaveToFile(SaveImageToFileEventArgs e)
		{
			this.ApplySettingsToInner();
			this.InnerImageFormat.SaveToFile(e);
		}

		public override void SaveToFileLarge(SaveImageToFileEventArgs e)
		{
			this.ApplySettingsToInner();
			this.InnerImageFormat.SaveToFileLarge(e);
		}

		public override void SaveToStream(Stream s)
		{
			this.ApplySettingsToInner();
			this.InnerImageFormat.SaveToStream(s);
		}

		private void AttachInnerFormat()
		{
			if (this.InnerImageFormat is null) return;
			this.InnerImageFormat.ServiceProvider = this.ServiceProvider;
			// Subscribers of this object see the inner format's drawing and saving stages as its
			// own events.
			this.InnerImageFormat.Draw += this.InnerImageFormat_Draw;
			this.InnerImageFormat.AfterDraw += this.InnerImageFormat_AfterDraw;
			this.InnerImageFormat.AfterSaveImage += this.InnerImageFormat_AfterSaveImage;
			this.InnerImageFormat.BeforeDraw += this.InnerImageFormat_BeforeDraw;
			this.InnerImageFormat.BeforeSaveImage += this.InnerImageFormat_BeforeSaveImage;
			this.InnerImageFormat.ImageMetaInformationRequested += this.InnerImageFormat_ImageMetaInformationRequested;
		}

		private void DetachInnerFormat()
		{
			if (this.InnerImageFormat is null) return;
			this.InnerImageFormat.Draw -= this.InnerImageFormat_Draw;
			this.InnerImageFormat.AfterDraw -= this.InnerImageFormat_AfterDraw;
			this.InnerImageFormat.AfterSaveImage -= this.InnerImageFormat_AfterSaveImage;
			this.InnerImageFormat.BeforeDraw -= this.InnerImageFormat_BeforeDraw;
			this.InnerImageFormat.BeforeSaveImage -= this.InnerImageFormat_BeforeSaveImage;
			this.InnerImageFormat.ImageMetaInformationRequested -= this.InnerImageFormat_ImageMetaInformationRequested;
		}

		protected virtual void ApplySettingsToInner()
		{
			if (this.InnerImageFormat is null) return;
			this.InnerImageFormat.Height = this.Height;
			this.InnerImageFormat.Width = this.Width;
			this.InnerImageFormat.PreserveImage = this.PreserveImage;
			this.InnerImageFormat.Size = this.Size;
			this.InnerImageFormat.Viewport = this.Viewport;
		}

		private void InnerImageFormat_ImageMetaInformationRequested(object sender, ImageMetaInformationEventArgs e)
		{
			// The inner format's metadata request is answered by this object, and the answer is
			// written back into e.Value.
			e.Value = this.RequestMetaInformation(e.ImageMetaInformationType);
		}

		private void InnerImageFormat_BeforeSaveImage(object sender, DrawImageEventArgs e)
		{
			this.OnBeforeSaveImage(e);
		}

		private void InnerImageFormat_BeforeDraw(object sender, DrawImageEventArgs e)
		{
			this.OnBeforeDraw(e);
		}

		private void InnerImageFormat_AfterSaveImage(object sender, DrawImageEventArgs e)
		{
			this.OnAfterSaveImage(e);
		}

		private void InnerImageFormat_AfterDraw(object sender, DrawImageEventArgs e)
		{
			this.OnAfterDraw(e);
		}

		private void InnerImageFormat_Draw(object sender, DrawImageEventArgs e)
		{
			this.OnDraw(e);
		}

		/// <summary>
		/// The inner format does all drawing and saving, so this object's own pipeline steps are
		/// not used and throw if called.
		/// </summary>
		protected override void InternalCreateImage(DrawImageEventArgs e) => throw new System.NotSupportedException();
		protected override void InternalCreateGraphics(DrawImageEventArgs e) => throw new System.NotSupportedException();
		protected override void InternalInitTransform(DrawImageEventArgs e) => throw new System.NotSupportedException();
		protected override void InternalSaveImage(DrawImageEventArgs e) => throw new System.NotSupportedException();
	}
}
