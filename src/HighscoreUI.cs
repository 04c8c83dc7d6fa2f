/*
 * Shows the saved high score, read from PlayerPrefs as a float under Manager's key on every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EvviTro
{
    public class HighscoreUI : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI highScoreCount; 
        
        private void Update()
        {
            highScoreCount.SetText(PlayerPrefs.GetFloat(Manager.instance.highscoreKey).ToString());
        }
    }
}
