using UnityEngine;

namespace Vo
{
    public class Tap
    {
        public Vector3 pos;
    }

    public class VoInput : MonoBehaviour
    {
        /// <summary>The tap of this frame, or null when the pointer was not pressed.</summary>
        public Tap GetTap()
        {
            return Input.GetMouseButtonDown(0) ? new Tap { pos = Input.mousePosition } : null;
        }

        /// <summary>Where the camera's ray through the screen position meets the plane.</summary>
        public static Vector3 WorldPos(Vector3 screenPos, Vector3 planeNormal, Vector3 planePoint, Camera camera)
        {
            Ray ray = camera.ScreenPointToRay(screenPos);
            float distance = Vector3.Dot(planePoint - ray.origin, planeNormal) / Vector3.Dot(ray.direction, planeNormal);
            return ray.origin + ray.direction * distance;
        }
    }
}
