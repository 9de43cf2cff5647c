/*
 * Checks in child application domains that handlers added to ModuleUninitializer run in reverse
 * order when their domain unloads, and that an OpenMPWithMultipleAppdomainsException thrown in
 * another domain is caught as its own type. Each test makes a child domain with this domain's base
 * directory and unloads it at the end.
 */
using System;
using System.Collections.Generic;
using CrtImplementationDetails;
using Xunit;

namespace EcMasterDotNet.Tests
{
	public class AppDomainTests
	{
		// Lives in the test's own domain; the child's handlers report to it while the child unloads.
		public class Recorder : MarshalByRefObject
		{
			public readonly List<string> Calls = new List<string>();
			public void Add(string name) => Calls.Add(name);
		}

		static AppDomain NewDomain(string name) =>
			AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });

		/// <summary>
		/// Runs inside the child: GetData returns a proxy to the parent's Recorder, so each name is
		/// added to the list the test reads.
		/// </summary>
		static void Record(string name) => ((Recorder)AppDomain.CurrentDomain.GetData("recorder")).Add(name);

		static void AddHandlers()
		{
			ModuleUninitializer._ModuleUninitializer.AddHandler((s, e) => Record("first"));
			ModuleUninitializer._ModuleUninitializer.AddHandler((s, e) => Record("second"));
			ModuleUninitializer._ModuleUninitializer.AddHandler((s, e) => Record("third"));
		}

		[Fact]
		public void CleanUpHandlersRunLastAddedFirstWhenTheirDomainUnloads()
		{
			var recorder = new Recorder();
			AppDomain child = NewDomain("unload");
			child.SetData("recorder", recorder);
			child.DoCallBack(AddHandlers);
			// Handlers run only at unload, so nothing may be recorded yet.
			Assert.Empty(recorder.Calls);
			AppDomain.Unload(child);
			// Added first, second, third; run third, second, first.
			Assert.Equal(new[] { "third", "second", "first" }, recorder.Calls);
		}

		static void Throw() => throw new OpenMPWithMultipleAppdomainsException();

		[Fact]
		public void OpenMPExceptionThrownInAnotherDomainArrivesAsItself()
		{
			AppDomain child = NewDomain("throw");
			try
			{
				Assert.Throws<OpenMPWithMultipleAppdomainsException>(() => child.DoCallBack(Throw));
			}
			finally
			{
				AppDomain.Unload(child);
			}
		}
	}
}
