namespace Assets.Code.Models {
  /// <summary>A hook component on a world's WorldBinding, run each time a level of the world loads.</summary>
  public interface IOnLevelLoad {
    void run();
  }
}
