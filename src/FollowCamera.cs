/*
 * Keeps an orthographic camera centred on the bounding box of all its targets and zooms by the
 * box's larger side. It clamps the camera so its view stays inside a boundary rectangle centred on
 * the origin.
 */
using UnityEngine;

namespace EvviTro
{
    public class FollowCamera : MonoBehaviour
    {
        // Movement variables for camera movement
        [SerializeField] private Transform[] targets;
        [SerializeField] private float smoothing = 5f;
        [SerializeField] private Vector2 boundary = Vector2.one;

        // Zoom variables
        [SerializeField] private AnimationCurve zoomLevel = AnimationCurve.Linear(0, 2.5f, 10, 5f);
        [SerializeField] private float zoomSmoothing = 3f;

        // Camera variable
        private Camera camera;

        private void Start()
        {
            camera = GetComponent<Camera>();

            // Snaps straight to position on the first frame instead of sliding in.
            MoveCamera(false);
        }

        private void LateUpdate()
        {
            MoveCamera(smoothing > 0);
        }
        
        private void MoveCamera(bool lerp)
        {
            // With no targets, the camera does not move.
            if (targets.Length == 0)
                return;

            Bounds bounds = new Bounds(targets[0].position, Vector3.zero);
                
            for (int i = 1; i < targets.Length; ++i)
                bounds.Encapsulate(targets[i].position);

            Vector3 pos = bounds.center;
            float distance = Mathf.Max(bounds.size.x, bounds.size.y);

            // The camera zooms in/out depending on the amalgamation's distance between the player(s)
            if (zoomSmoothing > 0)
            {
                camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, zoomLevel.Evaluate(distance), Time.deltaTime * zoomSmoothing);
            }
            else
            {
                camera.orthographicSize = zoomLevel.Evaluate(distance);
            }

            // Keeps the view edges inside boundary. With boundary 32×18, size 5 and aspect 16/9, x
            // is held within about ±7.11 and y within ±4.
            pos.x = Mathf.Clamp(pos.x, -boundary.x / 2 + (camera.orthographicSize * camera.aspect), boundary.x / 2 - (camera.orthographicSize * camera.aspect));
            pos.y = Mathf.Clamp(pos.y, -boundary.y / 2 + camera.orthographicSize, boundary.y / 2 - camera.orthographicSize);
            pos.z = transform.position.z;
                
            if (lerp)
            {
                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * smoothing);
            } 
            else 
            {
                transform.position = pos;
            } 
        }

        private void OnDrawGizmos() {
            // Example:  map is 18 by 32, we would then use the value of 18, 32.
            Gizmos.DrawWireCube(Vector3.zero, boundary);
        }
    }
}
