/*
 * Turns a player's InputHandler readings into movement, shouts, and animation states. Each Update
 * adds to the cooldown, spawns a short-lived Distraction owned by this player when distract is
 * held and the cooldown has run out, counts down any invincibility, and sets the animation state.
 * FixedUpdate moves the Rigidbody2D by the move input. Touching an Enemy-tagged trigger while not
 * invincible ends the round through Manager.instance.
 */
using UnityEngine;

namespace EvviTro
{
    /// <summary>
    /// Moves a player by its InputHandler, shouts a Distraction when charged, and ends the round
    /// when an enemy catches it.
    /// </summary>
    public class PlayerMovement : MonoBehaviour
    {
        [Header("Movement Settings")]
        [SerializeField] private float speed = 5f;

        [Header("Distraction")]
        [SerializeField] private GameObject distraction;
        [SerializeField] private float distractionTime = 0.5f;
        // Seconds since the last distraction, and the wait before the next; ChargingBar reads both.
        public float cooldown = 3f;
        /// <summary>
        /// cooldown starts equal to cooldownTime, so the first shout is ready at once.
        /// </summary>
        public float cooldownTime = 3f;

        [Header("Invincibility")]
        [SerializeField] private float invincibleTime = 2f;
        public bool isInvincible;
        private float invincibleTimer;

        private InputHandler input;
        private Rigidbody2D rb;
        private SpriteAnimator spriteAnimator;
        private GameObject currentDistraction;

        private void Awake()
        {
            input = GetComponent<InputHandler>();
            rb = GetComponent<Rigidbody2D>();
            spriteAnimator = GetComponent<SpriteAnimator>();
        }

        private void Update()
        {
            cooldown += Time.deltaTime;

            // Holding distract shouts again each time cooldown climbs back to cooldownTime, every
            // 3 s with the defaults.
            if (input.Distract && cooldown >= cooldownTime)
            {
                currentDistraction = Instantiate(distraction, transform.position, Quaternion.identity);
                currentDistraction.GetComponent<Distraction>().owner = gameObject;
                // Lives distractionTime seconds (0.5 by default). While it exists,
                // currentDistraction is truthy and the Distract states show.
                Destroy(currentDistraction, distractionTime);
                cooldown = 0f;
            }

            // AmalgamationMovement sets isInvincible when the players split; it clears itself.
            if (isInvincible)
            {
                invincibleTimer += Time.deltaTime;
                if (invincibleTimer >= invincibleTime)
                {
                    isInvincible = false;
                    invincibleTimer = 0f;
                }
            }

            bool walking = input.Move != Vector2.zero;
            if (currentDistraction)
            {
                spriteAnimator.state = walking ? AnimationState.WalkDistract : AnimationState.Distract;
            }
            else
            {
                spriteAnimator.state = walking ? AnimationState.Walk : AnimationState.Idle;
            }
        }

        private void FixedUpdate()
        {
            // Input is scaled by speed and the fixed step. With speed 5 and a 0.02 s step, an
            // input of (1, 0) moves 0.1 units per step.
            rb.MovePosition(rb.position + input.Move * speed * Time.fixedDeltaTime);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Enemy") && !isInvincible)
            {
                Manager.instance.EndRound();
            }
        }
    }
}
