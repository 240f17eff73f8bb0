/*
 * Runs a delegate over each item of a gRPC async stream on a pool thread and returns the Task that
 * finishes when the stream ends or cancellation is seen.
 */
using Grpc.Core;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.PluginHost.Extensions
{
    public static class AsyncStreamExtensions
    {
	    public static Task ForEach<T>(this IAsyncStreamReader<T> streamReader, Action<T> doThing, CancellationToken cancelToken = default)
		    => Task.Run(async () =>
		                {
			                using (streamReader as IDisposable)
			                {
				                // MoveNext gets no token, so cancellation is only checked between
				                // items; a read already waiting for the next item is not
				                // interrupted.
				                while (await streamReader.MoveNext(CancellationToken.None))
				                {
					                if (cancelToken.IsCancellationRequested)
					                {
						                break;
					                }

					                doThing(streamReader.Current);
				                }
			                }
		                }, cancelToken);
	}
}
