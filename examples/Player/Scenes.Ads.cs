// The ads' part of the main scene: the world unlock screen's video button.
using Assets.Code.Screens;

namespace Player {
  public static partial class Scenes {
    static void ads(ScreensBinding binding) =>
      binding.worldUnlock.watchVideo = button("WatchVideo", binding.worldUnlock.transform, "Watch a video");
  }
}
