using System;
using UnityEngine;

namespace EvviTro
{
    /// <summary>
    /// Lives through scene loads: holds the score, the enemy count and the spawn curves, and ends
    /// the round.
    /// </summary>
    public class Manager : MonoBehaviour
    {
        public static Manager instance;

        [Header("Score")]
        public int score;
        public string highscoreKey = "Highscore";

        [Header("Enemies")]
        public int currentEnemyCount;
        // Both curves take the seconds of play: seconds between spawns, and most enemies alive.
        public AnimationCurve spawnRate = AnimationCurve.Linear(0, 3f, 180, 1f);
        public AnimationCurve enemyLimit = AnimationCurve.Linear(0, 5, 180, 30);

        public event Action OnGameOver;

        private void Awake()
        {
            // A second copy, from loading the menu again, destroys itself.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Stores the score as the high score when it beats the stored one, then raises OnGameOver.
        /// </summary>
        public void EndRound()
        {
            if (score > PlayerPrefs.GetFloat(highscoreKey))
            {
                PlayerPrefs.SetFloat(highscoreKey, score);
            }

            OnGameOver?.Invoke();
        }
    }
}
