/*
 * Wraps a pending stream task and offers Python-style context-manager entry and exit, position
 * queries and closing, each waiting on the task for its stream.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace merged
{
	[PackageSet.PackageScope.BuilderProvider]
	public sealed class ControlList: IDisposable{
		public readonly Task<Stream> urlInitialized;
		readonly CancellationToken cancellationToken;
		long position;

		public ControlList(Task<Stream> outcome, CancellationToken token){
			urlInitialized = outcome;
			cancellationToken = token;
		}

		public Stream QuoteBookmark {
			// Blocks until the task completes; a faulted task rethrows here inside an
			// AggregateException.
			get { return urlInitialized.Result; }
		}
		
		public object __enter__(){
			return this;
		}
		
		public void __exit__(object exc_type, object exc_value, object traceback){
			close();
		}
		
		public long tell(){
			return QuoteBookmark.Position;
		}

		public void close(){
			QuoteBookmark.Close();
		}

		public void Dispose(){
			close();
		}
	}
}
