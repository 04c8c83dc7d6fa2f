/*
 * An empty component with no behaviour.
 */
using UnityEngine;

namespace EvviTro
{
    public class GetScore : MonoBehaviour
    {       
        void Start()
        {
            
        }
       
        void Update()
        {
            
        }
    }
}
