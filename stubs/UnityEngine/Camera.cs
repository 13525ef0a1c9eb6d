// Stand-in for Unity's Camera: a perspective projection from fieldOfView and the screen size for the
// screen/world conversions; Camera.main is the enabled camera tagged MainCamera. It renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float TanHalf
        {
            get { return (float)System.Math.Tan(fieldOfView * 0.5f * (System.MathF.PI / 180f)); }
        }

        /// <summary>
        /// Aspect comes from the screen size even when targetTexture is set, whereas Unity uses the
        /// target texture's size for a camera that renders to one.
        /// </summary>
        float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * TanHalf * Aspect, (2 * position.y / Screen.height - 1) * TanHalf, 1);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z == 0 ? 1e-6f : local.z;
            return new Vector3((local.x / (z * TanHalf * Aspect) + 1) * 0.5f * Screen.width, (local.y / (z * TanHalf) + 1) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * TanHalf * Aspect * position.z, (2 * position.y / Screen.height - 1) * TanHalf * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>
        /// Draws nothing, whereas Unity's Render draws the camera's view into its target.
        /// </summary>
        public void Render()
        {
        }
    }
}
