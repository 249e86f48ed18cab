/*
 * Adds selection to a base element, with the selected flag kept in the owning layer per FID rather
 * than in the element. Select and UnSelect write the flag and raise SelectionStateChanged only
 * when the state actually flips.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Providers.SHP.Layer;
using System;

namespace BriveVik.Maps.Providers.SHP.Element;

public class SelectableElement : BaseElement, ISelectable
{
	public SelectableElement(ShpLogicalLayer pl, FeatureID featureID) : base(pl, featureID)
	{
	}

	/// <summary>
	/// Drops selection subscribers before the base clears its own events.
	/// </summary>
	public override void Dispose()
	{
		this.SelectionStateChanged = null;
		base.Dispose();
	}

	#region ISelectable Members

	/// <summary>
	/// Always returns true; selecting an already selected element writes the flag again but raises
	/// no event.
	/// </summary>
	public bool Select()
	{
		var oldState = this.Selected;
		this.m_layer.SetSelected(this.FID, true);
		if (!oldState && this.SelectionStateChanged is not null)
		{
			SelectionStateChanged.Invoke(this, EventArgs.Empty);
		}

		return true;
	}

	public bool Selected => this.m_layer.GetSelected(this.FID);

	public event EventHandler? SelectionStateChanged;

	public bool UnSelect()
	{
		var oldState = this.Selected;
		this.m_layer.SetSelected(this.FID, false);
		if (oldState && this.SelectionStateChanged is not null)
		{
			SelectionStateChanged.Invoke(this, EventArgs.Empty);
		}

		return true;
	}

	#endregion

}
