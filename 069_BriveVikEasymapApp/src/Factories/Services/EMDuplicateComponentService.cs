/*
 * Duplicates a component of an EMDocument, found by name in the document's RunningObjectTable.
 * Duplicate chooses a path by type: windowless components are copied with EMCopyElementFactory
 * into their parent, and others with EMCopyComponentFactory. The new component is found afterwards
 * by taking a snapshot of the table before copying and comparing it with the table after; the
 * first new entry is returned. SupportsDuplicate accepts only windowless components of a live
 * document, so callers that check it first never reach the default path.
 */
using System;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Services;
using BriveVik.Common.Hierarchy;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Factories.Services
{
    internal class EMDuplicateComponentService : IDuplicateComponentService
    {
        public EMDuplicateComponentService(EMDocument document)
        {
            Document = document;
        }

        public EMDocument Document
        {
            get; private set;
        }

        private ILTComponent AsLTComponent(string objectName)
        {

            var comp = Document.RunningObjectTable[objectName];
            return comp;
        }

        private WindowlessComponent AsWindowlessComponent(string objectName)
        {
            return AsLTComponent(objectName) as WindowlessComponent;
        }

        public bool SupportsDuplicate(DuplicateComponentArgs e)
        {
            if (Document == null || Document.IsDisposed) return false;
            if (AsWindowlessComponent(e.ComponentName) == null) return false;
            return true;
        }

        public ILTComponent Duplicate(DuplicateComponentArgs e)
        {
            var newElemNames = new[] { e.ComponentName };

            var newElem = Document.RunningObjectTable[e.ComponentName];
            if (newElem == null)
            {
                throw new ArgumentException("634954729 Komponente nicht gefunden.");
            }

            // Komponente kopieren:
            var oldComps = Document.RunningObjectTable.ToArray();
            if (newElem is WindowlessComponent)
            {
                this.DuplicateWindowlessComponent(e);
            }
            else
            {
                this.DuplicateDefault(e);
            }

            // Except compares against the snapshot, so if nothing was inserted (for example when
            // CanInsertObject refused), newComps is empty and null is returned. With several new
            // entries, only the first in table order is returned.
            var newComps = Document.RunningObjectTable.Except(oldComps).ToArray();
            var firstNew = newComps.FirstOrDefault();
            return firstNew;
        }

        private void DuplicateDefault(DuplicateComponentArgs e)
        {
            var newElemNames = new[] { e.ComponentName };

            var copyFactory = new EMCopyComponentFactory(Document, Document, newElemNames);
            if (copyFactory == null)
            {
                throw new NotSupportedException("9379576529 Duplizieren des Objekts " + e.ComponentName + " nicht unterstützt.");
            }
            copyFactory.CreateCopy();
            copyFactory.Insert();
        }

        private void DuplicateWindowlessComponent(DuplicateComponentArgs e)
        {
            // Elemente kopieren:
            var newElemNames = new[] { e.ComponentName };
            var newELem = Document.RunningObjectTable[e.ComponentName];
            var elem = newELem as WindowlessComponent;
            var parent = elem?.Parent;
            // A windowless component without a parent is rejected, because the copy must be
            // inserted into the parent's child list.
            if (parent == null)
            {
                throw new NotSupportedException("9379576528 Duplizieren des Objekts " + e.ComponentName + " nicht möglich, da es in keiner Struktur eingebunden ist.");
            }

            var copyFactory = new EMCopyElementFactory(Document, Document, newElemNames);
            if (copyFactory == null)
            {
                throw new NotSupportedException("9379576529 Duplizieren des Objekts " + e.ComponentName + " nicht unterstützt.");
            }

            // If the parent refuses the name, nothing is copied and Duplicate returns null.
            if (parent.CanInsertObject(e.ComponentName))
            {
                // This snapshot is separate from the one in Duplicate. It lets the code below pick
                // out just the components that CreateAndInsert added.
                var oldComps = Document.RunningObjectTable.ToArray();
                copyFactory.CreateAndInsert(parent, elem.Location.Origin);
                // The target index is read after insertion, so it reflects elem's position once
                // the copies are in place. For example, elem at index 2 gives 3.
                var i = parent.Childs.IndexOf(elem) + 1;
                var newComps = Document.RunningObjectTable.Except(oldComps).ToArray();
                var emptyComps = newComps.OfType<WindowlessComponent>().Where(c => c.Parent == parent).ToArray();
                foreach (var item in emptyComps)
                {
                    // Every new windowless component in the parent (not a content legend that came
                    // with a copied analysis) is moved to the same index, so the copies end up
                    // directly after the original.
                    parent.Childs.MoveChildTo(item, i);
                }
            }
        }
    }
}
