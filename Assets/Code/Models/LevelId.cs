namespace Assets.Code.Models {
  /// <summary>Level index counted from 0.</summary>
  public struct LevelId {
    public readonly int value;
    public LevelId(int value) { this.value = value; }

    public static explicit operator LevelNumber(LevelId id) => new LevelNumber(id.value + 1);

    public override string ToString() => $"LevelId({value})";
  }

  /// <summary>Level number counted from 1, as the player sees it.</summary>
  public struct LevelNumber {
    public readonly int value;
    public LevelNumber(int value) { this.value = value; }

    public LevelNumber next => new LevelNumber(value + 1);

    public static implicit operator LevelId(LevelNumber n) => new LevelId(n.value - 1);
  }
}
