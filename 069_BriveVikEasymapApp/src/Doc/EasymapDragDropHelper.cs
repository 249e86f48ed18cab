using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Turns dragged or pasted data into element factories: objects of an open document (by name,
    /// copied), factories dragged from the object toolbox, and every format a registered clipboard
    /// format understands (text, images, files ...).
    /// </summary>
    public static class EasymapDragDropHelper
    {
        /// <summary>
        /// The open document the data was copied from (the document name travels with the data),
        /// or null.
        /// </summary>
        public static EMDocument RetrievePastingDoc(IDataObject dataObject)
        {
            if (dataObject == null || EMApplication.Current == null)
            {
                return null;
            }
            string format = DocProvidingProxyFormat.FormatSrcDocumentName;
            if (!dataObject.GetDataPresent(format))
            {
                return null;
            }
            string docName = dataObject.GetData(format) as string;
            if (string.IsNullOrEmpty(docName))
            {
                return null;
            }
            return EMApplication.Current.Documents.FirstOrDefault(d => d.Name == docName);
        }

        /// <summary>
        /// The first format of the data that can be inserted into the document, or null.
        /// </summary>
        public static string GetBestFormat(EMDocument doc, IDataObject dataObject, DragDropEffects effect)
        {
            if (dataObject == null)
            {
                return null;
            }
            foreach (string format in dataObject.GetFormats())
            {
                if (IsOwnFormat(format) || ClipboardFormatProvider.GetClipboardFormat(doc, format, dataObject) != null)
                {
                    return format;
                }
            }
            return null;
        }

        /// <summary>
        /// The factories that create the dragged or pasted objects; empty when nothing can be
        /// made of the data.
        /// </summary>
        public static ElementFactory[] GetFactoryFromDataObject(EMDocument doc, IDataObject dataObject, DragDropEffects effect)
        {
            if (dataObject == null)
            {
                return new ElementFactory[0];
            }

            // Factories dragged from the object toolbox.
            if (dataObject.GetDataPresent(typeof(ElementFactory[]).ToString()))
            {
                ElementFactory[] factories = dataObject.GetData(typeof(ElementFactory[]).ToString()) as ElementFactory[];
                if (factories != null)
                {
                    return factories;
                }
            }
            // A single factory (a map dragged from the Kartengrundlagen panel), also when the drag wraps it in its own data object.
            if ((dataObject as ElementFactory ?? dataObject.GetData(typeof(ElementFactory).ToString()) as ElementFactory) is ElementFactory factory)
            {
                return new[] { factory };
            }

            // Objects of an open document: they are copied into the target document.
            if (dataObject.GetDataPresent(EMDataFormats.WCName) || dataObject.GetDataPresent(EMDataFormats.WCNameList))
            {
                EMDocument srcDoc = RetrievePastingDoc(dataObject);
                if (srcDoc == null)
                {
                    return new ElementFactory[0];
                }
                EMDocument targetDoc = doc ?? srcDoc;
                if (dataObject.GetDataPresent(EMDataFormats.WCName))
                {
                    string name = dataObject.GetData(EMDataFormats.WCName)?.ToString();
                    if (string.IsNullOrEmpty(name))
                    {
                        return new ElementFactory[0];
                    }
                    return new ElementFactory[] { new EMCopyElementFactory(srcDoc, targetDoc, name) };
                }
                string[] names = (dataObject.GetData(EMDataFormats.WCNameList) as IEnumerable)?.Cast<object>().Select(o => o?.ToString()).Where(n => !string.IsNullOrEmpty(n)).ToArray();
                if (names == null || names.Length == 0)
                {
                    return new ElementFactory[0];
                }
                return new ElementFactory[] { new EMCopyElementFactory(srcDoc, targetDoc, names) };
            }

            // A file list comes as FileDrop only under Mono; the file formats read it as "FileNameW", as Windows gives it beside.
            if (dataObject.GetDataPresent(DataFormats.FileDrop) && !dataObject.GetDataPresent("FileNameW"))
            {
                dataObject = new DataObject("FileNameW", dataObject.GetData(DataFormats.FileDrop));
            }

            // Any other format is handed to the registered clipboard formats.
            foreach (string format in dataObject.GetFormats())
            {
                IClipboardFormat cf = ClipboardFormatProvider.GetClipboardFormat(doc, format, dataObject);
                if (cf == null)
                {
                    continue;
                }
                ElementFactory f = cf.GetFactory(dataObject, format);
                // The factory gets the document (as the object toolbox gives it), so the insert is recorded for undo.
                if (f is Factories.IEMDocumentProperty documentProperty)
                {
                    documentProperty.Document = doc;
                }
                if (f != null)
                {
                    return new[] { f };
                }
            }
            return new ElementFactory[0];
        }

        /// <summary>
        /// True when the data gives objects and every one of them can be inserted into the
        /// container.
        /// </summary>
        public static bool CanInsertInto(EMDocument doc, WindowlessContainer container, IDataObject dataObject, DragDropEffects effect)
        {
            if (container == null || dataObject == null || effect == DragDropEffects.None)
            {
                return false;
            }
            ElementFactory[] factories = GetFactoryFromDataObject(doc, dataObject, effect);
            if (factories.Length == 0)
            {
                return false;
            }
            return factories.All(f => f != null && f.CanInsertInto(container));
        }

        /// <summary>
        /// Objects dragged within their own document are moved, all others are copied (as far as
        /// the source allows).
        /// </summary>
        public static DragDropEffects GetDefaultDragDropEffect(DragDropEffects allowedEffect, IDataObject dataObject, EMDocument doc)
        {
            bool sameDocument = doc != null && ReferenceEquals(RetrievePastingDoc(dataObject), doc);
            if (sameDocument && (allowedEffect & DragDropEffects.Move) != 0)
            {
                return DragDropEffects.Move;
            }
            if ((allowedEffect & DragDropEffects.Copy) != 0)
            {
                return DragDropEffects.Copy;
            }
            if ((allowedEffect & DragDropEffects.Move) != 0)
            {
                return DragDropEffects.Move;
            }
            if ((allowedEffect & DragDropEffects.Link) != 0)
            {
                return DragDropEffects.Link;
            }
            return DragDropEffects.None;
        }

        public static void SetDefaultDragDropEffectForArgs(DragEventArgsF e, EMDocument doc)
        {
            DragEventArgs args = e.DragEventArgs;
            args.Effect = GetDefaultDragDropEffect(args.AllowedEffect, args.Data, doc);
        }

        private static bool IsOwnFormat(string format)
        {
            return format == EMDataFormats.WCName
                || format == EMDataFormats.WCNameList
                || format == typeof(ElementFactory[]).ToString();
        }
    }
}
