/*
 * Game-over screen. When Manager raises OnGameOver, it freezes time, shows the final score, fades
 * in its canvas group and shows the cursor. Its buttons restore time scale before loading a scene.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace EvviTro
{
    public class GameOver : MonoBehaviour
    {
        [SerializeField] private float fadeInGameOverScreenSpeed = 0.1f; 

        [SerializeField] private TextMeshProUGUI scoreText;
        private CanvasGroup canvasGroup;

        public void ReloadScene()
        {
            Debug.Log("Reloading Scene");
            // Time scale is not reset by loading a scene, so it is set back to 1 here. Otherwise
            // the reloaded game would stay frozen.
            Time.timeScale = 1;
            Manager.instance.score = 0;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public void LoadMenu()
        {
            Debug.Log("Loading Menu");
            Time.timeScale = 1;
            SceneManager.LoadScene(0);
        }

        private void OnEnable() 
        {
            Manager.instance.OnGameOver += HandleGameOver;
        }

        private void OnDisable() 
        {
            // This unsubscribe depends on Manager.instance still existing when the screen is
            // disabled.
            Manager.instance.OnGameOver -= HandleGameOver;
        }

        private void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();

            // Hide the canvas group and disable screen blocking functions
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;

            // Hide the mouse cursor
            Cursor.visible = false;
        }

        private void HandleGameOver()
        {
            Time.timeScale = 0f;
            scoreText.text = Manager.instance.score.ToString();

            // SetUpdate(true) runs the fade on unscaled time, so it still plays after timeScale is
            // set to 0.
            canvasGroup.DOFade(1f, fadeInGameOverScreenSpeed).SetUpdate(true);
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;

            // Enable the mouse cursor
            Cursor.visible = true;

            // Change music state
            MusicPlayer.Instance.OnGameOver();
        }
    }
}
