using UnityEngine;

namespace EvviTro
{
    public class EnemyPlaceholderScript_DeleteMe : MonoBehaviour
    {
        private float speed = 1f; 

        // Start is called before the first frame update
        private void Start()
        {
        
        }

        // Update is called once per frame
        private void Update()
        {
            // Moves down at 1 unit per second with no bounds and no despawn.
            transform.Translate(Vector2.down * speed * Time.deltaTime);
        }
    }
}
