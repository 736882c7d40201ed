using System;

namespace Assets.Vendor.TLPLib.Concurrent {
  // Work run off the calling thread; it calls exactly one of success or error, from its own thread.
  public interface OtherThreadExecutor<A> {
    void execute(Action<A> success, Action<Exception> error);
  }
}
