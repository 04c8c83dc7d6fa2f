/*
 * Shows a player's cooldown progress as an image fill ratio. For example, a cooldown of 1.5
 * against a cooldownTime of 3 gives 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvviTro
{
    public class ChargingBar : MonoBehaviour
    {
        public PlayerMovement playerMovement;
        public Image chargingBar;

        private void Update()
        {
            if (playerMovement == null) return;

            // Once cooldown passes cooldownTime, the bar keeps its last fill value.
            if (playerMovement.cooldown <= playerMovement.cooldownTime)
            {
                chargingBar.fillAmount = playerMovement.cooldown / playerMovement.cooldownTime;
            }
        }
    }
}
