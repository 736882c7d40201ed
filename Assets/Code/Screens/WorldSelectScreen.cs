/*
 * A Screen subtype with no members beyond those of Screen.
 */
namespace Assets.Code.Screens {
  public class WorldSelectScreen : Screen {}
}
