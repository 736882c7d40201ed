using UnityEngine;

namespace Assets {
    /// <summary>
    /// Shows its sprite as a wind-weighted mesh drawn with the shared windy material.
    /// </summary>
    [ExecuteInEditMode]
    public class WindySprite : MonoBehaviour {
        public enum Type { LINEAR, CIRCULAR }

        public Sprite sprite;
        public Type type;
        public byte shift;

        internal void OnEnable() {
            GetComponent<MeshFilter>().sharedMesh = WindySpriteHelper.getModifiedMesh(
                new WindySpriteHelper.WindySpriteData(sprite, type, shift), false
            );
            GetComponent<MeshRenderer>().sharedMaterial = WindySpriteHelper.getDefaultMaterial();
        }
    }
}
