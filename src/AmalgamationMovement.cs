/*
 * Merges two players into a single moving body for a limited time after a capture zone fires its
 * static event. Awake hides the body and disables its collider. InitializeAmalgamation then hides
 * and freezes the two players, shows the body and scales it in. While isMoving is set, FixedUpdate
 * steers from the average of both players' inputs and pins the players to the body. Update counts
 * the lifetime, drives the stretch shader when the inputs point apart, and calls ResetState when
 * time runs out to restore the players.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace EvviTro
{
    public class AmalgamationMovement : MonoBehaviour
    {
        /// <summary>
        /// maxSpeed is the target speed. Acceleration and deceleration are lerp rates multiplied by
        /// fixedDeltaTime, not units per second.
        /// </summary>
        [Header("Movement Settings")]
        [SerializeField] private float maxSpeed = 5f;
        [Range(0.5f, 5f), SerializeField] private float acceleration = 0.1f;
        [Range(0.5f, 5f), SerializeField] private float deceleration = 0.1f;

        [Header("Timer Settings")]
        [SerializeField] private float timerDuration = 10f;
        /// <summary>
        /// Seconds spent merged so far. ResetTimer sets it back to zero, which extends the merge.
        /// </summary>
        private float timer;

        [Header("Sounds")]
        [SerializeField] private AudioClip spawn;
        [SerializeField] private AudioClip dissappear;
        [SerializeField] private AudioClip stretch;
        [SerializeField] private AudioClip eat;
        [SerializeField] private AudioClip scoreUp;

        [Header("Score Popup")]
        [SerializeField] private GameObject scorePopup;
        [SerializeField] private GameObject deathEffect;

        /// <summary>
        /// These arrays are filled by InitializeAmalgamation and read back by ResetState. Each has
        /// two slots, one per merged player.
        /// </summary>
        private GameObject[] players = new GameObject[2];
        private PlayerMovement[] playerMovements = new PlayerMovement[2];
        private InputHandler[] playerInputs = new InputHandler[2];
        private SpriteRenderer[] spriteRenderers = new SpriteRenderer[2];
        private Collider2D[] colliders = new Collider2D[2];
        private float speed;
        private Vector2 direction;
        private Collider2D col;
        private Rigidbody2D rb;
        private SpriteRenderer spriteRenderer;
        private AudioSource audioSource;
        private SpriteAnimator spriteAnimator;
        private Material stretchMaterial;

        private bool isMoving;
        private bool isStretching;

        private void Awake()
        {
            col = GetComponent<Collider2D>();
            rb = GetComponent<Rigidbody2D>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            audioSource = GetComponent<AudioSource>();
            spriteAnimator = GetComponent<SpriteAnimator>();
            // Reading renderer.material gives this object its own material instance, so _Strength
            // and _Direction only affect this sprite.
            stretchMaterial = spriteRenderer.material;
            stretchMaterial.SetFloat("_Strength", 0f);

            // The body stays hidden and cannot collide until InitializeAmalgamation runs.
            col.enabled = false;
            spriteRenderer.enabled = false;
        }

        private void OnEnable()
        {
            // The handler is added and removed with enable and disable, so a disabled amalgamation
            // ignores triggers.
            CaptureZone.OnAmalgamationTriggered += InitializeAmalgamation;
        }

        private void OnDisable()
        {
            CaptureZone.OnAmalgamationTriggered -= InitializeAmalgamation;
        }

        void Update()
        {
            if (isMoving)
            {
                timer += Time.deltaTime;
                // When time runs out, the music returns to Normal, a death effect spawns if one is
                // set, and the players are restored.
                if (timer >= timerDuration)
                {
                    // Change music state
                    MusicPlayer.Instance.currentState = MusicPlayer.MusicState.Normal;

                    if (deathEffect)
                        Instantiate(deathEffect, transform.position, Quaternion.identity);

                    ResetState();
                    audioSource.PlayOneShot(dissappear);
                    timer = 0f;
                }

                // Dot of the two normalized inputs. A value of 1 means the same direction and -1
                // means opposite directions. Below -0.8, the players pull apart at roughly 143
                // degrees or more.
                float dotProduct = Vector2.Dot(playerInputs[0].Move.normalized, playerInputs[1].Move.normalized);
                if (dotProduct < -0.8f)
                {
                    // The stretch sound and the shader direction are set only on the first frame
                    // of a stretch. The direction comes from player 0's input at that moment.
                    if (!isStretching)
                    {                        
                        isStretching = true;
                        audioSource.PlayOneShot(stretch);
                        stretchMaterial.SetVector("_Direction", playerInputs[0].Move.normalized);
                    }

                    // Target strength is Clamp01(-dot) * 0.3, so a dot of -0.9 aims for 0.27.
                    // It is lerped at deltaTime * 5 on every stretching frame.
                    stretchMaterial.SetFloat("_Strength", Mathf.Lerp(stretchMaterial.GetFloat("_Strength"), Mathf.Clamp01(-dotProduct) * 0.3f, Time.deltaTime * 5f));
                    
                    spriteAnimator.state = AnimationState.Stuck;
                }
                else
                {
                    // Stretch strength snaps back to zero as soon as the inputs stop opposing each
                    // other.
                    isStretching = false;
                    stretchMaterial.SetFloat("_Strength", 0f);
                    spriteAnimator.state = AnimationState.Idle;
                }
            }
        }

        private void FixedUpdate()
        {
            if (isMoving)
            {
                // The average of both inputs. Both held fully right, (1,0) and (1,0), gives
                // magnitude 1. One held and one idle gives 0.5, which is under 0.55, so the body
                // slows. Opposite inputs give 0.
                direction = (playerInputs[0].Move + playerInputs[1].Move) / 2f;
                if (direction.magnitude >= 0.55f)
                {
                    // Each fixed step closes part of the gap to maxSpeed. With acceleration 1 and
                    // fixedDeltaTime 0.02, speed moves 2% closer per step.
                    speed = speed <= maxSpeed
                    ? Mathf.Lerp(speed, maxSpeed, acceleration * Time.fixedDeltaTime)
                    : maxSpeed;
                }
                else
                {
                    speed = speed >= 0
                        ? Mathf.Lerp(speed, 0, deceleration * Time.fixedDeltaTime)
                        : 0;
                }
                // Distance this step is direction × speed × fixedDeltaTime, so a half-strength
                // direction also halves the distance moved.
                rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);
                // The hidden players are moved onto the body each step, so ResetState can place
                // them where the body ended up.
                foreach (GameObject p in players) {p.transform.position = transform.position;}
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Enemies are eaten only while merged. Each is worth its Enemy score × 100 on the
            // global score, and the same amount is shown in the popup.
            if (collision.gameObject.CompareTag("Enemy") && isMoving)
            {
                GameObject enemy = collision.gameObject;
                int score = enemy.GetComponent<Enemy>().GetScore();
                
                audioSource.PlayOneShot(scoreUp);
                Manager.instance.score += score * 100;

                GameObject popup = Instantiate(scorePopup, transform.position, Quaternion.identity);
                popup.GetComponentInChildren<TMP_Text>().text = "+" + (score * 100).ToString();

                Destroy(enemy);
                audioSource.PlayOneShot(eat);
            }
        }

        /// <summary>
        /// Called through CaptureZone.OnAmalgamationTriggered with the players inside the zone and
        /// the zone's position.
        /// </summary>
        private void InitializeAmalgamation(GameObject[] players, Vector2 position)
        {
            transform.position = position;                
            
            // Clearing the trail stops a streak from being drawn from the body's previous position
            // to the new spawn point.
            TrailRenderer trail = GetComponentInChildren<TrailRenderer>();                   
            
            if (trail)
            {
                trail.Clear();
            }

            this.players = players;

            for (int i = 0; i < this.players.Length; i++)
            {
                playerMovements[i] = this.players[i].GetComponent<PlayerMovement>();
                playerInputs[i] = this.players[i].GetComponent<InputHandler>();
                spriteRenderers[i] = this.players[i].GetComponent<SpriteRenderer>();
                colliders[i] = this.players[i].GetComponent<Collider2D>();

                // The players' own movement, sprites and colliders are switched off, so only the
                // merged body is visible and collides.
                playerMovements[i].enabled = false;
                spriteRenderers[i].enabled = false;
                colliders[i].enabled = false;
            }

            col.enabled = true;
            spriteRenderer.enabled = true;
            
            isMoving = true;

            // The body starts at zero scale and tweens to 0.7 over one second with an overshooting
            // ease.
            transform.localScale = Vector3.zero;

            transform.DOScale(0.7f, 1f)
                .SetEase(Ease.OutBack);

            audioSource.PlayOneShot(spawn);

            spriteAnimator.state = AnimationState.Idle;
        }

        private void ResetState()
        {
            for (int i = 0; i < players.Length; i++)
            {
                playerMovements[i].enabled = true;
                spriteRenderers[i].enabled = true;
                colliders[i].enabled = true;
                // Player i is placed 0.5 × i units to the left of the body. Player 0 lands on the
                // body and player 1 lands half a unit left of it.
                players[i].transform.position = transform.position + new Vector3(-1 * i * 0.5f, 0, 0);

                // Restored players are flagged invincible.
                playerMovements[i].isInvincible = true;
            }
            
            col.enabled = false;
            spriteRenderer.enabled = false;

            isMoving = false;
        }

        /// <summary>
        /// Called by CaptureZone when the body enters a full zone.
        /// </summary>
        public void ResetTimer()
        {
            timer = 0f;
        }
    }
}
