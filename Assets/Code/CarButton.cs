/*
 * Shows a car prefab as an icon. setCar replaces any earlier instance with a new one under the
 * icon parent (or the button itself), puts it on the UI layer, scales it and fills the name label.
 * It then measures every child sprite and moves the car so their combined centre sits on the
 * parent, then adds the car's own icon offset in local space.
 */
using System.Linq;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class CarButton : MonoBehaviour {
    private CarSprites car;

    public Text carName;

    public Transform iconParent;

    [SerializeField] Utils.UIDownScale _uiDownScale;
    public Utils.UIDownScale uiDownScale { get { return _uiDownScale; } }

    public void setCar(CarSprites carPrefab) {
      if (car != null) Destroy(car.gameObject);

      var parent = iconParent ? iconParent : transform;
      
      car = Instantiate(carPrefab);

      // Let's try to scale the car model

      car.transform.SetParent(parent, false);
      car.gameObject.setLayerRecursively((int) SRLayers.UI);

      // Scale is set before measuring, so the lossy scales read below already include it. For
      // example, 30 with an iconScaleFactor of 0.5 gives a local scale of 15.
      setCarScale(30f);

      if (carName) {
        carName.text = carPrefab.iapData.defaultLanguageListing.title;
      }

      var sprites = car.gameObject.GetComponentsInChildren<SpriteRenderer>();
      if (sprites.Any()) {
        // Calculate bounds - big expensive loop, but should be fine since it'll be used ocasionally
        var carBounds = new Bounds(
          car.transform.position, 
          Vector3.zero
        );
        foreach (var sprite in sprites) {
          // Each sprite's box is its pixel rect divided by pixels per unit, times world scale,
          // centred on its transform: 200 px at 100 ppu and scale 15 is 30 units wide.
          var w = sprite.sprite.rect.width / sprite.sprite.pixelsPerUnit * sprite.transform.lossyScale.x;
          var h = sprite.sprite.rect.height / sprite.sprite.pixelsPerUnit * sprite.transform.lossyScale.y;
          var bounds = new Bounds(sprite.transform.position, new Vector3(
            w, h
          ));
          carBounds.Encapsulate(bounds);
        }

        const float padding = 0f;
        var iconBounds = new Bounds(parent.position, new Vector3(3.5f - padding * 2, 2.2f - padding * 2));

        // Moves the car in world space so the centre of all the boxes lands on the parent's
        // position. That centre also takes in the car's own origin, since the bounds start there
        // at zero size.
        car.transform.position += iconBounds.center - carBounds.center;
      }

      car.transform.localPosition += (Vector3)car.iconOffset;
    }

    protected void setCarScale(float scale) {
      car.transform.localScale = Vector3.one * scale * car.iconScaleFactor;
    }

    void debugDrawBounds2D(Bounds bounds, Color color) {
      var center = bounds.center;
      var extents = bounds.extents;
      var extents2 = new Vector3(extents.x, -extents.y, extents.z);
      Debug.DrawLine(center + extents, center + extents2, color, 10);
      Debug.DrawLine(center - extents, center + extents2, color, 10);
      Debug.DrawLine(center - extents, center - extents2, color, 10);
      Debug.DrawLine(center + extents, center - extents2, color, 10);
    }
  }
}
