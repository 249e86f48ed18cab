/*
 * Edits the colour, size and form of one symbol in a PropertyGrid. The grid's selected object is a
 * settings object whose properties read and write this page's own fields, so the grid and the page
 * share one state. Changes made in the grid raise PropertyChanged with the property name; setting
 * the page's properties from code only refreshes the grid and raises nothing. AllowEditBrush swaps
 * the settings object, which shows or hides the colour row.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Eigenschaftsseite für einheitliche Symbole: Farbe, Symbolgröße und Form des einen Symbols.
	/// Jede Änderung wird mit PropertyChanged gemeldet.
	/// </summary>
	public class PageUniformeSymbole : UserControl, INotifyPropertyChanged
	{
		/// <summary>Die im Gitter gezeigten Einstellungen.</summary>
		public class SymbolSettings
		{
			/// <summary>
			/// Set by UpdateSelectedObject before the grid sees the object; every property below
			/// dereferences it.
			/// </summary>
			internal PageUniformeSymbole Page;

			[Category("Symbol")]
			[DisplayName("Form")]
			[Editor(typeof(TransparentImageEditor), typeof(UITypeEditor))]
			public TransparentImage Form
			{
				get { return Page.m_form; }
				set { Page.m_form = value; Page.OnPropertyChanged("Form"); }
			}

			[Category("Symbol")]
			[DisplayName("Symbolgröße")]
			public double Symbolgröße
			{
				get { return Page.m_size; }
				set { Page.m_size = value; Page.OnPropertyChanged("Symbolgröße"); }
			}
		}

		/// <summary>Einstellungen einschließlich der Farbe.</summary>
		public class SymbolSettingsWithBrush : SymbolSettings
		{
			[Category("Symbol")]
			[DisplayName("Farbe")]
			[Editor(typeof(BrushEditor), typeof(UITypeEditor))]
			public Brush Brush
			{
				get { return Page.m_brush; }
				set { Page.m_brush = value; Page.OnPropertyChanged("Brush"); }
			}
		}

		private Brush m_brush;
		private double m_size;
		private TransparentImage m_form;
		private bool m_allowEditBrush = true;
		private readonly PropertyGrid m_grid;

		public event PropertyChangedEventHandler PropertyChanged;

		public PageUniformeSymbole()
		{
			m_grid = new PropertyGrid();
			m_grid.Dock = DockStyle.Fill;
			m_grid.ToolbarVisible = false;
			m_grid.HelpVisible = false;
			Controls.Add(m_grid);
			// Runs at construction so the grid has an object from the start, with the colour row
			// because m_allowEditBrush starts true.
			UpdateSelectedObject();
		}

		/// <summary>Die Farbe des Symbols.</summary>
		public Brush Brush
		{
			get { return m_brush; }
			// Refresh makes the grid read the new value through the settings object; no
			// PropertyChanged is raised, so values set from code are not reported as edits.
			set { m_brush = value; m_grid.Refresh(); }
		}

		/// <summary>Die Größe des Symbols.</summary>
		public double Symbolgröße
		{
			get { return m_size; }
			set { m_size = value; m_grid.Refresh(); }
		}

		/// <summary>Die Form des Symbols.</summary>
		public TransparentImage Form
		{
			get { return m_form; }
			set { m_form = value; m_grid.Refresh(); }
		}

		/// <summary>Gibt an, ob die Farbe auf der Seite geändert werden kann.</summary>
		[DefaultValue(true)]
		public bool AllowEditBrush
		{
			get { return m_allowEditBrush; }
			set { m_allowEditBrush = value; UpdateSelectedObject(); }
		}

		private void UpdateSelectedObject()
		{
			// The plain settings type has no Brush property, so the grid shows no colour row,
			// while m_brush keeps its value.
			SymbolSettings settings = m_allowEditBrush ? new SymbolSettingsWithBrush() : new SymbolSettings();
			settings.Page = this;
			m_grid.SelectedObject = settings;
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
