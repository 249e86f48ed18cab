/*
 * Scans the loaded assemblies that are neither in the GAC nor dynamic. It creates an instance of
 * each exported type that the subclass filter accepts, checks forms for Accept and Cancel buttons,
 * and disposes each instance. Problems go into a log. Progress and cancellation pass through the
 * optional Document. The result is either an "all fine" message or a log dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.Doc;
using Log = BriveVik.Common.Logging.CommandLog.Log;
using LogItem = BriveVik.Common.Logging.CommandLog.LogItem;
using LogItemTypes = BriveVik.Common.Logging.CommandLog.LogItemTypes;
using DlgLog = BriveVik.Common.Logging.CommandLog.DlgLog;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.Diagnostics.Commands
	{
	abstract class CommandCheckClasses : Command
		{
		public EMDocument Document { get; set; }
		public CommandCheckClasses(string text) : base(text) { }

		protected abstract string GetTitle();
		protected abstract string GetDescription();
		protected abstract bool ObserveType(Type t);
		protected virtual void Action(Type t)
			{
			object o = Activator.CreateInstance(t);
			if (o is IDisposable) ((IDisposable)o).Dispose();
			}

		protected virtual bool ObserveAssembly(System.Reflection.Assembly a)
			{
			return !a.GlobalAssemblyCache && !a.IsDynamic;
			}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
			{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();

			Log log = new Log();
			log.Titel = GetTitle();
			log.Description = GetDescription();
			Type ct = typeof(Control);

			ProgressEventArgs es = new ProgressEventArgs(this, string.Empty);

			int max = assemblies.Count();
			int counta = 0;

			foreach (var a in assemblies)
				{
				// Post-increment gives the share of assemblies finished before this one; with 4
				// assemblies, the third reports 2 * 100 / 4 = 50.
				float percenta = (counta++) * 100F / max;
				float percentb = ((counta) * 100F / max);

				if (ObserveAssembly(a))
					{
					es.Text = a.FullName;
					es.Percent = percenta;

					Document?.SomeProgressChanged(this, es);
					// A progress handler can set Cancel to stop the scan; Document is optional, so
					// without it the scan always runs to the end.
					if (es.Cancel) break;

					Type[] types = null;
					try
						{
						// GetExportedTypes can throw for assemblies whose types fail to load; the
						// failure is logged as information and the assembly is skipped.
						types = a.GetExportedTypes();
						}
					catch (System.Exception exc)
						{
						LogItem li = new LogItem(null, a.FullName, exc.Message, LogItemTypes.Information);
						log.Add(li);
						}

					if (types != null)
						{
						foreach (Type t in types)
							{
							if (ObserveType(t))
								{
								es.Text = t.FullName;
								Document?.SomeProgressChanged(this, es);
								// This break leaves only the type loop. Cancel stays set, so the
								// check before the next observed assembly ends the outer loop.
								if (es.Cancel) break;

								try
									{
									object o = Activator.CreateInstance(t);

									Control c = o as Control;
									// Only holds when ObserveType accepts Control subclasses
									// alone, as the dialog test does.
									TraceHelper.Assert(c != null);

									if (o is Form)
										{
										Form f = o as Form;
										if (f.AcceptButton == null)
											{
											LogItem li = new LogItem(null, t.AssemblyQualifiedName, "Dialog " + f.GetType().Name + "(" + f.Text + ") hat keinen AcceptButton)", LogItemTypes.Information);
											log.Add(li);
											}

										if (f.CancelButton == null)
											{
											LogItem li = new LogItem(null, t.AssemblyQualifiedName, "Dialog " + f.GetType().Name + "(" + f.Text + ") hat keinen CancelButton)", LogItemTypes.Information);
											log.Add(li);
											}
										}
									// Disposing right away releases the window resources of every
									// form and control the scan creates.
									if (o is IDisposable) ((IDisposable)o).Dispose();
									}
								catch (MissingMethodException)
									{
									LogItem li = new LogItem(null, t.AssemblyQualifiedName, "Typ kann nicht erzeugt werden (kein parameterloser Konstruktor vorhanden)", LogItemTypes.Information);
									log.Add(li);
									}
								catch (System.Exception exc)
									{
									LogItem li = new LogItem(null, t.AssemblyQualifiedName, exc.Message, LogItemTypes.Error);
									log.Add(li);
									}
								}
							}
						}
					}
				}
			if (log.IsEmpty())
				{
				MessageBox.Show(executeArgs.GetParentWindow(), "Alles in Ordnung");
				}
			else
				{
				DlgLog dlg = new DlgLog(log);
				dlg.ShowDialog(executeArgs.GetParentWindow());
				dlg.Dispose();
				}
			}
		}

	class CommandDialogeTesten : CommandCheckClasses
		{
		/// <summary>
		/// IsSubclassOf excludes Control itself, so only derived controls and forms get created.
		/// </summary>
		Type BaseType = typeof(Control);
		public CommandDialogeTesten() : base("Dialoge testen") { }

		protected override string GetTitle() { return "Dialoge testen"; }
		protected override string GetDescription() { return "Erstellt eine Instanz von allen Dialogen"; }
		protected override bool ObserveType(Type t) { return t.IsSubclassOf(BaseType); }
		}
	}
