/*
 * Spawns enemies at random NavMesh points around this object. Spawn interval and enemy cap both
 * come from Manager curves evaluated at elapsed time.
 */
using UnityEngine;
using UnityEngine.AI;

namespace EvviTro
{
    public class EnemySpawner : MonoBehaviour
    {
        [Header ("Variables")]
        [SerializeField] float spawnRadius;
        [Header ("Enemy Prefabs")]
        [SerializeField] GameObject enemy;
        [SerializeField] GameObject burstEnemy;
        [SerializeField] GameObject bigEnemy;

        private float spawnTimer; 
        private float timer; 

        private void Update()
        {
            // spawnTimer measures the time since the last spawn check. timer is total elapsed time
            // and is the input to both curves.
            spawnTimer += Time.deltaTime;
            timer += Time.deltaTime;

            // Spawn
            if (spawnTimer > Manager.instance.spawnRate.Evaluate(timer))
            {
                if (Manager.instance.currentEnemyCount < Manager.instance.enemyLimit.Evaluate(timer))
                {
                    SpawnEnemy();
                }
               
                // Subtracting the interval, rather than resetting to zero, keeps the overshoot.
                // The timer still advances when the cap blocks a spawn.
                spawnTimer -= Manager.instance.spawnRate.Evaluate(timer);
            }   
        }

        private void SpawnEnemy()
        {
            // Try to get random point to spawn in
            if (RandomPoint(transform.position, spawnRadius, out Vector2 point))
            {
                // The integer range 0 to 4 gives a 3 in 5 chance of a normal enemy and a 1 in 5
                // chance each of a burst or a big enemy.
                switch (Random.Range(0, 5)) 
                {
                    case 0: case 1: case 2: 
                        Instantiate(enemy, point, Quaternion.identity);
                        break;
                    case 3:
                        Instantiate(burstEnemy, point, Quaternion.identity);
                        break;
                    case 4:
                        Instantiate(bigEnemy, point, Quaternion.identity);
                        break;
                    default: 
                        break;
                }
               
                // The count rises only when a point was found.
                Manager.instance.currentEnemyCount++;
            }

        }

        /// <summary>
        /// Attempts to Random Point in NavMesh. 
        /// </summary>
        private bool RandomPoint(Vector2 center, float range, out Vector2 result)
        {
            // Try to randomly get a valid point 30 times
            for (int i = 0; i < 30; i++)
            {
                // Samples a random point within range of center and accepts the nearest NavMesh
                // position within 1 unit. It makes up to 30 attempts, then returns false with a
                // zero result.
                if (NavMesh.SamplePosition(center + (Random.insideUnitCircle * range), out NavMeshHit hit, 1.0f, NavMesh.AllAreas))
                {
                    result = hit.position;
                    return true;
                }
            }
            // Otherwise...
            result = Vector2.zero;
            return false;
        }
    }
}
