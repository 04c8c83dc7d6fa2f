// Stand-in for Unity's Input System package, which no registry serves: the members the game calls.
// The devices are the host's: it sets what a player's keys read, and moves a gamepad.
using System;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private bool enabled;
        /// <summary>What the bound keys read now; the host sets it, as a keyboard would.</summary>
        public object value;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public T ReadValue<T>() where T : struct => enabled && value is T read ? read : default;

        public struct CallbackContext
        {
            internal object value;

            public T ReadValue<T>() where T : struct => value is T read ? read : default;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; } = new InputAction();
    }

    public class PlayerInput : MonoBehaviour { }

    public class PlayerInputManager : MonoBehaviour
    {
        public GameObject playerPrefab;

        // Sends OnPlayerJoined to its own GameObject, as its Send Messages behaviour would.
        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null, InputDevice pairWithDevice = null)
        {
            PlayerInput player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity).GetComponent<PlayerInput>();
            pairWithDevice.user = player;
            gameObject.Send("OnPlayerJoined", player);
            return player;
        }
    }

    public class InputControl
    {
        public InputDevice device { get; protected set; }
    }

    public class InputDevice : InputControl
    {
        internal PlayerInput user;

        public InputDevice() => device = this;
    }

    public class Gamepad : InputDevice
    {
        /// <summary>The host moves the stick and sets the distract button (0 or 1). A pad no
        /// player holds is reported as unpaired; a paired one reaches its PlayerInput's
        /// GameObject as OnMove and OnDistract, as PlayerInput's wired events would.</summary>
        public void Use(Vector2 stick, float button)
        {
            if (!user && InputUser.listenForUnpairedDeviceActivity > 0) InputUser.onUnpairedDeviceUsed?.Invoke(this, default);
            if (!user) return;
            user.gameObject.Send("OnMove", new InputAction.CallbackContext { value = stick });
            user.gameObject.Send("OnDistract", new InputAction.CallbackContext { value = button });
        }
    }
}

namespace UnityEngine.InputSystem.Users
{
    public static class InputUser
    {
        public static Action<InputControl, InputEventPtr> onUnpairedDeviceUsed;
        public static int listenForUnpairedDeviceActivity;
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public struct InputEventPtr { }
}
