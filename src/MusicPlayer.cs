using UnityEngine;

namespace EvviTro
{
    /// <summary>
    /// Plays the clip of the current state, switching when the state changes.
    /// </summary>
    public class MusicPlayer : MonoBehaviour
    {
        public static MusicPlayer Instance;

        public enum MusicState { Normal, Amalgamation, GameOver }
        public MusicState currentState;

        [Header("Music")]
        [SerializeField] private AudioClip[] music; // One clip for each MusicState, in its order

        private AudioSource audioSource;

        private void Awake()
        {
            Instance = this;
            audioSource = GetComponent<AudioSource>();
        }

        private void Update()
        {
            if (audioSource.clip != music[(int)currentState])
            {
                audioSource.clip = music[(int)currentState];
                audioSource.Play();
            }
        }

        public void OnGameOver()
        {
            currentState = MusicState.GameOver;
        }
    }
}
