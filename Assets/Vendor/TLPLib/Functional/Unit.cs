/*
 * An empty struct used as a value that carries no information.
 */
namespace com.beltelor.LORVARELLib.Functional {
  public struct Unit {}
}
