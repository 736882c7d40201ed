/*
 * Copies its inspector wind settings to the shared windy material every frame, so all renderers
 * using that material move together. Awake stores the static instance and looks up the shader
 * property IDs once.
 */
using UnityEngine;

namespace Assets {
    public class WindySpriteManager : MonoBehaviour {
        public static WindySpriteManager instance;

        public float speed = 3;
        public float constantStrength = 0;
        public float sideWave = 1;
        public float amplitude = 1f;
        public Vector3 windDirection = new Vector3(1, 0f, 0f);

        int idSpeed,
            idConstantStrength,
            idSideWave,
            idAmplitude,
            idWindDirection;

        internal void Awake() {
            // Each Awake overwrites the static field, so with several managers the last one to
            // wake is the one reached through instance.
            instance = this;

            idSpeed = Shader.PropertyToID("_speed");
            idConstantStrength = Shader.PropertyToID("_constantStrength");
            idSideWave = Shader.PropertyToID("_sideWave");
            idAmplitude = Shader.PropertyToID("_amplitude");
            idWindDirection = Shader.PropertyToID("_windDirection");
        }

        internal void Update() {
            var mat = WindySpriteHelper.getDefaultMaterial();
            mat.SetFloat(idSpeed, speed);
            mat.SetFloat(idConstantStrength, constantStrength);
            mat.SetFloat(idSideWave, sideWave);
            mat.SetFloat(idAmplitude, amplitude);
            mat.SetVector(idWindDirection, windDirection);
        }
    }
}
