/*
 * Joins a PlayerInput for each gamepad that is used while not yet paired. It then assigns each
 * joined controller to the next InputHandler that registered itself in players.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.LowLevel;

namespace EvviTro
{
    public class InputAssigner : MonoBehaviour
    {
        // Reference to self
        public static InputAssigner Instance;
        
        [HideInInspector] public List<InputHandler> players = new List<InputHandler>();
        [SerializeField] private GameObject controllerPrefab;
        
        private PlayerInputManager playerInputManager;
        private int count;
        
        private void Awake()
        {
            // Reference to self
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }

            players.Clear();
            
            playerInputManager = GetComponent<PlayerInputManager>();
            // Each joined gamepad is given an instance of controllerPrefab.
            playerInputManager.playerPrefab = controllerPrefab;
        }

        private void OnEnable() 
        {
            InputUser.onUnpairedDeviceUsed += PairDevice;
            // This is a counter, so each enable is matched by a decrement in OnDisable.
            InputUser.listenForUnpairedDeviceActivity++;
        }

        private void OnDisable() 
        {
            InputUser.onUnpairedDeviceUsed -= PairDevice;
            InputUser.listenForUnpairedDeviceActivity--;
        }

        private void PairDevice(InputControl control, InputEventPtr eventPtr)
        {
            if (control.device is Gamepad)
            {
                // Passing -1 for both indices lets the manager choose them, and the device is
                // paired to the new player. Other device types are ignored.
                playerInputManager.JoinPlayer(-1, -1, null, control.device);
            }
        }

        private void OnPlayerJoined(PlayerInput player)
        {
            // count is the number of handlers already given a controller. Joins that arrive when
            // no handler is waiting are ignored.
            if (players.Count > count)
            {
                players[count].controller = player.gameObject.GetComponent<ControllerInput>();
                count += 1;
            }
        }
    }
}
