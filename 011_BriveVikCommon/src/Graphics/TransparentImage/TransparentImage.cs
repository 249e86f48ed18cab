/*
 * Describes an image symbol by its file name plus drawing options (key color, colorize mode,
 * outline pen, embedding). It loads the actual image lazily through GlobalImageCache and keeps the
 * image, its EMF+ variant, its metafile flags and its hard-coded vector form on the instance.
 * Setting FileName clears all of these caches at once, so every lazy getter fetches again after a
 * rename. ReadXml resolves the stored file name against a path service or the symbol path and
 * seeds the global cache from an embedded picture; WriteXml emits the same attributes, plus the
 * picture when embedding is on. Equality and hashing use only persisted options, never the cached
 * images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics.TransparentImage.Internal;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage
{
	[Editor(@"BriveVik.Common.Controls.TypeEditors.TransparentImageFlexiEditor, BriveVik.Common.Controls",typeof(UITypeEditor))]
	[TypeConverterAttribute(typeof(TransparentImageROConverter))]
	[DebuggerDisplay("FileName = {FileName}, EmbedPicture = {EmbedPicture}, Type = {GetType()}")]
	public partial class TransparentImage : IXmlSerializable, ICloneable, IExternalResourceDependent
	{
		/// <summary>
		/// Backing field for FileName; assign it through the property so that the image caches are
		/// invalidated.
		/// </summary>
		private string			fileName;					// Dateiname des Bild-Files

		public  Color           TransparencyColor;			// Transparente Farbe
		public  bool            EmbedPicture;               // Auf true setzen, wenn im XML das Bild mit einzubetten ist
		[Description("Auf m_hardcodedGraphicsOutput bitte nicht direkt zugreifen, immer GetAsHardcodedGraphicsOutput verwenden!")]
		protected IHardcodedGraphicsOutput m_hardcodedGraphicsOutput;
		/// <summary>
		/// True once GetAsHardcodedGraphicsOutput has asked the factory, so a null answer is not
		/// requested again until InvalidateImageProperty resets it.
		/// </summary>
		protected bool m_bCheckedHardcodedGraphicsOutput;

		/// <summary>
		/// Set by DrawImages after a failed colorized draw; later draws of a metafile of this
		/// instance then use the dedicated metafile routine.
		/// </summary>
		public	bool			EmfInError;

		public Pen				LineStyle;						// Linienstil für die Umrandung
		protected IImage m_Image;

		// Cache für TransparentImager, die als Metafiles gezeichnet werden sollen
		IImage m_ImageEmfPlus;
		/// <summary>
		/// Guards the three flags below, which have meaning only while this is true;
		/// InternalUpdateEmfInfos fills them on first use.
		/// </summary>
		bool m_bEmfInfosValid;
		bool m_bIsMetafile;
		bool m_bIsEmf;
		bool m_bIsEmfPlus;

		static IMetafile s_mfDef;								// Default-Zeichnung


		/// <summary>
		/// Shared by all instances for hard-coded and tiny-size drawing; the draw methods overwrite
		/// color and width on each call instead of allocating per draw.
		/// </summary>
		static Pen s_hardcodedImgPen;
		static SolidBrush s_hardcodedImgBrush;

		/// <summary>
		/// Device-pixel area below which a colorized metafile may be replaced by a cached bitmap;
		/// e.g. 150 x 150 (22500) qualifies, but 200 x 200 (40000) does not, because the test is
		/// strictly less.
		/// </summary>
		public static int MaxBitmapReplacementImageSize = 40000;

		/// <summary>
		/// Builds the fallback drawing and the shared pen and brush, and registers
		/// TransparentImageComparer as the default comparer for this type.
		/// </summary>
		static TransparentImage()
		{		
			s_mfDef					= Factories.Instance.CreateMetafile(Common.Properties.Resources.SchwarzerKreis);

			s_hardcodedImgPen = new Pen(Color.Black, 0);
			s_hardcodedImgPen.Alignment = PenAlignment.Inset;

			s_hardcodedImgBrush = new SolidBrush(Color.White);
			Common.Comparison.DefaultComparer.AddComparer(typeof(TransparentImage), new Internal.TransparentImageComparer());
		}
		public	ColorizeMode	ColorizeMode = ColorizeMode.ColorizeAll;//Wie ist die Zeichnung einzufärben?
		public float LineStyleDpI = 96;

		public TransparentImage()
		{
			// Default key color; ReplaceOne remaps exactly this color to the drawing color.
			this.TransparencyColor	= Color.FromArgb(255,0,255);
		}

		/// <summary>
		/// Pens count as equal on color, width and dash style only; two nulls are equal, a single
		/// null is not.
		/// </summary>
		private static bool EqualsPen(Pen p1, Pen p2)
		{
			if(p1==null && p2==null)
				return true;
			if(p1==null || p2==null)
				return false;
			if( p1.Color!=p2.Color)
				return false;
			if( p1.Width!=p2.Width)
				return false;
			if( p1.DashStyle!=p2.DashStyle)
				return false;
			return true;
		}
		private static int GetPenHashCode(Pen p)
		{
			if(p==null)
				return 0;
			return p.Color.GetHashCode() ^
				p.Width.GetHashCode() ^
				p.DashStyle.GetHashCode();
		}
		/// <summary>
		/// Compares persisted settings only; LocalizedDescription, LineStyleDpI and cached images
		/// are ignored. GetHashCode XORs the same fields, so equal objects hash equally.
		/// </summary>
		public override bool Equals(object obj)
		{
			TransparentImage a = obj as TransparentImage;
			if(a==null)
				return false;



			if(!object.Equals(this.FileName, a.FileName))
				return false;
			if(this.EmbedPicture!=a.EmbedPicture)
				return false;
			if(this.ColorizeMode!=a.ColorizeMode)
				return false;
			if(this.TransparencyColor!=a.TransparencyColor)
				return false;
			if(!EqualsPen(this.LineStyle,a.LineStyle))
				return false;
			return true;
		}
		public override int GetHashCode()
		{
			int nRet = 0;
			if(FileName!=null)
				nRet ^= FileName.GetHashCode();
			nRet ^= EmbedPicture.GetHashCode();
			nRet ^= ColorizeMode.GetHashCode();
			nRet ^= TransparencyColor.GetHashCode();
			nRet ^= GetPenHashCode(LineStyle);
			return nRet;
		}

		public string			FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				fileName	= value;
				// Any cached image, EMF+ copy, metafile flag or hard-coded output belonged to the
				// old file, so all of them are dropped here.
				this.InvalidateImageProperty();
			}
		}
		/// <summary>
		/// Die Beschreibung kann optional von ausserhalb gesetzt werden, um einen Anzeigenamen zu erhalten, der sich nicht im XML befindet
		/// </summary>
		public string LocalizedDescription { get; set; }

		/// <summary>
		/// Fetches from GlobalImageCache on first access and keeps the result; a null result is
		/// fetched again on the next access, since only a non-null value is kept.
		/// </summary>
		public IImage GetImage
		{
			get
			{
				if(m_Image == null)
				{
					m_Image = GlobalImageCache.GetImage(this.FileName);
				}
				return m_Image;
			}
		}

		public IImage GetAsEmfPlus
		{
			get
			{
				if(m_ImageEmfPlus == null)
				{
					m_ImageEmfPlus = GlobalImageCache.GetAsEmfPlus(this.FileName);
				}
				return m_ImageEmfPlus;
			}
		}
		
		void InvalidateImageProperty()
		{
			m_Image = null;
			m_ImageEmfPlus = null;
			m_bEmfInfosValid = false;
			m_bCheckedHardcodedGraphicsOutput = false;
			m_hardcodedGraphicsOutput = null;
		}
		public bool IsMetafile()
		{
			InternalUpdateEmfInfos();
			return m_bIsMetafile;
		}

		public bool IsEmf()
		{
			InternalUpdateEmfInfos();
			return m_bIsEmf;
		}

		public bool IsEmfPlus()
		{
			InternalUpdateEmfInfos();
			return m_bIsEmfPlus;
		}

		void InternalUpdateEmfInfos()
		{
			if(m_bEmfInfosValid)
				return;
			// Marked valid before the lookup, so a missing image or a non-metafile is cached as
			// all three flags false.
			m_bEmfInfosValid = true;
			m_bIsMetafile = false;
			m_bIsEmf = false;
			m_bIsEmfPlus = false;
			
			IMetafile mf = this.GetImage as IMetafile;
			if(mf == null)
				return;

			m_bIsMetafile = true;
			IMetafileHeader header = mf.GetMetafileHeader();
			m_bIsEmf = header.IsEmf();
			m_bIsEmfPlus = header.IsEmfPlus();
		}

		/// <summary>
		/// Asks HardcodedGraphicsOutputFactory once per file. The checked flag is set after the
		/// first call even when no image exists or the result is null, so later calls return the
		/// stored value until FileName changes.
		/// </summary>
		public IHardcodedGraphicsOutput GetAsHardcodedGraphicsOutput()
		{
			if( m_hardcodedGraphicsOutput==null &&
				this.GetImage!=null && !m_bCheckedHardcodedGraphicsOutput)
		
				m_hardcodedGraphicsOutput = HardcodedGraphicsOutputFactory.GetHardcodedGraphicsOutput(this.GetImage);
			m_bCheckedHardcodedGraphicsOutput = true;
			return m_hardcodedGraphicsOutput;
		}
		#region XML;
		public XmlSchema GetSchema()
		{
			return null;
		}
		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h		= new LTXmlReaderHelper(reader);

			// Keeps the current FileName when the attribute is absent.
			this.FileName			= h.GetAttribute("FileName",this.FileName);
			this.LocalizedDescription	= h.GetAttribute("LocalizedDescription", (string)null);
			// The symbol directory that was stored at write time; below it serves as a base for
			// re-resolving the file name if the reader's own path service fails.
			string locSymbolPath	= h.GetAttribute("SymbolPath","");
			this.ColorizeMode		= (ColorizeMode)Enum.Parse(typeof(ColorizeMode),
				h.GetAttribute("ColorizeMode",ColorizeMode.ColorizeAll.ToString()));
			this.EmbedPicture		= h.GetAttribute("Embedded",false);
			this.LineStyleDpI		= h.GetAttribute("LineStyleDpI", 96f);

			// Color and LineStyle come as child elements; their callbacks are registered here,
			// before ReadElements processes the children.
			h.ReadDelayed("Color", ac=>this.TransparencyColor = ac);
			h.ReadDelayed("LineStyle", lineStyle=>this.LineStyle = lineStyle);

			h.ReadElements();

			// Resolution order: first the RelativePath service of the reader, then a RelativePath
			// built from the current and the stored symbol path; FileName keeps whatever the last
			// attempt produced.
			RelativePath rp = (RelativePath)h.GetService(typeof(RelativePath));

			bool ok = false;
			if(rp != null)
				FileName = rp.ResolveFilename(FileName, out ok );
			if(!ok)
			{
				RelativePath rel2 = new RelativePath(GarlaRio.CommonPaths.SymbolPath, locSymbolPath);
				FileName = rel2.ResolveFilename(FileName, out ok);
			}
			// An image already cached under the resolved name wins. Otherwise an embedded Image or
			// Picture element is read and put into the global cache, so that GetImage finds it
			// without the file.
			IImage image = GlobalImageCache.GetImage(FileName, false);
			if(image == null)
				image = h.Read("Image",(IImage)null, FileName);
			if(image == null)
				image = h.Read("Picture",(IImage)null, FileName);
			if(image != null)
				GlobalImageCache.PutImage(FileName, image);
			
		}
		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h		= new LTXmlWriterHelper(writer);

			h.WriteAttributeString("FileName",					this.FileName );
			h.WriteAttributeString("LocalizedDescription", this.LocalizedDescription);
			h.WriteAttributeString("SymbolPath",			GarlaRio.CommonPaths.SymbolPath );
			h.WriteAttributeString("ColorizeMode",				this.ColorizeMode.ToDeclaredName() );
			// Written as true whenever the writer embeds files, so a document that is read back
			// marks the picture as embedded.
			h.WriteAttributeString("Embedded",					this.EmbedPicture||h.EmbedFiles );
			h.WriteAttributeString("LineStyleDpI", LineStyleDpI);

			h.WriteBaseClass();
			h.Write("Color",this.TransparencyColor);
			if (this.LineStyle != null)
				h.Write("LineStyle", this.LineStyle);

			// Same condition as the Embedded attribute, so the Picture element that ReadXml looks
			// for is written only when embedding is declared.
			if(this.EmbedPicture || h.EmbedFiles)
			{
				IImage img = GetImage;
				h.Write("Picture",img, EmbedPicture||h.EmbedFiles, FileName );
			}

		}
		#endregion
		#region Hilfsroutinen, um transparente Grafiken auf den Canvas zu bringen.

		public static IImage DefaultImage { get { return s_mfDef; } }
		/// <summary>
		/// Falls back to 1000 x 1000 when no image loads, so aspect-ratio fitting treats a missing
		/// image as square.
		/// </summary>
		public Size				Size
		{
			get
			{
				IImage img = this.GetImage;			// Soll mit Metafiles funktionieren
				if(img!=null)
					return img.Size;
				return new Size(1000,1000);
			}
		}

		/// <summary>
		/// Shrinks one side of s so that it gets the aspect ratio of givenSize while staying inside
		/// s. Example: s = 200 x 100 and givenSize = 400 x 100 give 200*100/400 = 50 &lt; 100, so
		/// Height becomes 50 and the result is 200 x 50.
		/// </summary>
		public static SizeF GetAdaptedSize(SizeF s, Size givenSize)
		{
			if(s.Width*givenSize.Height/givenSize.Width<s.Height) 
				s.Height = s.Width*givenSize.Height/givenSize.Width;
			else
				s.Width = s.Height*givenSize.Width/givenSize.Height;
			return s;
		}

		public SizeF GetAdaptedSize(SizeF s)
		{
			return GetAdaptedSize(s, Size);
		}

		/// <summary>
		/// Clears the bitmap replacement cache that DrawImages uses for small metafile output.
		/// </summary>
		public static void ClearCaches()
		{
			BitmapReplacementCache.Clear();
		}
		#endregion

		/// <summary>
		/// Loads a fresh image from the file instead of the cached one and disposes it: a metafile
		/// suggests ReplaceOne, other images ColorizeAll, and an empty name NoColorize.
		/// </summary>
		public ColorizeMode DefaultColorizeMode
		{
			get
			{
				if(String.IsNullOrEmpty(FileName))
					return ColorizeMode.NoColorize;
				ColorizeMode ret = ColorizeMode.NoColorize;
				using (IImage img = Factories.Instance.CreateImage(this.FileName))
				{
					// Könnte auch im GetImage mit IsMetafile gehen.....
					if(img is IMetafile)
					{
						ret = ColorizeMode.ReplaceOne;
					}
					else
					{
						ret = ColorizeMode.ColorizeAll;
					}
				}
			 
				return ret;
			}
		}

		#region ICloneable Members

		public object Clone()
		{
			TransparentImage ret = new TransparentImage();

			// FileName is set first because its setter clears the caches; the cached image and
			// hard-coded output are copied afterwards, so the clone shares them instead of
			// reloading.
			ret.FileName = this.FileName.CloneTyped();
			ret.LocalizedDescription = this.LocalizedDescription.CloneTyped();
			ret.TransparencyColor = this.TransparencyColor;
			ret.ColorizeMode = this.ColorizeMode;
			ret.EmbedPicture = this.EmbedPicture;
			// The pen is cloned so that original and copy can change their outline independently.
			ret.LineStyle = (Pen) (this.LineStyle == null?null:this.LineStyle.Clone());
			ret.m_hardcodedGraphicsOutput = this.m_hardcodedGraphicsOutput;
			ret.m_bCheckedHardcodedGraphicsOutput = this.m_bCheckedHardcodedGraphicsOutput;
			ret.m_Image = this.m_Image;
			return ret;
		}

		/// <summary>
		/// Only a non-embedded picture depends on its file, so only that case reports an external
		/// resource.
		/// </summary>
		IList<IExternalResource> IExternalResourceDependent.GetExternalResources()
		{
			var lret = new   List<IExternalResource>();
			if (this.EmbedPicture == false)
				lret.Add(new BriveVik.Common.Interfaces.ExternalResources.ExternalFileResource(this.FileName));
			return lret;
		}
		#endregion
	}
}	// Namespace
