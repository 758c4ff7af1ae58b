/*
 * Awaits a wait handle without blocking a thread, so the UI thread can wait for a sign-in
 * callback.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QualeRo.Utils
{
    internal static class WaitHandleExtensions
    {
        /// <summary>
        /// True when the handle is signalled within the timeout, false when the time runs out;
        /// cancelling the token ends the wait with a cancelled task.
        /// </summary>
        internal static async Task<bool> WaitOneAsync(this WaitHandle handle, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            RegisteredWaitHandle registration = ThreadPool.RegisterWaitForSingleObject(handle,
                (state, timedOut) => completion.TrySetResult(!timedOut), null, timeout, true);
            try
            {
                using (cancellationToken.Register(() => completion.TrySetCanceled(cancellationToken)))
                {
                    return await completion.Task;
                }
            }
            finally
            {
                registration.Unregister(null);
            }
        }
    }
}
