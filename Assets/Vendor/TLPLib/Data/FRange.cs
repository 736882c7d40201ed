namespace com.beltelor.LORVARELLib.Data {
  /// <summary>The closed interval [from, to].</summary>
  public struct FRange {
    public readonly float from, to;

    public FRange(float from, float to) {
      this.from = from;
      this.to = to;
    }
  }
}
