/*
 * Submits a polls request through a BuilderDictionary, then polls the created job's status URL
 * (VIDEO_ANALYSIS plus the job ID) once a second until it reports complete. AddDomain waits up to
 * 60 seconds and returns one integer read from the first result, while DeleteBitmap goes through
 * LoadActivity and merges the objects from every result download into one list. Result downloads
 * start as soon as a status reply lists them, and each successful download's task ID is then
 * passed to the handler's UncheckQueue. Status replies are deserialized into the nested Response
 * type, whose State turns unknown status strings into Processing so polling goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace merged
{
    internal sealed class BuilderInfo
    {
        /// <summary>
        /// Shared by every method here for posting, fetching, building status URLs and the
        /// UncheckQueue calls.
        /// </summary>
        private BuilderDictionary RequestHandler { get; set; }


        public BuilderInfo(BuilderDictionary RequestHandler) =>
            this.RequestHandler = RequestHandler;

        /// <summary>
        /// Posts polls under type POLLS and keeps only the ID of the created job. DeleteBitmap and
        /// AddDomain both start here.
        /// </summary>
        public async Task<String> QuoteBookmark(BuilderInfo.Request polls, CancellationToken cancellationToken)
        {
            String ID = (await this.RequestHandler.QuoteBookmark<BuilderInfo.Response>(BuilderDictionary.Type.POLLS, polls, cancellationToken)).ID;
                                      
            return ID;
        }

        /// <summary>
        /// Creates the job, then collects all its result objects through LoadActivity, which has no
        /// 60-second limit.
        /// </summary>
        public async Task<IEnumerable<JObject>> DeleteBitmap(BuilderInfo.Request polls, CancellationToken cancellationToken)
        {
            String ID = await this.QuoteBookmark(polls, cancellationToken);
 
            return await LoadActivity(this.RequestHandler.AddDomain(Resources.VIDEO_ANALYSIS + ID), cancellationToken);
        }

        /// <summary>
        /// Creates the job and waits for its single numeric result through UncheckEditor.
        /// </summary>
        public async Task<int> AddDomain(BuilderInfo.Request polls, CancellationToken cancellationToken)
        {
            String ID = await this.QuoteBookmark(polls, cancellationToken);
 
            return await this.UncheckEditor(ID, cancellationToken);
        }

        /// <summary>
        /// Request is a job ID, not a Request object; the status URL is built from it once and
        /// fetched on each pass.
        /// </summary>
        public async Task<int> UncheckEditor(string Request, CancellationToken cancellationToken)
        {
            // The 60-second limit is checked only at the top of each pass, so a slow fetch or the
            // one-second delay can run past it.
            var TIMER_TIMEOUT = System.Diagnostics.Stopwatch.StartNew();
            
            String response;

            String URL = this.RequestHandler.AddDomain(Resources.VIDEO_ANALYSIS + Request);
            
            while (TIMER_TIMEOUT.Elapsed <= TimeSpan.FromSeconds(60))
            {
                response = await this.RequestHandler.UncheckEditor(URL, cancellationToken);

                var Response = JsonConvert.DeserializeObject<BuilderInfo.Response>(response);
                // Publishes the pending, processing, succeeded and failed counts on every poll.
                PluginProvider.PublishResource.DeleteBitmap(Resources.ANALYZING_VIDEO, Response.Tasks_Pending.Count, Response.Tasks_Processing.Count, Response.Tasks_Succeeded.Count, Response.Tasks_Failed.Count);

                switch (Response.State)
                {
                    case BuilderInfo.Response.states.Complete:
                        // A complete job with any failed task is an error: ERROR_ANALYZING is
                        // published and the raw status JSON is handed to
                        // ConditionStream.QuoteBookmark to build the thrown exception.
                        if (Response.Tasks_Failed.Count > 0)
                        {
                            PluginProvider.PublishResource.DeleteBitmap(Resources.ERROR_ANALYZING);
                            throw ConditionStream.QuoteBookmark(response);
                        }

                        // Only the first result entry is fetched; its reply must hold a value
                        // under SUCCESSFUL then AUTOINCREMENT that casts to int.
                        response = await this.RequestHandler.UncheckEditor(Response.Results.Data[0].URL, cancellationToken);

                        int VideoID = (int)JObject.Parse(response)[Resources.SUCCESSFUL][Resources.AUTOINCREMENT];

                        // The task is released only after the value was read, so a failed parse or
                        // cast throws before this call.
                        RequestHandler.UncheckQueue(Response.Results.Data[0].TaskID);

                        return VideoID;

                    // Pending, Processing and any unrecognised state all land here and retry after
                    // one second.
                    default:
                        await Task.Delay(1000);
                        break;
                }
            }

            // Reached when 60 seconds pass without a complete state.
            throw ServerStack.AddDomain(StoreInfo.codes.TASK_TIMEOUT, null, null, false);
        }

        public async Task<IEnumerable<JObject>> LoadActivity(String URL, CancellationToken cancellationToken)
        {
            // Cleared only by a complete reply; Pending matches no case below, so it just waits
            // and polls again.
            var continueCheck = true;
            var output = new List<JObject>();

            // Holds every fetch started across all polls; the same list is passed through
            // UncheckQueue and read after the loop.
            var tasks = new List<Task<string>>();

            do
            {
                String response =  await RequestHandler.UncheckEditor(URL, cancellationToken);

                var Response = JsonConvert.DeserializeObject<BuilderInfo.Response>(response);

                PluginProvider.PublishResource.DeleteBitmap(Resources.QUEUEING_REQUESTS, Response.Tasks_Pending.Count, Response.Tasks_Processing.Count, Response.Tasks_Succeeded.Count, Response.Tasks_Failed.Count);

                switch (Response.State)
                {
                    case BuilderInfo.Response.states.Processing:

                        // Every entry in the current Data is started on each processing poll,
                        // before the job completes.
                        tasks = UncheckQueue(Response.Results.Data, tasks, cancellationToken);
                        
                        break;

                    case BuilderInfo.Response.states.Complete:
                        // Same failure rule as UncheckEditor, but ERROR_QUEUE is published.
                        if (Response.Tasks_Failed.Count > 0)
                        {
                            PluginProvider.PublishResource.DeleteBitmap(Resources.ERROR_QUEUE);
                            throw ConditionStream.QuoteBookmark(response);
                        }

                        // Starts fetches for the entries in the final reply.
                        tasks = UncheckQueue(Response.Results.Data, tasks, cancellationToken);

                        continueCheck = false;
                        break;
                }
                
                // The delay is skipped once complete so results are read at once.
                if (continueCheck)
                    await Task.Delay(1000);


            } while (continueCheck);

            // Results are joined in the order their fetches started, not the order they finished.
            // task.Result blocks until each fetch ends and rethrows a failed one wrapped in an
            // AggregateException. For example, replies with 3 and 2 objects give a list of 5.
            foreach (var task in tasks)
            {
                // Each fetched reply must have a JSON array under SOURCE_OBJECT.
                var read = ((JArray)JObject.Parse(task.Result)[Resources.SOURCE_OBJECT]).ToObject<List<JObject>>();

                var union = output.Concat(read).ToList();

                output = union;
            }

            return output;
        }
        
        /// <summary>
        /// Starts one fetch per entry without awaiting it, adds it to the given list and returns
        /// that same list.
        /// </summary>
        private List<Task<string>> UncheckQueue(List<PageConverter.ResponseData> resultstask, List<Task<string>> tasks, CancellationToken cancellationToken)
        {
            foreach (PageConverter.ResponseData result in resultstask)
            {
                var task = this.RequestHandler.UncheckEditor(result.URL, cancellationToken);

                // Releases the entry's task only if the fetch ran to completion; the continuation
                // is not awaited, so it may still be running when LoadActivity returns.
                var continuewith = task.ContinueWith(_ =>
                {
                    this.RequestHandler.UncheckQueue(result.TaskID);
                }, TaskContinuationOptions.OnlyOnRanToCompletion);

                tasks.Add(task);
            }

            return tasks;
        }

        /// <summary>
        /// Body posted by QuoteBookmark: session, source and a payload dictionary.
        /// </summary>
        public sealed class Request
        {
            public Dictionary<string, object> payload = new Dictionary<string, object>();

            /// <summary>
            /// The given payload replaces the default empty dictionary, so a null argument leaves
            /// payload null.
            /// </summary>
            public Request(string session, string source, Dictionary<string, object> payload) =>
                (this.session, this.source, this.payload) = (session, source, payload);

            public string session { get; set; }

            public string source { get; set; }
        }

        public sealed class Response
        {
            public string Resource = Resources.RESOURCE;

            /// <summary>
            /// Parameter names follow the status JSON field names so Json.NET can bind the reply
            /// through this constructor; errors and subscription may be absent.
            /// </summary>
            public Response(String id, String organisation, String resource, String key, String user, String source, String session, String state, List<String> tasks_succeeded, List<String> tasks_pending, List<String> tasks_processing, List<String> tasks_failed, List<String> tasks_suspended, object results, String date_created, string date_started, string date_completed, String error, JObject errors = null, String subscription = null)
            {
                ID = id;
                Organisation = organisation;
                Key = key;
                User = user;
                Source = source;
                Session = session;
                Subscription = subscription;
                state_string = state;
                // The errors object is serialized back to text and parsed into ErrorsData; a
                // missing value stays null.
                Errors = (errors == null) ? null : JsonConvert.DeserializeObject<ErrorsData>(errors.ToString());
                Tasks_Pending = tasks_pending;
                Tasks_Processing = tasks_processing;
                Tasks_Succeeded = tasks_succeeded;
                Tasks_Failed = tasks_failed;
                Tasks_Suspended = tasks_suspended;
                // results is reparsed the same way into PageConverter.Result, whose Data entries
                // supply the URL and TaskID used by the polling methods.
                Results = JsonConvert.DeserializeObject<PageConverter.Result>(results.ToString());
                ErrorReason = error;
                Date_Created = date_created;
                Date_Started = date_started;
                Date_Completed = date_completed;
            }

            public String ID { get; }

            public String Organisation { get; }

            public String Key { get; }

            public String User { get; }

            public String Source { get; }

            public String Session { get; }

            public String Subscription { get; }

            public String state_string { get; }

            public ErrorsData Errors { get; }

            /// <summary>
            /// Maps the status string to states; a null or unrecognised value becomes Processing,
            /// so callers keep polling rather than stop.
            /// </summary>
            public states State 
                => state_string switch
                { 
                    Resources.STATE_PENDING => states.Pending, 
                    Resources.STATE_PROCESSING => states.Processing, 
                    Resources.STATE_COMPLETE => states.Complete, 
                    _ => states.Processing 
                }; 


            public List<String> Tasks_Pending { get; }
            public List<String> Tasks_Processing { get; }
            public List<String> Tasks_Succeeded { get; }
            public List<String> Tasks_Failed { get; }
            public List<String> Tasks_Suspended { get; }

            internal PageConverter.Result Results { get; }

            public String Date_Created { get; }
            public String Date_Started { get; }
            public String Date_Completed { get; }
            public String ErrorReason { get; }


            /// <summary>
            /// A page of task errors with paging fields.
            /// </summary>
            public sealed class ErrorsData
            {
                public ErrorsData(List<ErrorInfo> data, String resource, bool has_more, String total_count, String url)
                {
                    Data = data;
                    Resource = resource;
                    Has_More = has_more;
                    // total_count arrives as a string; a non-numeric value throws FormatException
                    // and null throws ArgumentNullException, failing the whole deserialization.
                    Total_Count = int.Parse(total_count);
                    URL = url;
                }

                public List<ErrorInfo> Data { get; }

                public String Resource { get; }

                public bool Has_More { get; }

                public int Total_Count { get; }

                public String URL { get; }

                public sealed class ErrorInfo
                {
                    public ErrorInfo(String id, String resource, String task, String target_Type, String target, String date_Created, String type)
                    {
                        ID = id;
                        Resource = resource;
                        Task = task;
                        Target_Type = target_Type;
                        Target = target;
                        Date_created = date_Created;
                        Type = type;
                    }

                    public String ID { get; }

                    public String Resource { get; }

                    public String Task { get; }

                    public String Target_Type { get; }

                    public String Target { get; }

                    public String Date_created { get; }

                    public String Type { get; }
                }
            }

            /// <summary>
            /// Only Complete ends polling; Pending and Processing both lead to another poll.
            /// </summary>
            public enum states
            {
                Pending = 0,
                Processing = 1,
                Complete = 2,
            }
        }
    }
}
