using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELGame.Init {
  // A subsystem that is ready when its future completes.
  public interface IDelayedInitSubsystem<A> {
    Future<A> future { get; }
  }

  public class DelayedInitSubsystem<A> : IDelayedInitSubsystem<A> {
    public Future<A> future { get; }
    public DelayedInitSubsystem(Future<A> future) { this.future = future; }
  }
}
