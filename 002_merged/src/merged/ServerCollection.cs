/*
 * Sends one HTTP request through HttpWebRequest and packs the reply's status code, headers and
 * body into a NodeInfo. Replies with error statuses are returned like any other reply. The class
 * also offers helpers that run an action on a new thread and pause the current one. Trace starts
 * as a PluginSerializer.
 */
using System.Net;

namespace merged {
    
    public sealed class ServerCollection : MenuItemOptions
    {
        DockingPaneAttribute trace;
        System.Threading.Thread worker;

        public ServerCollection()
        {
            Trace = new PluginSerializer();
        }

        public DockingPaneAttribute Trace
        {
            get { return this.trace; }
            set { this.trace = value; }
        }

        /// <summary>
        /// Maps each of three IconDictionary values to a method string looked up through
        /// MenuScope.ResolveTextFile; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        static string GetMethodName(IconDictionary method)
        {
            switch (method)
            {
                case IconDictionary.nextLine:
                    return MenuScope.ResolveTextFile(2366);
                case IconDictionary.lastNode:
                    return MenuScope.ResolveTextFile(2260);
                case IconDictionary.currentLog:
                    return MenuScope.ResolveTextFile(335753);
                default:
                    throw new System.ArgumentOutOfRangeException("method");
            }
        }
        
        public NodeInfo EditProject(string urlpath, byte[] requestData, System.Collections.Generic.Dictionary<string, string> headers, IconDictionary method)
        {
			HttpWebRequest editmodel = (HttpWebRequest)HttpWebRequest.Create(new System.Uri(urlpath));
            editmodel.Method = GetMethodName(method);
            editmodel.PreAuthenticate = true;
            
            foreach (var header in headers)
            {
                StubDesigner.ResolveTextFile(editmodel, header.Key, header.Value);
            }
            
			// Only lastNode and currentLog write a body; for nextLine requestData is never read.
			if (method == IconDictionary.lastNode || method == IconDictionary.currentLog)
            {
            	using (var streamWriter = editmodel.GetRequestStream())
				{
					streamWriter.Write(requestData, 0, requestData.Length);
				}
            }
            
			WebResponse response = null;
			try
			{
			    response = editmodel.GetResponse();
			}
			catch (WebException ex)
			{
			    // A WebException that carries an HttpWebResponse, such as a 404 reply, is kept as
			    // the response so the caller still gets its status, headers and body; failures
			    // without one are rethrown.
			    if (ex.Response is HttpWebResponse)
			        response = ex.Response;
			    else
			        throw;
			}
			
			if(response is HttpWebResponse) {
	            HttpWebResponse httpResponse = response as HttpWebResponse;
	            int statusCode = (int)httpResponse.StatusCode;
	            
	            var responseHeaders = new System.Collections.Generic.Dictionary<string, string>();
				foreach (var key in httpResponse.Headers.AllKeys)
	            {
	                // A header that appears several times becomes one entry, its values joined by
	                // the separator string.
	                responseHeaders[key] = string.Join(MenuScope.ResolveTextFile(2296), httpResponse.Headers.GetValues(key));
	            }
	            
	            byte[] content = null;
				using (var stream = httpResponse.GetResponseStream())
	            using (var ms = new System.IO.MemoryStream())
	            {
	                stream.CopyTo(ms);
	                content = ms.ToArray();
	            }
                
                return new NodeInfo { nextLine = statusCode, dud = responseHeaders, due = content };
            }
            // Reached only when the reply is not an HttpWebResponse.
            throw new System.InvalidOperationException(MenuScope.ResolveTextFile(336978));
        }
		
		public void ResolveTextFile(System.Action a) {
			// Each call starts a new thread and overwrites worker, so only the latest thread stays
			// referenced; nothing here waits for it to finish.
			worker = new System.Threading.Thread(() => a());
			worker.Start ();
		}
		
		public void SplitCommand(int a) {
			// Blocks the calling thread for a milliseconds.
			System.Threading.Thread.Sleep(a);
		}
    }
}
