using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Theming.Defaults;
using BriveVik.Theming.Winforms.FlatStyleSupport;

namespace BriveVik.Theming.Winforms
{
	/// <summary>
	/// Applies a colour scheme to a control tree. Control classes can register how they are themed:
	/// excepted from theming (themselves and/or their children), themed by an own method, with an own
	/// tool strip renderer, or with a handler called after their subtree was themed. A registration
	/// holds for the class and all classes derived from it.
	/// </summary>
	public static class AmbientColorTheming
	{
		/// <summary>
		/// How the controls of one class are themed.
		/// </summary>
		public class ExceptedTypeInfo
		{
			/// <summary>The control itself keeps its colours.</summary>
			public bool ExceptControl { get; set; }

			/// <summary>The child controls keep their colours.</summary>
			public bool ExceptChilds { get; set; }

			/// <summary>Own theming of the class, called for each of its controls.</summary>
			public Action<Control, ApplyColorSchemeArgs> CustomTheming { get; set; }

			/// <summary>Set to false when <see cref="CustomTheming"/> replaces the default colours.</summary>
			public bool UseDefaultApplyColors { get; set; } = true;

			/// <summary>Set to false when the child controls are not themed.</summary>
			public bool ApplyDescendants { get; set; } = true;

			/// <summary>Picks the renderer of tool strips inside controls of the class.</summary>
			public Func<Control, ToolStripRenderer, ToolStripRenderer> CustomToolstripRenderer { get; set; }

			/// <summary>Called after the control and its children were themed.</summary>
			public Action<Control, ApplyColorSchemeArgs> CompletedHandler { get; set; }
		}

		private static readonly object s_lock = new object();
		private static readonly Dictionary<Type, ExceptedTypeInfo> s_typeInfos = new Dictionary<Type, ExceptedTypeInfo>();
		private static readonly List<string> s_exceptedNamespaces = new List<string>();

		private static ExceptedTypeInfo GetOrCreate(Type t)
		{
			if (t == null)
				throw new ArgumentNullException(nameof(t));
			lock (s_lock)
			{
				ExceptedTypeInfo info;
				if (!s_typeInfos.TryGetValue(t, out info))
				{
					info = new ExceptedTypeInfo();
					s_typeInfos[t] = info;
				}
				return info;
			}
		}

