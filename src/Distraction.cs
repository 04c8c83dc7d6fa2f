/*
 * Plays a one-shot sprite animation each time the object is enabled, then clears the sprite. The
 * owner field is left for other code to set.
 */
using System.Collections;
using UnityEngine;

namespace EvviTro
{
    public class Distraction : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer animRenderer;
        [SerializeField] private float frameRate;
        [SerializeField] private Sprite[] animation;

        [SerializeField] public GameObject attractEffect;
        [System.NonSerialized] public GameObject owner;

        private Coroutine anim;

        private void OnEnable()
        {
            // The coroutine handle is kept so OnDisable can stop a run that is still playing.
            anim = StartCoroutine(Animate(animation));
        }

        private void OnDisable()
        {
            if (anim != null)
            {
                StopCoroutine(anim);
            }
        }

        /// <summary>
        /// Animates sprites from sprite list.
        /// </summary>
        private IEnumerator Animate(Sprite[] sprites)
        {
            // Shows each sprite for frameRate seconds, in order, once.
            for (int i = 0; i < sprites.Length; i++)
            {
                animRenderer.sprite = sprites[i];

                yield return new WaitForSeconds(frameRate);
            }

            // The renderer is left empty when the sequence ends.
            animRenderer.sprite = null;
        }
    }
}
