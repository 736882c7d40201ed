/*
 * A Screen subtype that adds no members of its own.
 */
namespace Assets.Code.Screens {
  public class CarSelectScreen : Screen {}
}