		/// <summary>
		/// The registration for the type or its nearest registered base class; null if none.
		/// Types in an excepted namespace count as excepted with their children.
		/// </summary>
		public static ExceptedTypeInfo GetExceptedTypeInfo(Type t)
		{
			lock (s_lock)
			{
				for (Type cur = t; cur != null; cur = cur.BaseType)
				{
					ExceptedTypeInfo info;
					if (s_typeInfos.TryGetValue(cur, out info))
						return info;
				}
				string ns = t != null ? t.Namespace : null;
				if (ns != null)
				{
					foreach (string ex in s_exceptedNamespaces)
					{
						if (ns == ex || ns.StartsWith(ex + ".", StringComparison.Ordinal))
							return new ExceptedTypeInfo { ExceptControl = true, ExceptChilds = true };
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Controls of the type keep their colours; with exceptChilds their children too.
		/// </summary>
		public static void ExceptFromTheming(Type t, bool exceptChilds = false)
		{
			ExceptedTypeInfo info = GetOrCreate(t);
			info.ExceptControl = true;
			info.ExceptChilds = exceptChilds;
		}

		/// <summary>
		/// All control types of the namespace (and the namespaces below it) keep their colours.
		/// </summary>
		public static void ExceptFromTheming(string nameSpace)
		{
			if (string.IsNullOrEmpty(nameSpace))
				return;
			lock (s_lock)
			{
				if (!s_exceptedNamespaces.Contains(nameSpace))
					s_exceptedNamespaces.Add(nameSpace);
			}
		}

		/// <summary>
		/// Controls of the type are themed, their children keep their colours.
		/// </summary>
		public static void ExceptChildsFromTheming(Type t)
		{
			GetOrCreate(t).ExceptChilds = true;
		}

		/// <summary>
		/// Registers the own theming method of a control class.
		/// </summary>
		/// <param name="useDefaultApplyColors">false: the method replaces the default colours.</param>
		/// <param name="applyDescendants">false: the child controls are not themed.</param>
		public static void SetCustomTheming(Type t, Action<Control, ApplyColorSchemeArgs> customTheming, bool useDefaultApplyColors = true, bool applyDescendants = true)
		{
			ExceptedTypeInfo info = GetOrCreate(t);
			info.CustomTheming = customTheming;
			info.UseDefaultApplyColors = useDefaultApplyColors;
			info.ApplyDescendants = applyDescendants;
		}

		/// <summary>
		/// As above; applyButtons: the default colours are applied too (buttons of the control).
		/// </summary>
		public static void SetCustomTheming(Type t, Action<Control, ApplyColorSchemeArgs> customTheming, bool? applyButtons, bool applyDescendants = true)
		{
			SetCustomTheming(t, customTheming, applyButtons ?? true, applyDescendants);
		}

		/// <summary>
		/// Registers the own theming method and tool strip renderer of a control class.
		/// </summary>
		/// <param name="methodCalledByBaseClass">true: the default colours are applied as well.</param>
		/// <param name="methodCallsBaseClass">true: the child controls are themed as well.</param>
		public static void SetCustomTheming(Type t, Action<Control, ApplyColorSchemeArgs> customTheming,
			Func<Control, ToolStripRenderer, ToolStripRenderer> customToolstripRenderer, bool methodCalledByBaseClass, bool methodCallsBaseClass)
		{
			SetCustomTheming(t, customTheming, methodCalledByBaseClass, methodCallsBaseClass);
			GetOrCreate(t).CustomToolstripRenderer = customToolstripRenderer;
		}

		/// <summary>
		/// Registers a handler called after a control of the class and its children were themed.
		/// </summary>
		public static void SetCustomThemingCompletedHandler(Type t, Action<Control, ApplyColorSchemeArgs> handler)
		{
			GetOrCreate(t).CompletedHandler = handler;
		}

		/// <summary>
		/// Applies the scheme to the control and its children, following the registrations.
		/// </summary>
		public static void ApplyColorScheme(Control c, ApplyColorSchemeArgs args)
		{
			if (c == null || args == null)
				return;
			ApplyRec(c, args, GetRenderer(args));
		}

		private static ToolStripRenderer GetRenderer(ApplyColorSchemeArgs args)
		{
			// The system scheme keeps the renderers the tool strips have.
			if (args.ColorScheme is SystemColorScheme)
				return null;
			return ThemedToolstripRenderer.Instance(ToolstripModes.MainWindowToolstrip);
		}

		private static void ApplyRec(Control c, ApplyColorSchemeArgs args, ToolStripRenderer renderer)
		{
			ExceptedTypeInfo info = GetExceptedTypeInfo(c.GetType());
			if (info != null && info.CustomToolstripRenderer != null)
				renderer = info.CustomToolstripRenderer(c, renderer);

			if (info == null || !info.ExceptControl)
			{
				if (info == null || info.UseDefaultApplyColors)
					ApplyDefault(c, args, renderer);
				if (info != null && info.CustomTheming != null)
					info.CustomTheming(c, args);
			}

			bool descend = info == null || (!info.ExceptChilds && info.ApplyDescendants);
			if (descend && args.Recursive && !(c is ToolStrip))
			{
				foreach (Control child in c.Controls)
					ApplyRec(child, args, renderer);
			}

			if (info != null && info.CompletedHandler != null)
				info.CompletedHandler(c, args);
		}

		private static void ApplyDefault(Control c, ApplyColorSchemeArgs args, ToolStripRenderer renderer)
		{
			IUIColorScheme s = args.ColorScheme;

			ToolStrip ts = c as ToolStrip;
			if (ts != null)
			{
				if (renderer != null)
					ts.Renderer = renderer;
				if (args.ApplyColors)
				{
					IUIColorSchemeElement e = (ts is MenuStrip) ? s.MenuBar : (ts is StatusStrip) ? s.StatusBar
						: (ts is ToolStripDropDown) ? s.DropDownMenu : s.ToolBar;
					SetColors(c, e);
				}
				return;
			}

			if (args.ApplyFlatStyle)
			{
				IFlatAppearanceSupport fas = c as IFlatAppearanceSupport;
				if (fas != null)
					fas.FlatStyle = FlatStyle.Flat;
			}

			if (!args.ApplyColors)
				return;

			if (c is Form)
				SetColors(c, s.Form);
			else if (c is TextBoxBase || c is ListBox || c is NumericUpDown)
				SetColors(c, s.TextBox);
			else if (c is ComboBox)
				SetColors(c, s.ComboBox);
			else if (c is ButtonBase && !(c is CheckBox) && !(c is RadioButton))
				SetColors(c, s.Button);
			else if (c is TreeView || c is ListView)
				SetColors(c, s.TreeView);
			else if (c is DataGridView)
			{
				DataGridView g = (DataGridView)c;
				g.BackgroundColor = s.Grid.Default.Background;
				g.DefaultCellStyle.BackColor = s.Grid.Default.Background;
				g.DefaultCellStyle.ForeColor = s.Grid.Default.Foreground;
				g.GridColor = s.Grid.BorderColor;
			}
			else if (c is TabPage)
				SetColors(c, s.Tabs);
			else if (c is Splitter)
				SetColors(c, s.Splitter);
			else if (c is LinkLabel)
			{
				LinkLabel ll = (LinkLabel)c;
				ll.LinkColor = s.Link.Default.Foreground;
			}
			else if (c.Parent == null || c is UserControl || c is Panel || c is GroupBox || c is Label || c is CheckBox || c is RadioButton)
			{
				// Plain containers and labels take the control colours; transparent backs stay.
				if (c.BackColor.A == 255)
					c.BackColor = s.Control.Default.Background;
				c.ForeColor = s.Control.Default.Foreground;
			}
		}

		private static void SetColors(Control c, IUIColorSchemeElement e)
		{
			if (e == null)
				return;
			c.BackColor = e.Default.Background;
			c.ForeColor = e.Default.Foreground;
		}
	}
}
