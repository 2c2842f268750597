/*
 * Exports voicemail recordings plus a text summary of the voicemails. ShowAddin picks the
 * VoicemailVM models through a cached cast delegate, takes each one's recording and drops null
 * recordings. It passes the remaining recordings to the base ShowAddin for extraction. It then
 * replaces normalTotalSelectedCount with the recording count and writes
 * PackageEventArgs.IncreaseFile of all voicemails as UTF-8 under extractDirectory. SelectMemory is
 * fixed at 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CoreGraphics;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using merged;

namespace merged
{
	[ComponentStream(1, true, false, 0)]
	internal sealed class ServerType : ClientLayout
	{
		public ServerType()
		{
		}

		public override string DisableComponent
		{
			get
			{
				return MemoryDesigner.PublishResource(27095);
			}
		}

		public override int SelectMemory
		{
			get
			{
				return 1;
			}
		}

		protected override DVMTagAttribute[] UnregisterPane
		{
			get
			{
				return new DVMTagAttribute[]
				{
					ActionLoader.JoinCommand(typeof(VoicemailVM))
				};
			}
		}

		public override void ShowAddin(DataViewModel[] args)
		{
			DataViewModel[] args2 = args;
			AssemblyConverter.ProjectList<VoicemailVM, DataViewModel> projectList;

			if ((projectList = ServerType.Lambdas.userDataHandle) == null)
			{
                projectList = new AssemblyConverter.ProjectList<VoicemailVM, DataViewModel>(ServerType.Lambdas.urlInitialized.DeleteBitmap);
				ServerType.Lambdas.userDataHandle = projectList;
			}

			VoicemailVM[] voicemails = AssemblyConverter.AttachFile<VoicemailVM, DataViewModel>(args2, projectList);

			// Select and Where are lazy, so this pipeline runs once for ToArray below and again
			// for Count.
			IEnumerable<SoundVM> enumerable = voicemails.Select(new Func<VoicemailVM, SoundVM>(ServerType.Lambdas.childOutput ?? (ServerType.Lambdas.childOutput = new Func<VoicemailVM, SoundVM>(ServerType.Lambdas.urlInitialized.AddDomain)))).Where(new Func<SoundVM, bool>(ServerType.Lambdas.idHandle ?? (ServerType.Lambdas.idHandle = new Func<SoundVM, bool>(ServerType.Lambdas.urlInitialized.UncheckEditor))));
			IEnumerable<DataViewModel> args3 = enumerable.ToArray<SoundVM>();
			base.ShowAddin(args3.ToArray<DataViewModel>());
			// Set after the base call, so it replaces any count the base stored; for example, 4
			// voicemails with 3 recordings give 3.
			this.normalTotalSelectedCount = enumerable.Count<SoundVM>();
			// The summary covers every voicemail picked from the input, including those whose
			// recording was null and so not extracted.
			string jsonTxt = PackageEventArgs.IncreaseFile(voicemails);
			FormCollection.PublishResource(Path.Combine(this.extractDirectory, MemoryDesigner.PublishResource(73816)), jsonTxt, Encoding.UTF8);
		}

		[Serializable]
		private sealed class Lambdas
		{
			public static readonly Lambdas urlInitialized;

			public static AssemblyConverter.ProjectList<VoicemailVM, DataViewModel> userDataHandle;

			public static Func<VoicemailVM, SoundVM> childOutput;

			public static Func<SoundVM, bool> idHandle;

			static Lambdas()
			{
				ServerType.Lambdas.urlInitialized = new ServerType.Lambdas();
			}

			internal VoicemailVM DeleteBitmap(DataViewModel model)
			{
				return model as VoicemailVM;
			}

			internal SoundVM AddDomain(VoicemailVM voicemail)
			{
				return voicemail.recording;
			}

			internal bool UncheckEditor(SoundVM sound)
			{
				return sound != null;
			}
		}
	}
}
