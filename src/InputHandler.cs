/*
 * Reads one player's move and distract input, either from its own input actions or from an
 * assigned gamepad ControllerInput. It registers with InputAssigner so a gamepad can be given to
 * it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace EvviTro
{
    public class InputHandler : MonoBehaviour
    {
        public ControllerInput controller;

        [SerializeField] private InputActionReference move;
        [SerializeField] private InputActionReference distract;

        public Vector2 Move 
        {
            get
            {   
                // The gamepad is used only while it has non-zero move or distract input. Otherwise
                // the action values are read.
                return (CheckControllerInput() == false) ? move.action.ReadValue<Vector2>() : controller.Move;
            }
        }

        public bool Distract
        {
            get
            {
                // As with Move, distract counts only when the value is exactly 1.
                return (CheckControllerInput() == false) ? distract.action.ReadValue<float>() == 1 : controller.Distract;
            }
        }

        private void OnEnable()
        {
            move.action.Enable();
            distract.action.Enable();
        }

        private void Start()
        {
            // Handlers are added in Start order, and that order decides which gamepad join each
            // one receives.
            if (InputAssigner.Instance != null)
                InputAssigner.Instance.players.Add(this);
        }

        private void OnDisable()
        {
            move.action.Disable();
            distract.action.Disable();
        }

        private bool CheckControllerInput()
        {
            bool check = controller != null;
            
            if (check)
                check = controller.Move != Vector2.zero || controller.Distract;

            return check;
        }
    }
}
