/*
 * Each frame, sets every listed object active exactly when GUISpeech.isNative is false, so a null
 * entry in Objects would throw.
 */
using UnityEngine;

namespace Crosstales.RTVoice.Demo.Util
{
    public class NativeDisabler : MonoBehaviour
    {
        /// <summary>Gameobject which will be activated or deactivated.</summary>
        public GameObject[] Objects;

        private void Update()
        {
            foreach (GameObject go in Objects)
            {
                go.SetActive(!GUISpeech.isNative);
            }
        }
    }
}
