/*
 * Starts an executor's asynchronous operation and blocks the calling thread until either callback
 * signals the event or timeoutMs passes. It then rethrows a reported error or returns the result.
 */
using System;
using System.Threading;

namespace Assets.Vendor.TLPLib.Concurrent {
    public class SyncOtherThreadOp<A> {
        readonly AutoResetEvent evt = new AutoResetEvent(false);
        readonly int timeoutMs;
        readonly OtherThreadExecutor<A> executor;
        Exception completedException;
        A result;

        public SyncOtherThreadOp(
            OtherThreadExecutor<A> executor, int timeoutMs = 1000
        ) {
            this.executor = executor;
            this.timeoutMs = timeoutMs;
        }

        public A execute() {
            // Both fields are cleared first, so a call that times out before either callback
            // returns default(A) rather than an earlier value.
            completedException = null;
            result = default(A);
            executor.execute(
                success: a => {
                    result = a;
                    evt.Set();
                },
                error: err => {
                    completedException = err;
                    evt.Set();
                }
            );
            evt.WaitOne(timeoutMs);
            if (completedException != null) throw completedException;
            return result;
        }
    }
}
