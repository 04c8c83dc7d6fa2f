/*
 * A sprite-sheet asset that maps each animation state to an array of sprites. GetSprite picks a
 * frame from elapsed time.
 */
using UnityEngine;

namespace EvviTro
{
    [CreateAssetMenu(fileName = "AnimationSprites", menuName = "Animation Sprites")]
    public class AnimationSprites : ScriptableObject
    {
        /// <summary>
        /// Seconds per frame. Min(0.01) keeps the division in GetSprite away from zero.
        /// </summary>
        [SerializeField, Min(0.01f)] private float frameRate = 0.25f;
        [SerializeField] private Sprite[] idleSprites;

        [Header("NPC Specific Sprites")]
        [SerializeField] private Sprite[] chaseSprites;
        [SerializeField] private Sprite[] sleepSprites;

        [Header("Player Specific Sprites")]
        [SerializeField] private Sprite[] walkSprites;
        [SerializeField] private Sprite[] distractSprites;
        [SerializeField] private Sprite[] distractWalkSprites;
        [SerializeField] private Sprite[] stuckSprites;
        [SerializeField] private Sprite[] distractStuckSprites;

        public Sprite GetSprite(AnimationState state, float time, int frameOffset)
        {
            // Truncates elapsed time into a frame count, then adds the offset. For example, time
            // 1.0 with frameRate 0.25 gives 4, plus an offset of 1 gives 5.
            int index = (int)(time / frameRate) + frameOffset;
            Sprite[] sprites = state switch
            {
                AnimationState.Idle             => idleSprites,
                AnimationState.NPCChase         => chaseSprites,
                AnimationState.NPCSleep         => sleepSprites,
                AnimationState.Walk             => walkSprites,
                AnimationState.Distract         => distractSprites,
                AnimationState.WalkDistract     => distractWalkSprites,
                AnimationState.Stuck            => stuckSprites,
                AnimationState.StuckDistract    => distractStuckSprites,
                _                               => null,
            };

            // Unmapped states and empty arrays return null. Otherwise the index wraps, so index 5
            // with 4 sprites gives frame 1.
            return (sprites == null || sprites.Length == 0) ? null : sprites[index % sprites.Length];
        }
    }
}
