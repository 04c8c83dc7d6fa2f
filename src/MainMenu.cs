/*
 * Main menu button handlers. Starting the game resets the score and loads scene 1. Credits and
 * controls are overlay canvas groups that are shown by setting alpha, interaction and raycast
 * blocking, and hidden together by GoBack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvviTro
{
    public class MainMenu : MonoBehaviour
    {     
        [Header ("References")]
        [SerializeField] private CanvasGroup creditsScreen; // Reference to CreditsScreen Group
        [SerializeField] private CanvasGroup controlsScreen; // Reference to ControlsScreen Group

        private void Start()
        {
            // Disabling the screen interactability
            creditsScreen.alpha = 0;
            creditsScreen.interactable = false;
            creditsScreen.blocksRaycasts = false;

            controlsScreen.alpha = 0;
            controlsScreen.interactable = false;
            controlsScreen.blocksRaycasts = false;
        }
    
        // Refrenced Buttons for Main Menu (each method)
        public void StartGame()
        {
            // The score is reset before the game scene loads, so a new run starts from zero.
            Manager.instance.score = 0;
            SceneManager.LoadScene(1);
        }

        public void ShowCredits()
        {
            creditsScreen.alpha = 1;
            creditsScreen.interactable = true;
            creditsScreen.blocksRaycasts = true;
        }

        public void ShowControls()
        {
            controlsScreen.alpha = 1;
            controlsScreen.interactable = true;
            controlsScreen.blocksRaycasts = true;
        }

        public void QuitGame()
        {
            Application.Quit();
        }

        public void GoBack()
        {
            // Hides both overlays at once, whichever one is open.
            creditsScreen.alpha = 0;
            creditsScreen.interactable = false;
            creditsScreen.blocksRaycasts = false;

            controlsScreen.alpha = 0;
            controlsScreen.interactable = false;
            controlsScreen.blocksRaycasts = false;
        }
    }
}
