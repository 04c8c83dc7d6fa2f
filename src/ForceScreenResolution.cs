using UnityEngine;

namespace EvviTro
{
    public class ForceScreenResolution
    {
        /// <summary>
        /// Make the game loaded at 1080p always.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        static void Init()
        {
            // Runs once at startup (after the first scene loads by default) and requests 1920x1080
            // fullscreen.
            Screen.SetResolution(1920, 1080, true);
        }
    }
}
