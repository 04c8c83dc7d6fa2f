using UnityEngine;
using UnityEngine.AI;

namespace EvviTro
{
    /// <summary>
    /// Moves an enemy: it sleeps where it spawned until a distraction wakes it, then chases the
    /// distraction's owner until a capture zone takes it.
    /// </summary>
    public class AgentMovement : MonoBehaviour
    {
        public bool captured;

        private NavMeshAgent agent;
        private SpriteAnimator spriteAnimator;
        private Transform target;

        private void Awake()
        {
            agent = GetComponent<NavMeshAgent>();
            spriteAnimator = GetComponent<SpriteAnimator>();
            spriteAnimator.state = AnimationState.NPCSleep;
        }

        private void Update()
        {
            // The destination follows the chased player every frame.
            if (target)
            {
                agent.SetDestination(target.position);
            }
        }

        public void Distract(GameObject distraction)
        {
            if (captured) return;

            Distraction source = distraction.GetComponent<Distraction>();
            Instantiate(source.attractEffect, transform.position, Quaternion.identity);
            target = source.owner.transform;
            spriteAnimator.state = AnimationState.NPCChase;
        }

        /// <summary>
        /// Ends any chase and walks the enemy to the zone's centre.
        /// </summary>
        public void OnCapture(GameObject zone, Transform enemy)
        {
            captured = true;
            target = null;
            agent.SetDestination(zone.transform.position);
            spriteAnimator.state = AnimationState.Idle;
        }
    }
}
