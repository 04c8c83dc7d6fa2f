/*
 * Stores the latest callback contexts from a PlayerInput and reads move and distract values from
 * them on demand.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace EvviTro
{
    public class ControllerInput : MonoBehaviour
    {
        [SerializeField] private InputAction.CallbackContext move;
        [SerializeField] private InputAction.CallbackContext distract;

        public Vector2 Move => move.ReadValue<Vector2>();
        /// <summary>
        /// Distract is true only when the stored value is exactly 1, meaning fully pressed.
        /// </summary>
        public bool Distract => distract.ReadValue<float>() == 1;

        /// <summary>
        /// These are bound as PlayerInput action callbacks. Each call replaces the stored context.
        /// </summary>
        public void OnMove(InputAction.CallbackContext context)
        {
            move = context;
        }

        public void OnDistract(InputAction.CallbackContext context)
        {
            distract = context;
        }
    }
}
