using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class EngineTests {
    class Link : MonoBehaviour {
      public Transform inside;
      public GameObject outside;
    }

    [Fact]
    public void instantiatePointsReferencesInsideTheTreeAtTheClonesAndKeepsOthers() {
      Engine.reset();
      var root = new GameObject("root");
      var child = new GameObject("child");
      child.transform.SetParent(root.transform, false);
      var other = new GameObject("other");
      var link = root.AddComponent<Link>();
      link.inside = child.transform;
      link.outside = other;

      // Cloning the component clones its whole GameObject tree, so inside now points at the copy's
      // own child, while outside keeps the original object.
      var copy = Object.Instantiate(link);

      Assert.NotSame(link, copy);
      Assert.NotSame(child.transform, copy.inside);
      Assert.Same(copy.transform.GetChild(0), copy.inside);
      Assert.Same(other, copy.outside);
    }

    [Fact]
    public void destroyTakesEffectAtTheEndOfTheFrameThenTheObjectIsNull() {
      Engine.reset();
      var g = new GameObject("doomed");
      Object.Destroy(g);
      // Until the frame ends, the destroyed object still compares unequal to null and converts to
      // true.
      Assert.True(g != null);
      Assert.True(g);

      Engine.frame();

      // After the frame, Unity-style equality makes it equal null and convert to false, even
      // though the C# reference is unchanged.
      Assert.True(g == null);
      Assert.False(g);
    }
  }
}
