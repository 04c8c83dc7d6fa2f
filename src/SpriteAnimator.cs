using UnityEngine;

namespace EvviTro
{
    /// <summary>
    /// Shows the frame of the current state on this object's SpriteRenderer every frame.
    /// </summary>
    public class SpriteAnimator : MonoBehaviour
    {
        public AnimationState state;

        [Header("Animation")]
        [SerializeField] private AnimationSprites sprites;
        [SerializeField] private int frameOffset;

        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void Update()
        {
            spriteRenderer.sprite = sprites.GetSprite(state, Time.time, frameOffset);
        }
    }
}
