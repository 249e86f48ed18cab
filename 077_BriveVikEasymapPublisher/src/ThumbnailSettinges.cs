using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// The preview image (thumbnail) of the workbook: either the image of one of the maps and print
    /// areas to be published, or an image the user chose.
    /// </summary>
    public class ThumbnailSettinges
    {
        /// <summary>
        /// One entry of the thumbnail choice (shown by Caption, valued by Name).
        /// </summary>
        public class ThumbnailItem
        {
            public ThumbnailItem(WindowlessComponent component)
            {
                Component = component;
            }

            public WindowlessComponent Component { get; private set; }

            public string Caption => Component?.Caption;

            public string Name => Component?.Name;

            public override string ToString()
            {
                return Caption;
            }
        }

        private bool _IsCustomImage;

        public ThumbnailSettinges()
        {
            Thumbnails = new List<ThumbnailItem>();
            ImageHeight = 200;
        }

        /// <summary>
        /// The maps and print areas the thumbnail can be made of.
        /// </summary>
        public List<ThumbnailItem> Thumbnails { get; private set; }

        /// <summary>
        /// Index into <see cref="Thumbnails"/> of the object shown.
        /// </summary>
        public int CurrentIndex { get; set; }

        public IImage CurrentImage { get; set; }

        /// <summary>
        /// Height in pixels of the preview image.
        /// </summary>
        public int ImageHeight { get; set; }

        /// <summary>
        /// Temporary file the preview image is written to.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// When the workbook holds reports a fixed report image is used as preview.
        /// </summary>
        public bool HasReportElements { get; set; }

        public void SetThumbnails(IEnumerable<WindowlessComponent> components)
        {
            Thumbnails = components.Where(c => c != null).Select(c => new ThumbnailItem(c)).ToList();
            if (CurrentIndex >= Thumbnails.Count)
            {
                CurrentIndex = 0;
            }
        }

        public void SetCustomImage(IImage image)
        {
            CurrentImage = image;
            _IsCustomImage = image != null;
        }

        public void SetCustomImage(string filename)
        {
            SetCustomImage(WinformsFactory.Default.CreateImage(filename));
        }

        public void ShowNextMap(EMDocument document)
        {
            if (Thumbnails.Count == 0)
            {
                return;
            }
            CurrentIndex = (CurrentIndex + 1) % Thumbnails.Count;
            _IsCustomImage = false;
            GenerateImage(document, false);
        }

        public void ShowLastMap(EMDocument document)
        {
            if (Thumbnails.Count == 0)
            {
                return;
            }
            CurrentIndex = (CurrentIndex - 1 + Thumbnails.Count) % Thumbnails.Count;
            _IsCustomImage = false;
            GenerateImage(document, false);
        }

        /// <summary>
        /// Renders the current map or print area. finalImage renders it at the 200 pixels the
        /// server shows; an image chosen by the user is kept as it is.
        /// </summary>
        public void GenerateImage(EMDocument document, bool finalImage)
        {
            if (_IsCustomImage && CurrentImage != null)
            {
                return;
            }
            if (document == null || Thumbnails.Count == 0)
            {
                return;
            }
            if (CurrentIndex < 0 || CurrentIndex >= Thumbnails.Count)
            {
                CurrentIndex = 0;
            }

            var component = Thumbnails[CurrentIndex].Component;
            string file = string.IsNullOrEmpty(Filename) ? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png") : Filename;
            int height = finalImage ? 200 : ImageHeight;
            document.Export(file, new BriveVik.Export.ImageFormats.PNGImageFormat(WinformsFactory.Default), component, height, 72);

            // Read through a memory copy so the file stays free for the next export.
            using (var stream = new MemoryStream(File.ReadAllBytes(file)))
            {
                CurrentImage = WinformsFactory.Default.CreateImage(new MemoryStream(stream.ToArray()));
            }
        }
    }
}
