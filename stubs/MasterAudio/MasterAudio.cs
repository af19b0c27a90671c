// Stand-in for Master Audio (DarkTonic.MasterAudio), written from this project's callers.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        /// <summary>Plays the sound group: prints "[sound] name".</summary>
        public static void PlaySound(string sType)
        {
            Debug.Log("[sound] " + sType);
        }
    }
}
