/*
 * A read-write cell: anything that exposes a value to get and set.
 */
namespace com.beltelor.LORVARELLib.Data {
  public interface Ref<A> {
    A value { get; set; }
  }
}
