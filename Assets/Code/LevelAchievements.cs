using System;

namespace Assets.Code {
  /// <summary>A level's two goals: achievement1 a time limit, achievement2 a count of flips.</summary>
  [Serializable]
  public class LevelAchievements {
    public Achievement achievement1 = new Achievement { type = Achievement.Type.Time, goal = 60 };
    public Achievement achievement2 = new Achievement { type = Achievement.Type.Flips, goal = 1 };

    /// <summary>The two goals as the play UI and the level info panel show them.</summary>
    public string goals => $"{achievement1}, {achievement2}";

    public override string ToString() => $"[{goals}]";
  }

  [Serializable]
  public class Achievement {
    public enum Type { Time, Flips }

    public Type type;
    /// <summary>Seconds at most for Time, flips at least for Flips.</summary>
    public float goal;

    public override string ToString() => $"{type} {goal}";
  }
}
