using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using norbera.provider;
using Newtonsoft.Json.Linq;

namespace merged
{
  internal sealed class ConditionAttribute : BuilderContext {
    private readonly ComponentEventArgs deviceClient;

		private readonly TaskCompletionSource<Dictionary<string, DeploymentEventArgs>> filesSource =
		new TaskCompletionSource<Dictionary<string, DeploymentEventArgs>>();
		private PluginDesigner fileService;
		private bool isLoading;

		public ConditionAttribute(PathSettings device, ComponentEventArgs client) : base(device, new GroupLayout()) {
			deviceClient = client;
			((GroupLayout) userDataHandle).filesProvider = WaitForFiles;
		}

    readonly static (string, bool)[] sourceFolders = {
	    (MemoryDesigner.PublishResource(30834), true),
	    (MemoryDesigner.PublishResource(30717), true),
	    (MemoryDesigner.PublishResource(30726), false),
	    (MemoryDesigner.PublishResource(65919), true),
	    (MemoryDesigner.PublishResource(65952), true),
	    (MemoryDesigner.PublishResource(65999), true),
	    (MemoryDesigner.PublishResource(66056), true),
    };

    protected override LineToken UncheckQueue() {
      return LineToken.userDataHandle;
    }

    protected override void UpdateMethod() {
      childOutput.JoinSelection<ImageVM>(OptionsEventArgs.valuesLength);
      childOutput.JoinSelection<VideoVM>(OptionsEventArgs.previousFont);
      childOutput.JoinSelection<RecordingVM>(OptionsEventArgs.lastTimer);
    }

    public void UpdateFunction(CancellationToken token) {
      // The client is attached once; later calls reuse the same service.
      if (fileService != null) return;
      fileService = deviceClient.AttachClient(token);
    }

    public void JoinSelection(CancellationToken token) {
      // isLoading stops a second load from starting while one is running, because filesSource can
      // be completed only once.
      if (get_CloseConfig() || isLoading) return;
      isLoading = true;
      UpdateFunction(token);
       var info = new Dictionary<string, DeploymentEventArgs>();
       foreach (var msg in sourceFolders) {
         string query = msg.Item1;
         bool v = msg.Item2;
         try {
           var bookmarkManager = fileService.JoinCommand(query, v, token);
           if (bookmarkManager == null) continue;
           foreach (var key in bookmarkManager) {
             // Entries are keyed by the hex form of their path, so a path seen in two folders
             // keeps only the entry found last.
             info[ToHexKey(key.get_Path())] = key;
           }
         }
         catch (USB.AFCException ex) {
           // A folder that does not exist on the device is skipped; any other device error fails
           // the whole load.
           if (ex.ErrorCode == USB.AFCError.ObjectNotFound) continue;
           // Faulting the task releases anything blocked in WaitForFiles, which then throws
           // instead of waiting forever.
           filesSource.SetException(ex);
           isLoading = false;
           throw;
         }
         catch (Exception ex) {
           filesSource.SetException(ex);
           isLoading = false;
           throw;
         }
       }
       // The map is published only after every folder has been read, so readers never see a
       // partial list.
       filesSource.SetResult(info);
      isLoading = false;
    }

    public bool get_CloseConfig() {
      return norbera.provider.MenuEventArgs.IncreaseFile(filesSource.Task);
    }

    /// <summary>
    /// BitConverter.ToString writes each byte as two uppercase hex digits joined by hyphens, so
    /// "AB" becomes "41-42" before the replace and lowercasing. The bytes come from
    /// Encoding.Default, so the key depends on that encoding.
    /// </summary>
    static string ToHexKey(string a) {
      return BitConverter.ToString(Encoding.Default.GetBytes(a))
        .Replace(MemoryDesigner.PublishResource(22414), string.Empty).ToLower();
    }

    public override ConditionSet TestBuilder(string name) {
      var item = userDataHandle.Sort(name);
      if (item is GroupLayout.TemplateProvider file) {
        return new GroupLayout.ToolbarStream(file, urlInitialized.attributes);
      }

      if (item is LineStack dir) {
        return dir.ReduceEmulator(urlInitialized.attributes);
      }

      return null;
    }

    public override IEnumerable<JObject> DisposePackage(string a, bool b, CancellationToken c) {
      return base.DisposePackage(a, b, c);
    }

    public override int NavigateDisk(string a, bool b, CancellationToken c) {
      return base.NavigateDisk(a, b, c);
    }

    Dictionary<string, DeploymentEventArgs> WaitForFiles() {
      // Blocks the calling thread until JoinSelection completes the task; if loading failed, this
      // throws.
      filesSource.Task.Wait();
      return filesSource.Task.Result;
    }

    sealed class GroupLayout : AddinDictionary {
		public Func<Dictionary<string, DeploymentEventArgs>> filesProvider;
      public GroupLayout() { }
			   Dictionary<string, DeploymentEventArgs> GetFiles() {
      return filesProvider();
    }
    Func<string, object> resolver;

    public Func<string, object> back_resolve {
      get { return resolver; }
      set { resolver = value; }
    }

    public byte[] SplitNetwork(string path, string thumbnail) {
      return Encoding.UTF8.GetBytes(thumbnail);
    }

    public DomainInfo Sort(string path) {
      // A stream from the resolver is only a probe that the path exists, so it is closed at once
      // and a new one is opened each time the factory runs.
      if (back_resolve?.Invoke(path) is Stream cache)
      {
        cache.Dispose();
        return new LineStack(new ProjectStack(() => back_resolve(path) as Stream),
          path);
      }

      var info = FindFile(path);
      return info == null ? null : new TemplateProvider(info);
    }

    public DomainInfo Sort(string _, string path) {
      return Sort(path);
    }

