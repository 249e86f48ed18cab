namespace BriveVik.Easymap.App.ClipboardFormats {
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using System.ComponentModel;
    using System.Windows.Forms;

    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Help;
    using BriveVik.Common.IO;
    using BriveVik.Common.Logging;
    using BriveVik.Common.Utilities;

    using BriveVik.Maps.Aggregation;

    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;

    using BriveVik.Easymap.Controls;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.ControlUI;
    using BriveVik.Easymap.App.Factories.Kopieren;
    using BriveVik.Easymap.App.Properties;

    using BriveVik.Services;
    using System.Collections;
    using BriveVik.Maps.Analysis.Layers;
    using BriveVik.WindowlessComponents.Special;
    using BriveVik.Common.DragDropHelper;
    using BriveVik.Maps.Analysis;
    using BriveVik.Drawing.Winforms;

    public static class ClipboardHelper {



        // Zur Zwischenablage hinzufügen - speichert alle Data des übergebenen Objekts in die Zwischenablage.
        public static void CopyWindowlessComponent(EMDocument doc, WindowlessComponent wc) {
            // The proxy answers the source-document format with this document's name, and the
            // outer wrapper adds the EMF rendering on top.
            var df = new DocProvidingProxyFormat(wc, doc);
            var mydf = new EmfProvidingProxyFormat(df);
            Clipboard.SetDataObject(mydf);

            // Also places an EMF copy via the drag-drop helper, in addition to the data object set
            // above.
            WindowlessComponents.DragDropHelper.CopyToEMFClipboard(wc);
        }

		public static void CopyComponent(EMDocument doc, IDataObject dataObject) {
			var pf = new DocProvidingProxyFormat(dataObject, doc);			
			Clipboard.SetDataObject(pf);
		}

		/// <param name="doc">Document where the objects actually come from.</param>
		public static IDataObject GetMultiComponentDataObject(EMDocument doc, IEnumerable<string> objectNames) {
			var mdo = new MultipleComponentDataObject();
			mdo.SetData(objectNames);
			return new DocProvidingProxyFormat(mdo, doc);
		}


        public static void CopyComponents(EMDocument doc, IEnumerable<string> objectNames) {
            IDataObject mnco =
                GetMultiComponentDataObject(doc, objectNames);

            //Zwischenablage setzen
            Clipboard.SetDataObject(mnco);
        }

		/// <summary>
		/// put components to clipboard
		/// </summary>
		public static void CopyWindowlessComponent(EMDocument doc, WindowlessComponent[] components) {
			//nothing?!
            if (components == null)
				return;

            // A single component gets the same proxy and EMF treatment as the one-component
            // overload; only several components become a name list.
            if (components.GetLength(0) == 1)
            {
                var singleDobj = new DocProvidingProxyFormat(components[0], doc);
                var mydobj = new EmfProvidingProxyFormat(singleDobj);
                Clipboard.SetDataObject(mydobj);

                //kopie nach EMF-Clip
                WindowlessComponents.DragDropHelper.CopyToEMFClipboard(components[0]);

                return;
            }

            List<string> names = new List<string>();

			// Only names travel on the clipboard, so pasting resolves them in the source document,
			// which must still be open.
			foreach (WindowlessComponent wc in components)
				names.Add(wc.Name);

			//DataObject erzeugen
			DataObject dataObject = new DataObject("WindowlessComponentObjectNameList", names.ToArray());

			var dobj = new DocProvidingProxyFormat(dataObject, doc);

			//put to clipboard
			Clipboard.SetDataObject(dobj);

			
            Telemetry.LogAction("CopyWindowlessComponent");
        }

		/// <summary>
		/// puts component whose container this component is to clipboard
		/// </summary>
		public static void CopyContentContainerComponent(EMDocument doc, WindowlessComponent component) {
			// Both entries are required by CanPasteAsContainerComponent; without the document name
			// the paste is refused.
			DataObject dataObject = new DataObject(
				"ContentLegendName", component.Name);
			dataObject.SetData("ContentLegendDocName", doc.Name);
			Clipboard.SetDataObject(dataObject);
		}


		public static bool CanPasteAsContainerComponent(EMDocument doc, ILTComponent pasteInto)
        {
            if (!Clipboard.ContainsData("ContentLegendName") || !Clipboard.ContainsData("ContentLegendDocName"))
                return false;

            WindowlessComponent parent = pasteInto as WindowlessComponent;
            if (parent == null)
                return false;

            if (doc?.NodeManager?.ContentContainer == null)
                return false;

            string sourceDocName = Clipboard.GetData("ContentLegendDocName") as string;
			string containerComponentName = Clipboard.GetData("ContentLegendName") as string;
            WindowlessComponent containerComponent = doc.FindNamedObject(containerComponentName) as WindowlessComponent;

			if (sourceDocName == doc.Name && containerComponent != null)
            {
                // Only valid when the copied component is already one of pasteInto's content
                // components in the same document.
                if (doc.NodeManager.ContentContainer.GetContentComponentsOf(pasteInto).Select(_cc => _cc.Name).Contains(containerComponentName))
                    return true;
            }

            return false;
        }


        public static bool PasteContainerComponent(EMDocument doc, ILTComponent pasteInto)
        {
            if (!CanPasteAsContainerComponent(doc, pasteInto))
                return false;


            // allow pasting only from same doc
            string sourceDocName = Clipboard.GetData("ContentLegendDocName") as string;
            // Repeats the check because the clipboard could have changed since
            // CanPasteAsContainerComponent ran.
            if (sourceDocName != doc.Name)
                return false;

            string containerComponentObjectName = Clipboard.GetData("ContentLegendName") as string;

            WindowlessComponent containerComponent = doc.FindNamedObject(containerComponentObjectName) as WindowlessComponent;
            if (containerComponent == null)
                return false;


            // Kopie erstellen
            EMCopyComponentFactory copier = new EMCopyComponentFactory(doc, doc, containerComponentObjectName);
            copier.CreateCopy();
            copier.Insert();

            return true;
        }



		/// <summary>
		/// Determines whether the content of the clipboard is a component
		/// and must be  pasted into a new page.
		/// You will propably want to check if the clipboard has a supported format
		/// at all. Maybe you will also want to check if ClipboardHelper.CanPasteIntoDocument
		/// returns true.
		/// </summary>
		public static bool GetShouldPasteAsNewPage(IDataObject dataObject) {
			if (!dataObject.GetDataPresent("WindowlessComponentObjectName"))
				return false;
			// retrieve the string representation from the object
			string componentName = dataObject.GetData("WindowlessComponentObjectName").ToString();

			var doc = EasymapDragDropHelper.RetrievePastingDoc(dataObject);
			// The source document is found through the proxy's document-name format; without it
			// nothing can be resolved.
			if (doc == null || string.IsNullOrEmpty(componentName))
				return false;
			// Only a Paper pasted from an open document is placed on a new page.
			if (!(doc.FindNamedObject(componentName) is Paper))
				return false;
			return true;
		}
		/// <summary>
		/// Determines whether the content of the clipboard is a component
		/// and must be pasted into a new page.
		/// You will propably want to check if the clipboard has a supported format
		/// at all. Maybe you will also want to check if ClipboardHelper.CanPasteIntoDocument
		/// returns true.
		/// </summary>
		public static bool ShouldPasteAsNewPage
		{
			get { return GetShouldPasteAsNewPage(Clipboard.GetDataObject()); }
		}

		/// <summary>
		/// Paste data from clipboard into Container using the Container's precedence.
		/// </summary>
		/// <param name="container">Container where the Data should reside. The most applicable Container
		/// in the Container's context-path will be used instead.</param>
		public static void Paste(EMDocument doc, WindowlessContainer container) {
			var dataObject = Clipboard.GetDataObject();
			if (dataObject == null)
				return;

			//false, container is not the primary parent
			if (container is GeographicLayer || container is IAnalysisLayer || container is CompoundLayer)
				container = container.Parent;

			// Suche einen passenden ContentContainer (Layer, Map, LegendElement)
			//   es wird vom Knoten 'hochgesucht' bis ein Container gefunden wird der Ime kann
			//   wird keiner gefunden muss eine Fehlermeldung ausgegeben werden mit 'CanPasteHere' gibts Details
            WindowlessContainer suitableCC = container;
			bool handled = false;
			List<WindowlessComponent> childs = new List<WindowlessComponent>();

			for (
                ; 
                suitableCC != null; 
                suitableCC = suitableCC.Parent
            ) {
				// Snapshots the children before the drop so the newly pasted ones can be told
				// apart afterwards.
				childs.Clear();
				childs.AddRange(suitableCC.Childs);

				if (EasymapDragDropHelper.CanInsertInto(doc, suitableCC, dataObject, DragDropEffects.Copy)) 
				{
					// Simulates a copy drop at the container's pivot, converted to screen
					// coordinates as DragEventArgs expects.
					var ptScreen = suitableCC.Control.PointToScreen((suitableCC.RootLocation.Pivot).Ceiling().ToGDI());
					var meine = new DragEventArgs(dataObject, 1, ptScreen.X, ptScreen.Y,
						DragDropEffects.Copy, DragDropEffects.Copy);
					
                    var dfa = new DragEventArgsF(meine,suitableCC.RootLocation.Pivot, false, false);
					// Prevents the drop from being passed on to the children, so only this
					// container can handle it.
					dfa.ProcessChilds = false;
					
					if (suitableCC.Control is IInteractiveWindowlessHost)
						((suitableCC.Control) as IInteractiveWindowlessHost).SendMessage(
							suitableCC, MessageTypes.DragDrop, dfa);

					handled = dfa.Handled;
				}

				// Stops at the first container that accepts the drop; otherwise the search climbs
				// to the root and suitableCC ends as null.
				if (handled)
					break;
			} 

			Telemetry.LogAction("Paste: Into Container");

			if(!handled || suitableCC == null)
            { 
                // Help requests are suspended while the modal message box is open and resumed
                // afterwards.
                var helpHandler = doc.Form as IHelpHandler;
                if (helpHandler != null)
					helpHandler.SuspendHandleHelpRequests();

				MessageBox.Show(doc.Form,
					string.Format(
						Resources.CannotPasteInThisContainer, container.Caption),
					Application.ProductName,
					MessageBoxButtons.OK, MessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1,
					0, Common.Help.LTHelpProvider.DefaultHelpNamespace,
					HelpNavigator.Topic, Common.Help.LTHelpLookupTable.LookupTopic("Msg_KannNichtEinfuegen"));

				if (helpHandler != null)
					helpHandler.ResumeHandleHelpRequests();
			} 
			else
            {
                if (SelectPastedObjects)
				{
					//select all new childrens of suitableCC (those items that didn't existed before paste
					bool notFirst = false;
					// BeginInit/EndInit bracket the selection changes on the container.
					suitableCC.BeginInit();
					foreach (var wc in suitableCC.Childs)
					{
						if (!childs.Contains(wc))
						{
							if ((!notFirst))
							{
								// The existing selection is cleared only once, before the first
								// new child, so all pasted children end up selected together.
								suitableCC.Control.DeselectAll();
								notFirst = true;
							}
							wc.Select(true);
						}
					}
					suitableCC.EndInit();
				}
            }
		}

        /// <summary>
        /// Determine of clipboard contains a single component and paste component.
        /// </summary>
		public static void PasteComponent(EMDocument doc) {
			PasteComponent(doc, null);
		}

        /// <summary>
        /// Determine of clipboard contains a single component and paste component.
        /// </summary>
		public static void PasteComponent(EMDocument doc, IDataObject dataObject) {
			if (dataObject == null)
				dataObject = Clipboard.GetDataObject();

			if (dataObject == null)
				return;

			var formats = dataObject.GetFormats();
			// Legend element copies are checked before multi-object copies, and each paste forms
			// one undo step.
			if (dataObject.GetDataPresent("AggregationStructureName")) {
				//Kopie von Legendenelement
				doc.UndoManager.BeginContainer(ClipboardFormats_Resources.UndoTextEinfügen);
				try {
					string name = (string)dataObject.GetData("AggregationStructureName");
					EMDocument clipdoc = EasymapDragDropHelper.RetrievePastingDoc(dataObject);
					var copier = new EMCopyComponentFactory(clipdoc, doc, name);
					copier.CreateCopy();
					copier.Insert();
				}
				finally {
					doc.UndoManager.EndContainer();
				}
			} else

			if (dataObject.GetDataPresent("EMObjectNames")) {
				//kopieren mehrerer Objekte
				var enu = (dataObject.GetData("EMObjectNames") as IEnumerable);
				string[] names = null;
				// A list that does not consist entirely of strings is quietly ignored, and nothing
				// is pasted.
				try {
					names =
						enu.Cast<string>().ToArray();
				}
				catch { }
				if (names != null) {
					doc.UndoManager.BeginContainer(ClipboardFormats_Resources.UndoTextEinfügen);
					try {
						EMDocument clipdoc = EasymapDragDropHelper.RetrievePastingDoc(dataObject);
						var copier = new EMCopyComponentFactory(clipdoc, doc, names);
						copier.CreateCopy();
						copier.Insert();
					}
					finally {
						doc.UndoManager.EndContainer();
					}

				}
			}
        }


        /// <summary>
        /// When true, Paste selects the newly added children.
        /// </summary>
        public static bool SelectPastedObjects = true;

        public static bool ClipboardComponentsAreOfType<T>(IDataObject dataObject) where T : class
        {
			return ClipboardComponentsAreOfType(dataObject, new[] { typeof(T) });
		}

		public static bool ClipboardComponentsAreOfType(IDataObject dataObject, IEnumerable<Type> allowedTypes)
        {
			//only component
            if (!dataObject.GetDataPresent("EMObjectNames"))
                return false;

			//retrieve names
			var enu = (dataObject.GetData("EMObjectNames") as IEnumerable);
			string[] names = null;
			try {
				names =
					enu.Cast<string>().ToArray();
			}
			catch { }

			//names?
			if (names == null || names.Count() == 0)
				return false;

			//find doc
			EMDocument sourceDoc = EasymapDragDropHelper.RetrievePastingDoc(dataObject);
			if(sourceDoc == null)
				return false;

			//is each of type?
			var isEach = true;
			foreach (var name in names) {
				var isType = false;
				// A name missing in the source document gives a null type, which is passed on to
				// MatchType unchanged.
				var wc = sourceDoc.FindNamedObject(name);
				var wcType = wc?.GetType();
				foreach (var t in allowedTypes)
					isType |= wcType.MatchType(t);
				// Every name must match at least one allowed type; any mismatch makes the result
				// false.
				isEach &= isType;
			}
			return isEach;
        }
        
        public static void PasteAsNewPage(EMDocument doc) {
            PasteAsNewPage(doc, Clipboard.GetDataObject());
        }

		public static void PasteAsNewPage(EMDocument doc, IDataObject dataObject)
        {
            MapView ctrl = doc.CreateMapView();

            doc.Form.ActivePage = ctrl;

            //Objekt im MapView einfügen
            doc.UndoManager.BeginContainer(ClipboardFormats_Resources.UndoTextEinfügen);
            try {
                DocumentHelper.AddCreateUndo(doc, ctrl, doc.NodeManager);

                // Drawing surfaces are detached while inserting and reattached afterwards.
                var bindings = DocumentHelper.FindBindings(doc, ctrl, typeof(MapViewUI));
                foreach (MapViewUI ui in bindings)
                    ui.DetachZeichenflaeche();
                try {

                //einfügen nur von WindowlessComponents mgl - sieht im UI bescheuert aus wenn
                //auch andere Objekte in ein MapView gepastet werden - lassen sich dann auch nicht
                //selektieren.
                //bzw sind nach dem einfügen nicht komplett im treenode einverleibt - null-verw exception...

                if (!dataObject.GetDataPresent("WindowlessComponentObjectName"))
                    throw new Exception("112007022012: Check ShouldPasteAsNewPage before calling this func");

                //kopie von WindowlessComponents
                string objectName = dataObject.GetData("WindowlessComponentObjectName").ToString();
                var srcDoc = EasymapDragDropHelper.RetrievePastingDoc(dataObject);

                EMCopyElementFactory fac = new EMCopyElementFactory(srcDoc, doc, objectName);

                var hostControl = ctrl.MapContainer;
                var rootObject = hostControl.Root;
                // The copy is inserted below the existing root instead of replacing it.
                fac.ReplaceRootObject = false;
                var addObject = (WindowlessContainer)(object)fac.Create(rootObject.Control.Factory);
                fac.Insert(addObject, (WindowlessContainer)rootObject);
                // The pasted page becomes the view's sheet in place of the empty one it was created with.
                if (addObject is Paper pastedPaper)
                    hostControl.Zeichenflaeche = pastedPaper;

                //Zoom und so in orig zurück bringen.
                rootObject.ResetView();
                }
                finally {
                    foreach (MapViewUI ui in bindings)
                        ui.AttachZeichenflaeche();
                }

            }
            finally {
                doc.UndoManager.EndContainer();
            }
        }
    }

	/// <summary>
	/// Wraps a data object so it also reports the source document name under a product- and
	/// version-specific format, and routes calls onto the document form's UI thread.
	/// </summary>
	public class DocProvidingProxyFormat : System.Runtime.InteropServices.StandardOleMarshalObject, System.Windows.Forms.IDataObject {

		private IDataObject m_wrappedDataObject;

		private string m_docName;

		protected System.Windows.Forms.Control Control { get; set; }

		private static string m_FormatSrcDocumentName;

		static DocProvidingProxyFormat()
        {
			// Adding the version to the format name means a different application version does not
			// see this format.
			m_FormatSrcDocumentName = string.Format("{0}_{1}", System.Windows.Forms.Application.ProductName,
				EMApplication.AppVersion.ToString());
		}

		public static string FormatSrcDocumentName { get { return m_FormatSrcDocumentName; } }
		
		public DocProvidingProxyFormat(IDataObject wrappedDataObject, EMDocument doc)
        {
            m_wrappedDataObject = wrappedDataObject;
			this.Control = (System.Windows.Forms.Control)doc.Form;
			m_docName = doc.Name;
			// Defaults to marshalling calls onto the UI thread; when this is false, calls made
			// from another thread throw or report nothing.
			AllowInvoke = true;
		}

		/// <summary>
		/// Indicates if Method calls should be automatically Invoked on the UI-Thread. Default is true.
		/// </summary>
		public bool AllowInvoke { get; set; }

		protected bool InvokeRequired {
            get
            {
                if (this.Control == null)
                    return false;
                return this.Control.InvokeRequired; 
            }
        }

		private bool IsInvalidAccess { get { return InvokeRequired && !AllowInvoke; } }

		private void ThrowIfInvalidAccess() {
			if (IsInvalidAccess)
				throw new InvalidOperationException();
		}
        
		/// <summary>
		/// Invoke the specified Delegate Method on the thread our Control was created on.
		/// </summary>
		protected object InvokeDelegate(Delegate method) {
			// Runs directly on the UI thread or when there is no control; otherwise it blocks on
			// Control.Invoke.
			if (!InvokeRequired)
				return method.DynamicInvoke(null);
            else
			    return this.Control.Invoke(method);
		}
		private object InvokeDelegate(MethodInvoker method) {
			return InvokeDelegate((Delegate)method);
		}

		public void Invoke(Action method) {
			// If invoking is switched off, the call is dropped without running the action.
			if (!AllowInvoke)
				return;
			InvokeDelegate((Delegate)method);
		}
        
		public TResult Invoke<TResult>(Func<TResult> method) {
			return (TResult)InvokeDelegate((Delegate)method);
		}


        public object GetData(Type format) {
            ThrowIfInvalidAccess();
            return Invoke(() => 
                m_wrappedDataObject.GetData(format)
            );
        }

        public object GetData(string format) {
            ThrowIfInvalidAccess();
            return Invoke(() =>
            {
                if (format == FormatSrcDocumentName)
                {
                    return m_docName;
                }
                else
                {
                    return m_wrappedDataObject.GetData(format);
                }
            });
        }

        public object GetData(string format, bool autoConvert) {
            ThrowIfInvalidAccess();
            return Invoke(() => 
            {
                if (format == FormatSrcDocumentName)
                {
                    return m_docName;
                }
                else
                {

                    return m_wrappedDataObject.GetData(format, autoConvert);
                }
            });
        }

        public bool GetDataPresent(Type format) {
            // The presence and format queries return false or empty instead of throwing when
            // called from the wrong thread.
            if (IsInvalidAccess)
                return false;
            return Invoke(() => 
                m_wrappedDataObject.GetDataPresent(format)
            );
        }

        public bool GetDataPresent(string format) {
            if (IsInvalidAccess)
                return false;
            return Invoke(
                () => (format == FormatSrcDocumentName) ? true : m_wrappedDataObject.GetDataPresent(format)
			);
        }

        public bool GetDataPresent(string format, bool autoConvert) {
            if (IsInvalidAccess)
                return false;
            return Invoke(() =>
                (format == FormatSrcDocumentName) ? true : m_wrappedDataObject.GetDataPresent(format, autoConvert)
			);
        }

		/// <summary>
		/// Augment InnerDataObject's formats with proxy's own format.
		/// </summary>
		public string[] WithOwnFormat(string[] s) {
			// The own format always goes first; for example, ["Text"] becomes [own format,
			// "Text"].
			string[] ret = new string[s.Length + 1];
			Array.Copy(s, 0, ret, 1, s.Length);
			ret[0] = FormatSrcDocumentName;
			return ret;
		}

		public string[] GetFormats() {
			if (IsInvalidAccess)
				return new string[] { };
			return Invoke(() => WithOwnFormat(m_wrappedDataObject.GetFormats()));
        }

		public string[] GetFormats(bool autoConvert) {
			if (IsInvalidAccess)
				return new string[] { };
			return Invoke(() => WithOwnFormat(m_wrappedDataObject.GetFormats(autoConvert)));
        }

        public void SetData(object data) {
            ThrowIfInvalidAccess();
            Invoke(() => m_wrappedDataObject.SetData(data));
        }

        public void SetData(Type format, object data) {
            ThrowIfInvalidAccess();
            Invoke(() => m_wrappedDataObject.SetData(format, data));
        }

        public void SetData(string format, object data) {
            ThrowIfInvalidAccess();
            Invoke(() => {
                // The document name format is read-only, so setting it throws.
                if (format == FormatSrcDocumentName)
                    throw new NotSupportedException();
                m_wrappedDataObject.SetData(format, data);
            });
        }

        public void SetData(string format, bool autoConvert, object data) {
            ThrowIfInvalidAccess();
            Invoke(() =>
            {
                if (format == FormatSrcDocumentName)
                    throw new NotSupportedException();
                m_wrappedDataObject.SetData(format, autoConvert, data);
            });
        }
    }
}
