/*
 * A goal zone that counts the scores of enemies pushed into it and tracks which players are
 * standing inside. Once the total reaches threshold, the zone is full and shows a particle shine.
 * When two or more players are inside a full zone, it raises the static OnAmalgamationTriggered
 * event, switches the music, and consumes its captured enemies. An amalgamation entering a full
 * zone instead resets its timer and consumes the zone the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvviTro
{
    public class CaptureZone : MonoBehaviour
    {
        // Delegate for class event
        public static event Action<GameObject[], Vector2> OnAmalgamationTriggered;

        [Header("Zone Settings")]
        public int threshold = 20;

        // Zone variables
        [SerializeField] private List<GameObject> capturedEnemies = new List<GameObject>();
        /// <summary>
        /// Players currently inside the zone. OnTriggerEnter2D adds them and OnTriggerExit2D
        /// removes them.
        /// </summary>
        [SerializeField] private List<GameObject> players = new List<GameObject>();

        [Header("Sounds")]
        [SerializeField] private AudioClip scoreUp;
        [SerializeField] private AudioClip zoneFull;
        private AudioSource audioSource;
        
        public int score; 
        private bool aboveThreshold;

        [Header("Effects")]
        [SerializeField] private ParticleSystem zoneFielShine;
        
        public int EnemiesCaptured()
        {
            return capturedEnemies.Count;
        }

        private void OnDisable() 
        {
            // Assigning null removes every subscriber to the static event, not just handlers added
            // by this zone.
            OnAmalgamationTriggered = null;    
        }

        private void Start()
        {
            audioSource = GetComponent<AudioSource>();
        }

        private void Update()
        {
            // The shine runs while the zone is full and stops once it has been consumed.
            if (aboveThreshold && !zoneFielShine.isPlaying)
            {
                zoneFielShine.Play();
            }
            if (!aboveThreshold && !zoneFielShine.isStopped)
            {
                zoneFielShine.Stop();
            }

            if (aboveThreshold && players.Count >= 2)
            {
                // Sends a snapshot of the players list and this zone's position. The full state,
                // score and captured enemies are then cleared, so the event fires once per fill.
                OnAmalgamationTriggered?.Invoke(players.ToArray(), transform.position);
                
                // Change music state
                MusicPlayer.Instance.currentState = MusicPlayer.MusicState.Amalgamation;

                aboveThreshold = false;
                score = 0;
                
                foreach (GameObject enemy in capturedEnemies) {Destroy(enemy);}

                capturedEnemies.Clear();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Check object collider tag 
            if (other.gameObject.CompareTag("Enemy"))
            {
                // Add to score and zone
                score += other.GetComponent<Enemy>().GetScore();
                audioSource.PlayOneShot(scoreUp);

                // The zoneFull sound plays only on the capture that first crosses the threshold.
                // Later captures keep adding score.
                if (score >= threshold && !aboveThreshold)
                {
                    aboveThreshold = true;
                    audioSource.PlayOneShot(zoneFull);
                }

                capturedEnemies.Add(other.gameObject);
            }

            // Check for players
            if (other.gameObject.transform.tag == "Player")
            {
                players.Add(other.gameObject);
            }   

            if (other.gameObject.transform.tag == "Amalgamation" && aboveThreshold)
            {          
                // A full zone extends a live amalgamation instead of creating a new one, then
                // empties itself just as the Update path does.
                other.gameObject.GetComponent<AmalgamationMovement>().ResetTimer();
                
                aboveThreshold = false;
                score = 0;
                
                foreach (GameObject enemy in capturedEnemies) {Destroy(enemy);}

                capturedEnemies.Clear();
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (players.Contains(other.gameObject))
            {
                players.Remove(other.gameObject);
            }
        }
    }
}