    public IEnumerable<DomainInfo> ClearOutline() {
      var files = GetFiles();
      var dir = files.Values;
      foreach (var eachFile in dir) {
        Bookmark info = eachFile.get_Info();
        // Only entries whose idHandle is zero are listed.
        if (info.idHandle != 0)
          continue;
        yield return new TemplateProvider(eachFile);
      }
    }

    DeploymentEventArgs FindFile(string path) {
      var files = GetFiles();
      if (files.ContainsKey(path)) return files[path];
      // Callers may pass either a device path or a key built by ToHexKey; the map itself holds
      // only hex keys.
      var key = ToHexKey(path);
      if (files.ContainsKey(key)) return files[key];
      return null;
    }

    public sealed class TemplateProvider : DomainInfo {
      public readonly DeploymentEventArgs lastTimer;

      public TemplateProvider(DeploymentEventArgs lastTimer) {
        this.lastTimer = lastTimer;
      }

      public string Path {
        get { return lastTimer.get_Path(); }
      }

		string DomainInfo.Domain => "";

      	public DateTime DeleteBuilder {
		  get { return lastTimer.get_Info().childOutput; }
      }

      public Task<Stream> DeployProcess(CancellationToken token) {
        var task = Task.Run(() => {
          var stream = lastTimer.QuoteBookmark(token);
          // Checked after the open call returns, so a request cancelled meanwhile ends as
          // cancelled rather than handing back a stream.
          token.ThrowIfCancellationRequested();
          return stream;
        });

        return task;
      }

      public bool ResolveProject(string filename, CancellationToken token) {
        using (var inputStream = lastTimer.QuoteBookmark(token)) {
          token.ThrowIfCancellationRequested();
          // FileMode.Create overwrites any existing file. Failures surface as exceptions, so the
          // method never returns false.
          using (var destStream = new System.IO.FileStream(filename, FileMode.Create)) {
            inputStream.CopyTo(destStream);
          }
        }

        return true;
      }
    }

		public sealed class ToolbarStream : IconService, ConditionSet {
		  readonly TemplateProvider source;
		  DirectoryFactory attributes;
		  string manifestHash;
		  ulong size;
		  int mode;
		  DateTime lastModifiedValue;
		  string nameValue;
		  string itemPathValue;
		  string domainValue;
		  string pathOnDisk;

		  public ToolbarStream(TemplateProvider info, DirectoryFactory b) {
			source = info;
			Attributes = b;
			// Uses the same key as the file map, so ManifestHash can be fed straight back to
			// FindFile.
			ManifestHash = ToHexKey(info.Path);
			Size = (ulong) info.lastTimer.get_Info().urlInitialized;
			Mode = 0;
			lastModified = source.DeleteBuilder;
			name = System.IO.Path.GetFileName(info.Path);
			itemPath = info.Path;
			domain = "";
		  }

		  public DirectoryFactory Attributes {
			get { return attributes; }
			set { attributes = value; }
		  }

		  public string ManifestHash {
			get { return manifestHash; }
			set { manifestHash = value; }
		  }

		  public ulong Size {
			get { return size; }
			set { size = value; }
		  }

		  public int Mode {
			get { return mode; }
			set { mode = value; }
		  }

		  public DateTime lastModified {
			get { return lastModifiedValue; }
			set { lastModifiedValue = value; }
		  }

		  public string name {
			get { return nameValue; }
			set { nameValue = value; }
		  }

		  public string itemPath {
			get { return itemPathValue; }
			set { itemPathValue = value; }
		  }

		  public string domain {
			get { return domainValue; }
			set { domainValue = value; }
		  }

		  public string PathOnDisk {
			get { return pathOnDisk; }
			set { pathOnDisk = value; }
		  }

		  public Task<Stream> OpenServer(CancellationToken token) {
			return source.DeployProcess(token);
		  }

		  public async Task RegisterDisk(string local, CancellationToken token) {
			using (var stream = await source.DeployProcess(token)) {
			  token.ThrowIfCancellationRequested();
			  // Overwrites an existing file at the local path.
			  using (var destStream = new System.IO.FileStream(local, FileMode.Create)) {
			    await stream.CopyToAsync(destStream);
			  }
			}
		  }
		}
	  }
  }

  #region Bookmark Browser

  public sealed class ProcessEditor : AspectResolver<BrowserHistory, MethodContext> {
    public ProcessEditor() {}

    protected override MethodContext UncheckQueue(int index,
                                                           BrowserHistory source) {
      return new MethodContext(index, source);
    }

    protected override bool UpdateMethod(MethodContext data,
                                                DateTime begin,
                                                DateTime end) {
      // Only the calendar day counts and both ends are inclusive: a visit at 08:00 on the 3rd
      // falls within a range from 23:00 on the 3rd to the 5th.
      return data.Source.VisitDateTime.Date >= begin.Date &&
             data.Source.VisitDateTime.Date <= end.Date;
    }

    protected override bool TestBuilder(MethodContext data,
                                              string searchPattern) {
      // Matching ignores case and checks title or address. An empty or missing field never
      // matches, and an empty pattern matches any non-empty field.
      bool isTitleMatch = false;
      bool isURLMatch = false;
      if (!string.IsNullOrEmpty(data.Title))
        isTitleMatch = data.Title.ToLower()
          .Contains(searchPattern.ToLower());

      if (!string.IsNullOrEmpty(data.Url))
        isURLMatch = data.Url.ToLower()
          .Contains(searchPattern.ToLower());

      return isTitleMatch || isURLMatch;
    }

    protected override bool DisposePackage(MethodContext data,
                                               DateTime searchDate) {
      // Matches visits on the same calendar day, whatever the time.
      return data.Source.VisitDateTime.Date.Equals(searchDate.Date);
    }
  }


  #endregion
}
