using System;
using System.Collections.Generic;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.Kopplung.EditController
{
	/// <summary>
	/// Adaptiert einen bestehenden Controller.
	/// Ermöglicht das Ersetzen von Einzelaspekten.
	/// </summary>
	/// <remarks>
	/// Hintergrund: 
	/// Die entsprechenden Methods müssen als virtual/overridable markiert werden. 
	/// Das jedoch hätte PollCompability-Probleme zur Folge.
	/// </remarks>
	class AdaptedKopplungController : IKopplungController
	{
		/// <summary>
		/// Wraps an existing controller. Every member forwards to the inner one, except that the
		/// preferred container and the filter flag can be replaced.
		/// </summary>
		public AdaptedKopplungController(IKopplungController innerKopplungController)
		{
			if (innerKopplungController == null)
				throw new ArgumentNullException("innerKopplungController");

			InnerKopplungController = innerKopplungController;
		}

		public IKopplungController InnerKopplungController { get; private set; }

		#region IKopplungController Members

		public IEnumerable<IStructuralKopplungDefinition> GetRowValues(IEMEditingController editingController)
		{
			return InnerKopplungController.GetRowValues(editingController);
		}

		public void AddRowValue(IStructuralKopplungDefinition rv)
		{
			InnerKopplungController.AddRowValue(rv);
		}

		public WindowlessContainer AlternativePreferredContainer { get; set; }
		public WindowlessContainer GetPreferredContainer()
		{
			// A set AlternativePreferredContainer wins. When it is null, the inner controller
			// decides.
			if (AlternativePreferredContainer != null)
				return AlternativePreferredContainer;
			return InnerKopplungController.GetPreferredContainer();
		}


		public bool AllowKopplungFilter
		{
			get { return m_allowKopplungFilter ?? InnerKopplungController.AllowKopplungFilter; }
			// The wrapper keeps its own flag, so the shared inner controller is left unchanged.
			set { m_allowKopplungFilter = value; }
		}
		private bool? m_allowKopplungFilter;


		public KopplungTypes KopplungType
		{
			get { return InnerKopplungController.KopplungType;}
		}


		public AnalyseGeocoderDefinitionRanges GetAllowedKopplungTypes()
		{
			return InnerKopplungController.GetAllowedKopplungTypes();
		}
		#endregion
	}
}
