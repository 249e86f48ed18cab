/*
 * Wraps a command that works on one layer element so that it can run on the elements currently
 * selected on a geographic layer. The constructor builds the inner command through
 * `CreateInnerCommand`, using the layer's first element and the document. `OnUpdate` copies the
 * inner command's `Enabled` and `Visible` state onto the wrapper, and also requires a selection.
 * `OnExecute` refreshes the inner command again and passes it the writable aggregation structure
 * and the lazily collected keys of the selected map objects.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.CommandSupport;
using BriveVik.Common;
using BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands;
using BriveVik.Easymap.Aggregation.Commands.LayerElementCommands;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Layer;
using System.Collections;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation;
using System;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands
{
	/// <summary>
	/// Wrapper um LayerElementCommands, die nicht für einzelne Elemente, sondern für Elementlisten gelten.
	/// Wird verwendet, seit Markierung von Elementen eine Erstfunktion von GeographicLayer ist
	/// </summary>
	[CommandOrdinal(850)]
	[ShowForChildsAttribute]
    public class ElementCommandWrapper<WrappedCommand> : GeographicLayerCommand
        where WrappedCommand: LayerElementCommand
	{
		/// <summary>
		/// Layer whose selection and logical elements drive every check; `SomeElement`, `Struktur`
		/// and `SelectedKeys` all read through it.
		/// </summary>
		private GeographicLayer m_gl;

        WrappedCommand m_cmdInstance;

		public ElementCommandWrapper(EMDocument document, GeographicLayer gl)
			: this(document, gl, null)
		{
		}


        /// <summary>
        /// `m_gl` and `Document` are assigned before `CreateInnerCommand`, because the default
        /// creation reads `SomeElement` (from `m_gl`) and `Document`; in the other order it would
        /// pass null for both.
        /// </summary>
        public ElementCommandWrapper(EMDocument document, GeographicLayer gl, params object[] constructionArgs)
		{
			m_gl = gl;
			Document = document;

			m_cmdInstance = CreateInnerCommand(constructionArgs);
			if (m_cmdInstance == null)
				throw new Exception(string.Format("Dieser Befehl kann nicht mit ElementCommandWrapper verpackt werden."));
			
			// The "-Wrap" suffix keeps the wrapper's name distinct from the inner command's name,
			// while `Text` shows the same caption in the menu.
			Name = m_cmdInstance.Name + "-Wrap";
			Text = m_cmdInstance.Text;
			SupportsMultiselect = true;
		}


        protected override string GetLogExecutionText()
        {
            if (m_cmdInstance != null)
            {
                // Uses only the last dot-separated segment of the inner name, e.g. a name
                // "A.B.Hervorheben" gives "Execute_Hervorheben".
                string vorgangsname= m_cmdInstance.Name.Split('.').LastOrDefault();
                return string.Format("Execute_{0}", vorgangsname);
            }

            return "Execute_CommandTabelleHervorheben";
        }

        #region Properties

        /// <summary>
		/// Das zu aktualisierende Dokument
		/// </summary>
		public EMDocument Document
		{
			get;
			set;
		}

		/// <summary>
		/// First element of the logical layer, or null when there is no layer, no logical layer or
		/// no elements; the inner command is built against this single representative element.
		/// </summary>
		protected ILayerElement SomeElement
		{
			get
			{
				if (m_gl?.LogicalLayer == null)
					return null;
				if (m_gl.LogicalLayer.Elements.Count == 0)
					return null;

				return m_gl.LogicalLayer.Elements[0];
			}
		}

		#endregion

		protected virtual WrappedCommand CreateInnerCommand(object[] constructionArgs)
		{
			var t = typeof(WrappedCommand);

            // Looks for a constructor of `WrappedCommand` taking (element, document); a null
            // element still selects among constructors with these two parameters.
            var result = Activator.CreateInstance(t, SomeElement, Document) as WrappedCommand;
			return result;
		}

		/// <summary>
		/// True only for a non-null layer whose logical layer is an `AggregationBaseLayer` with a
		/// structure that is not read-only; `Struktur` applies the same checks but returns that
		/// structure or null.
		/// </summary>
		public static bool CanUseFor(GeographicLayer gl)
		{
			if (gl == null)
				return false;

			var ial = gl.LogicalLayer as AggregationBaseLayer;
			if (ial == null)
				return false;
			
			if (ial.Structure == null)
				return false;
			if (ial.Structure.ReadOnly)
				return false;

			return true;
		}

		#region IAggregatableMapObjectInterface

		private AggregationStructure Struktur
		{
			get
			{
                var ial = m_gl.LogicalLayer as AggregationBaseLayer;
                if (ial == null)
					return null;
				if (ial.Structure == null)
					return null;
				if (ial.Structure.ReadOnly)
					return null;
				
				return ial.Structure;
			}
		}


		/// <summary>
		/// Deferred iterator: nothing is read until the inner command enumerates it during
		/// `Execute`. It yields nothing unless this layer is the control's selection target, and it
		/// silently skips selected objects that are not `MapObjectWrapper`.
		/// </summary>
		private IEnumerable<object> SelectedKeys
		{
			get
			{
				
				if (m_gl == null || m_gl.Control == null)
					yield break;
				if (m_gl != m_gl.Control.SelectionTarget)
					yield break;

				foreach(var selected in m_gl.Control.SelectedObjects)
				{
					var mapObjectWrapper = selected as MapObjectWrapper;
					if (mapObjectWrapper == null)
						continue;

					yield return mapObjectWrapper.ElementKey;
				}
			}
		}

		#endregion IAggregatableMapObjectInterface

		#region Overrides

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			//Nehme WrappedCommand als Vorlage für die Anzeige im Kontextmenu
			if (m_cmdInstance == null || 
				(m_gl == null) ||
				(m_gl.Control == null) ||
				(m_gl.LogicalLayer == null) ||
				m_gl.LogicalLayer.Elements.Count == 0 ||
				(m_gl != m_gl.Control.SelectionTarget))
			{
				Enabled = false;
				Visible = false;
				return;
			}

			// `Count()` enumerates the whole selection only to test for at least one entry.
			var haveSelection = m_gl.Control.SelectedObjects.Count() > 0;

			m_cmdInstance.Update(updateArgs.ExecutionContext);

			// The wrapper may be visible while disabled: `Visible` follows the inner command, but
			// `Enabled` also needs a non-empty selection.
			Enabled = haveSelection && m_cmdInstance.Enabled;
			Visible = m_cmdInstance.Visible;
		}


        protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (m_gl == null || m_gl.Control == null)
				return;
			if (m_gl != m_gl.Control.SelectionTarget)
				return;

			if (m_cmdInstance == null)
				return;

			// `Update` runs again here so that `Enabled` and `Visible` reflect the execution
			// context at this moment, not the one seen at menu update.
			m_cmdInstance.Update(executeArgs.ExecutionContext);
			if (!m_cmdInstance.Enabled || !m_cmdInstance.Visible)
				return;

            m_cmdInstance.Execute(executeArgs.ExecutionContext, Struktur, SelectedKeys);
        }

		#endregion Overrides
	}
}
