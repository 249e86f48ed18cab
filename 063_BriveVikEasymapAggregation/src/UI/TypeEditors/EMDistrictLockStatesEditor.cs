using System;
using System.ComponentModel;

using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Easymap.Aggregation.UI.TypeEditors.Internal;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.UI.TypeEditors;

namespace BriveVik.Easymap.Aggregation.UI.TypeEditors
{
	/// <summary>
	/// Editor für Distriktsperrungen in der Anwendung: bearbeitet die Sperren in einer Auswahl
	/// (<see cref="ExtendedDistrictLockStatesControl"/>) und behält dabei die Erweiterungen der Anwendung
	/// (<see cref="EMDistrictLockStates"/>) bei.
	/// </summary>
	public class EMDistrictLockStatesEditor : DistrictLockStatesEditor
	{
		protected override DistrictLockStates GetInitialEditorValue(DistrictLockStates value)
		{
			return value.ToEMLockStates();
		}

		/// <summary>
		/// Eine Sperre, die der Anwender hier setzt, gilt als direkte Sperrung dieser Ebene.
		/// </summary>
		protected override DistrictLockStates GetOutputEditValue(DistrictLockStates value)
		{
			var em = value.ToEMLockStates();
			em.EMExplicitPreventAll = em.PreventGrowing && em.PreventShrinking && em.PreventDelete;
			return em;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			m_edSvc = provider == null ? null :
				(System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
			// Ohne Editor-Dienst kann nichts angezeigt werden; der Wert bleibt.
			if (m_edSvc == null)
				return value;

			DistrictLockStates value16 = GetInitialEditorValue(GetFromValue(value));
			var ctrl = new ExtendedDistrictLockStatesControl();
			ctrl.LockStates = value16;
			ctrl.RequestClose += new EventHandler(dlsc_RequestClose);
			m_edSvc.DropDownControl(ctrl);

			// Erweiterungsflaggen, die das Control nicht kennt, bleiben erhalten.
			var edited = ctrl.LockStates;
			var result = new EMDistrictLockStates(value16);
			result.PreventGrowing = edited.PreventGrowing;
			result.PreventShrinking = edited.PreventShrinking;
			result.PreventDelete = edited.PreventDelete;
			result.PreventKeyChange = edited.PreventKeyChange;
			DistrictLockStates output = GetOutputEditValue(result);

			if (context != null && context.PropertyDescriptor != null && !typeof(DistrictLockStates).IsAssignableFrom(context.PropertyDescriptor.PropertyType))
				return (UInt16)output;
			return output;
		}
	}
}
