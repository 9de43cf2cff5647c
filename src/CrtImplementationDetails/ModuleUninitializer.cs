/*
 * Keeps one shared stack of EventHandler callbacks and calls them all when the current AppDomain
 * unloads or the process exits. The static constructor builds the lock and the single instance,
 * whose private constructor subscribes one method to both events. AddHandler pushes under the
 * shared lock, and the unload method enumerates under that same lock, so registrations and
 * callbacks never overlap.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace CrtImplementationDetails
{
	internal class ModuleUninitializer : Stack
	{
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				// The ref lockTaken tells the finally block whether the lock was really taken, so Exit
				// is never called without it.
				Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
				// Prepares the handler now, ahead of the constrained region it runs in at unload.
				RuntimeHelpers.PrepareDelegate(handler);
				base.Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			ModuleUninitializer.@lock = new object();
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
		}

		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler unloadHandler = new EventHandler(this.SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += unloadHandler;
			AppDomain.CurrentDomain.ProcessExit += unloadHandler;
		}

		[SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(ModuleUninitializer.@lock, ref lockTaken);
				// Stack enumeration starts at the top, so the last handler added runs first, and
				// nothing is popped.
				foreach (EventHandler handler in this)
				{
					// A throwing handler skips the remaining ones, but finally still releases the
					// lock.
					handler(source, arguments);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(ModuleUninitializer.@lock);
				}
			}
		}
	}
}
