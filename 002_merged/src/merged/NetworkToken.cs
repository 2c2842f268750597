/*
 * Holds the application object, two settings objects and two callbacks, and routes actions through
 * a static dispatcher. The dispatcher first invokes each action at once. Every constructor call
 * replaces it for all instances, so the last NetworkToken built decides how ExtractPlugin runs
 * actions.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;
using Newtonsoft.Json;

namespace merged
{
	public sealed class NetworkToken:
		EditorDictionary
	{
		LineSite variableHandle;
		readonly Action checkPageCallback;
		readonly Action uriList;
		NSApplication application;
		ResourceQueue activatorStream;
		AssemblyService assemblyService;
		static ConditionScope<LineLayout> dispatcher = new ConditionScope<LineLayout>(invoker => invoker());

		public NetworkToken (ConditionScope<LineLayout> invoker, NSApplication app, Action checkPage, Action connectLine)
		{
			Application = app;
			// The dispatcher is static, so this replaces it for every caller, not just this
			// instance.
			NetworkToken.dispatcher = invoker;
			updateView = new SolutionAttribute();
			activationView = new PackageSettings();
			checkPageCallback = checkPage;
			uriList = connectLine;
		}

		public LineSite platform
		{
			get { return variableHandle; }
			private set { variableHandle = value; }
		}

		public static void ExtractPlugin (LineLayout action)
		{
			NetworkToken.dispatcher(action);
		}

		public static NSApplication get_ExtractPlugin()
		{
			// The `as` cast yields null when AssistantType.eig.ekk is not a NetworkToken, and
			// reading Application then throws.
			return (AssistantType.eig.ekk as NetworkToken).Application;
		}

		public bool ToggleRegistry ()
		{
			return true;
		}

		public NSApplication Application
		{
			get { return application; }
			private set { application = value; }
		}

		public ResourceQueue updateView
		{
			get { return activatorStream; }
			private set { activatorStream = value; }
		}

		public AssemblyService activationView
		{
			get { return assemblyService; }
			private set { assemblyService = value; }
		}

		public void BuildDisk ()
		{
			// Runs the connectLine callback passed to the constructor, while RemoveDomain runs
			// checkPage.
			uriList();
		}

		public void RemoveDomain ()
		{
			checkPageCallback();
		}
	}
}
