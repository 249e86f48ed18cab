using System;
using System.Windows.Forms;
using System.Threading;
using BriveVik.Common.Logging;
using BriveVik.WinApi;

namespace BriveVik.Common.Threading
{
    /// <summary>
    /// Runs delegates on the thread that created its hidden control, the first thread that touches
    /// Instance.
    /// </summary>
    public sealed class Invoker : MarshalByRefObject
	{
		private static Invoker _Invoker;
		private readonly Control Control = new Control();

		private Invoker()
		{
			Control.CreateControl();
			// Reading Handle forces the window handle to exist, which Invoke and InvokeRequired
			// need.
			var first = Control.Handle;
		}

		private static Invoker Instance
		{
			get
			{
				// Lazy creation is not synchronised; the first access should happen on the UI
				// thread.
				if (_Invoker == null)
				{
					_Invoker = new Invoker();
				}

				return _Invoker;
			}
		}

		private static TResult InvokeFunc<TResult>(Func<TResult> method)
		{
			if (InvokeRequired == false)
			{
				return method();
			}

			Exception savedException = null;

			// Exceptions are caught on the UI thread and rethrown on the caller as InvokeException
			// with the original as inner exception.
			Func<Object> invoker = () =>
				{
					try
					{
						return method();
					}
					catch (Exception ex)
					{
						savedException = ex;
						return null;
					}
				};


			object x = Instance.Control.Invoke(invoker);

			if (savedException != null)
				throw new InvokeException(savedException);

			return (TResult)x;
		}

		private static void InvokeAction(Action action)
		{
			if (InvokeRequired == false)
			{
				action();
				return;
			}

			Exception savedException = null;

			Action invoker = () =>
			{
				try
				{
					action();
					return;
				}
				catch (Exception ex)
				{
					savedException = ex;
				}
			};


			Instance.Control.Invoke(invoker);

			if (savedException != null)
				throw new InvokeException(savedException);

		}

		private static void BeginInvokeAction(Action method)
		{
			Action invoker = () =>
			{
				try
				{
					method();
				}
				catch (Exception ex)
				{
					"Invoker.BeginInvokeAction".TraceError(ex);
				}
			};

			// Fire-and-forget: exceptions are only traced, never returned to the caller.
			Instance.Control.BeginInvoke(invoker);
		}

		public static void Invoke(Action method)
		{
			InvokeAction(method);
		}

		public static void BeginInvoke(Action method)
		{
			BeginInvokeAction(method);
		}

		public static TResult Invoke<TResult>(Func<TResult> method)
		{
			return InvokeFunc(method);
		}

		public static Boolean InvokeRequired
		{
			get
			{
				bool r = Instance.Control.InvokeRequired;
				return r;
			}
		}

		public class InvokeException : Exception
		{
			public InvokeException(Exception innerException) : base(innerException.Message, innerException) { }
		}

		/// <summary>
		/// Führt den Invoke durch falls erforderlich oder aber den direkten Aufruf wenn möglich.
		/// Diese Methodde kann verwendet werden um z.B. ganz unten z.B. für EventHandler aufrufe sicher zu sein dass die 
		/// Threadanforderungen beachtet werden. Leider ist diese Methode nicht performant genug, da man vor dem Aufruf prinzipiel schon einen Invoke muss.
		/// <!-- Insbesondere beim Aufruf von ConvertToString vom TypeConverter wird leider die Threadanforderung nicht beachtet.-->
		/// http://support.microsoft.com/default.aspx?scid=kb;en-us;321263
		/// </summary>
		/// <param name="handler">Der Delegate die Aufgerufen werden soll.</param>
		/// <param name="sender">Der Sender des Events.</param>
		/// <param name="args">Die Eventargs die an den Delegat übergeben werden sollen.</param>
		public static void InvokeEvent( System.MulticastDelegate handler, Object sender, EventArgs args )
		{
			if ( handler == null )
				return;

			try
			{
				// When SendMessage is blocked, handlers run on a thread-pool thread instead, and
				// errors are only traced.
				if ( !Win32.IsSendMessageBlocked() )
					handler.DynamicInvoke( sender, args );
				else
					ThreadPool.QueueUserWorkItem( delegate( object o ) 
					{
						try
						{
							handler.DynamicInvoke( sender, args );
						}
						catch ( Exception ex )
						{
							ex.TraceError();
						}
					} );
			}
			catch ( Exception ex )
			{
				ex.TraceError();
			}
		}
        /// <summary>
        /// Invoker check. This method throws an InvalidOperationException if we are doing invokes.
        /// </summary>
        public static void Check()
        {
            // Throws when called off the thread that owns the hidden control.
            if (InvokeRequired)
                throw new InvalidOperationException("CrossThreadException");
        }
	}
}
