/*
 * Holds the display state of one list entry for data binding: identity and source fields, plus
 * selection, run state, progress, status and collected errors. Setters with backing fields raise
 * PropertyChanged so bound views refresh, while the plain auto-properties raise nothing. Entries
 * compare equal by ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MapManager.Controller;
using MapManager.Properties;

namespace MapManager.Model
{
	public class ListEntry : INotifyPropertyChanged
	{
		public ListEntry()
		{
			// A new entry starts with the ready-to-install status text from the resources.
			this.Status = Resources.ReadyToInstall;
		}

		#region Backing Fields

		private string _Group;

		private bool _Selected;

		private bool _Running;

		private double _Progress;

		private string _Status;

		private bool _IsExisting;

		private List<Exception> _Exceptions = new List<Exception>();
		#endregion

		public string ID
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string Group
		{
			get => _Group;
			set
			{
				_Group = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Group)));
			}
		}

		/// <summary>
		/// Current entries get 0 and others 1, so an ascending sort puts current ones first;
		/// IsCurrent raises no change event, so this value does not refresh on its own.
		/// </summary>
		public int GroupSortIndex => !this.IsCurrent ? 1 : 0;

		public string DownloadUrl
		{
			get;
			set;
		}

		public bool Selected
		{
			get => _Selected;
			set
			{
				// While AppController.Running is set, a change to the selection is ignored without
				// any event, so the selected set stays fixed.
				if (AppController.Running)
				{
					return;
				}
				_Selected = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected)));
			}
		}

		public bool Running
		{
			get => _Running;
			set
			{
				_Running = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Running)));
			}
		}

		public double Progress
		{
			get => _Progress;
			set
			{
				_Progress = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
			}
		}

		public string Status
		{
			get => _Status;
			set
			{
				_Status = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
			}
		}

		public bool IsLocal
		{
			get;
			set;
		}

		public bool IsExisting
		{
			get => _IsExisting;
			set
			{
				_IsExisting = value;
				this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExisting)));
			}
		}

		public bool IsCurrent
		{
			get;
			set;
		}

		public string SourcePath
		{
			get;
			set;
		}

		public void AddException(Exception ex)
		{
			if (ex != null)
			{
				_Exceptions.Add(ex);
			}
			// HasErrors is announced even when ex is null.
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasErrors)));
		}

		public void ClearExceptions()
		{
			_Exceptions.Clear();
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasErrors)));
		}

		public ICollection<Exception> Exceptions => _Exceptions;

		public bool HasErrors => _Exceptions.Count > 0;

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		/// <summary>
		/// Two entries with the same ID are equal, so collections find an entry by its ID;
		/// GetHashCode uses the ID for the same reason.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is ListEntry le)
			{
				return le.ID == this.ID;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return this.ID?.GetHashCode() ?? base.GetHashCode();
		}
	}
}
