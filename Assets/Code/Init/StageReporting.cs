/*
 * Holds a start callback and a finish callback sharing one argument type.
 */
namespace Assets.Code.Init {
  public struct StageReporting<A> {
    public Act<A> start;
    public Act<A> finish;
    
    public StageReporting(Act<A> start, Act<A> finish) {
      this.start = start;
      this.finish = finish;
    }
  }
}
