/*
 * On level load, finds every FirefighterFire in the scene and gives those lacking an extinguished
 * sound this component's sound.
 */
using Assets.Code.Models;
using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code.Firefighters
{

    public class FirefightersOnLoad : MonoBehaviour, IOnLevelLoad
    {
        public SoundInfo extinguishedSound;

        public void run()
        {
            var fires = FindObjectsOfType<FirefighterFire>();
            foreach (var f in fires)
            {
                // A sound already set on a fire is kept; only missing ones are filled.
                if (!f.extinguishedSound)
                {
                    f.extinguishedSound = extinguishedSound;
                }
            }
        }
    }
}
