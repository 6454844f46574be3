/*
 * Keeps the listed objects active only while the current speech platform is in EnabledPlatforms.
 * The platform is worked out at Start and again on each provider change event, cached in a field,
 * and applied to every object each frame. The handler is unsubscribed on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Crosstales.RTVoice.Demo.Util
{
    public class PlatformEnabler : MonoBehaviour
    {
        [Header("Configuration")]
        public List<Platform> EnabledPlatforms;

        [Header("Active objects")]
        public GameObject[] Objects;

        Platform currentPlatform;

        private void Start()
        {
            Speaker.OnProviderChange += onProviderChange;

            // Calls the handler once directly so the platform is set before the first Update; the
            // argument is never read.
            onProviderChange(String.Empty);
        }

		private void Update()
        {
            foreach (GameObject go in Objects)
            {
                go.SetActive(EnabledPlatforms.Contains(currentPlatform));
            }
        }

        public void OnDestroy()
        {
            Speaker.OnProviderChange -= onProviderChange;
        }

        #region Private methods

        void onProviderChange(string provider)
        {
            // MaryTTS mode is checked first, so it wins over the operating system; an unmatched
            // system becomes Unsupported.
            if (Speaker.MaryMode)
            {
                currentPlatform = Platform.MaryTTS;
            }
            else if (Crosstales.RTVoice.Util.Helper.isWindowsPlatform)
            {
                currentPlatform = Platform.Windows;
            }
            else if (Crosstales.RTVoice.Util.Helper.isMacOSPlatform)
            {
                currentPlatform = Platform.OSX;
            }
            else if (Crosstales.RTVoice.Util.Helper.isAndroidPlatform)
            {
                currentPlatform = Platform.Android;
            }
            else if (Crosstales.RTVoice.Util.Helper.isIOSPlatform)
            {
                currentPlatform = Platform.IOS;
            }
            else
            {
                currentPlatform = Platform.Unsupported;
            }
        }
        #endregion
    }
}
