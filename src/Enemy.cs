/*
 * Per-enemy scoring and capture handling. Touching a capture zone awards points, shows a popup
 * with the zone's progress, and hands the enemy to its AgentMovement. Touching a distraction
 * redirects it. It also keeps Manager's live enemy count in step with captures and destruction.
 */
using UnityEngine;

namespace EvviTro
{
    public class Enemy : MonoBehaviour
    {
        [SerializeField] private int score = 1;
        [SerializeField] private AgentMovement agentMovement;
        [SerializeField] private GameObject scorePopup;

        public int GetScore()
        {
            return score;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "CaptureZone")
            {
                CaptureZone zone = other.gameObject.GetComponent<CaptureZone>();
                // Global score gains score × 100 at capture, separately from the zone's own count.
                Manager.instance.score += score * 100;

                // Instantiate pop-up point
                GameObject popup = Instantiate(scorePopup, transform.position, Quaternion.identity);
                
                //Set ready bar to READY if threshold met
                if (zone.score + score >= zone.threshold)
                {
                    popup.GetComponentInChildren<TMPro.TMP_Text>().text = "READY";
                }
                else
                {
                    popup.GetComponentInChildren<TMPro.TMP_Text>().text = (zone.score + score).ToString() + "/" + zone.threshold.ToString();
                }

                // Turning off the collider stops this enemy from triggering the zone or
                // distractions again.
                GetComponent<Collider2D>().enabled = false;
                agentMovement.OnCapture(other.gameObject, transform);
                Manager.instance.currentEnemyCount--;
            }
            else if (other.gameObject.tag == "Distraction")
            {
                agentMovement.Distract(other.gameObject);
            }
        }

        private void OnDestroy()
        {
            // The count is reduced on destruction only when agentMovement.captured is false.
            if (agentMovement.captured == false)
            {
                Manager.instance.currentEnemyCount--;
            }
        }
    }
}
