using System;
using System.Collections.Generic;

using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Factories.Kopieren
{
    /// <summary>
    /// Passed to IRequestCopyNotification.OnMadeCopy: the documents of the copy and the new names
    /// the copied components got.
    /// </summary>
    public class RequestCopyNotificationArgs : EventArgs
    {
        private readonly IDictionary<string, string> m_Renaming;

        public RequestCopyNotificationArgs(EMDocument sourceDocument, EMDocument destinationDocument, IDictionary<string, string> renaming)
        {
            SourceDocument = sourceDocument;
            DestinationDocument = destinationDocument;
            m_Renaming = renaming ?? new Dictionary<string, string>();
        }

        public EMDocument SourceDocument { get; private set; }

        public EMDocument DestinationDocument { get; private set; }

        /// <summary>
        /// The name a component has after the copy: the new name of a copied component, the same
        /// name for a component the destination document knows, else null.
        /// </summary>
        public string GetNewComponentName(string oldName)
        {
            if (string.IsNullOrEmpty(oldName))
                return null;
            string newName;
            if (m_Renaming.TryGetValue(oldName, out newName))
                return newName;
            if (DestinationDocument != null && DestinationDocument.RunningObjectTable[oldName] != null)
                return oldName;
            return null;
        }
    }
}
