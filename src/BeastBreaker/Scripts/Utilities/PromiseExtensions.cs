/*
 * Turns an RSG promise into a Task that completes when the promise resolves and faults with the
 * exception the promise is rejected with, so promise-based code can be awaited.
 */
using System.Threading.Tasks;
using RSG;

namespace BeastBreaker.Utilities
{
    public static class PromiseExtensions
    {
        /// <summary>A task that ends as the promise settles.</summary>
        public static Task AsTask(this IPromise promise)
        {
            var done = new TaskCompletionSource<bool>();
            promise.Then(() => done.SetResult(true)).Catch(e => done.SetException(e));
            return done.Task;
        }
    }
}
