// Stand-in for UnityEngine.Camera: view/projection maths between world, screen and viewport (no drawing).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        bool m_Orthographic;
        float m_OrthographicSize = 5f;
        float m_FieldOfView = 60f;
        float m_Near = 0.3f;
        float m_Far = 1000f;
        float m_Aspect = -1f;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        bool m_CustomProjection;
        Matrix4x4 m_Projection;
        bool m_CustomWorldToCamera;
        Matrix4x4 m_WorldToCamera;

        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Enabled cameras on active objects.
        public static Camera[] allCameras
        {
            get
            {
                System.Collections.Generic.List<Camera> list = new System.Collections.Generic.List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        // Width over height of the pixel rect unless set.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                {
                    return m_Aspect;
                }
                float h = pixelHeight;
                return h > 0f ? pixelWidth / h : 1f;
            }
            set { m_Aspect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = Screen.width;
                float h = Screen.height;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
            set
            {
                float w = Screen.width;
                float h = Screen.height;
                m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public float pixelWidth
        {
            get { return pixelRect.width; }
        }

        public float pixelHeight
        {
            get { return pixelRect.height; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection)
                {
                    return m_Projection;
                }
                if (m_Orthographic)
                {
                    float h = m_OrthographicSize;
                    float w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, m_Near, m_Far);
                }
                return Matrix4x4.Perspective(m_FieldOfView, aspect, m_Near, m_Far);
            }
            set
            {
                m_Projection = value;
                m_CustomProjection = true;
            }
        }

        public void ResetProjectionMatrix()
        {
            m_CustomProjection = false;
        }

        // Camera space looks down -z (OpenGL convention), as in Unity.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (m_CustomWorldToCamera)
                {
                    return m_WorldToCamera;
                }
                Transform t = transform;
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(t.position, t.rotation, Vector3.one).inverse;
            }
            set
            {
                m_WorldToCamera = value;
                m_CustomWorldToCamera = true;
            }
        }

        public void ResetWorldToCameraMatrix()
        {
            m_CustomWorldToCamera = false;
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get { return worldToCameraMatrix.inverse; }
        }

        // x, y in pixels; z = distance in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect pr = pixelRect;
            return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 cam = worldToCameraMatrix.MultiplyPoint(position);
            Vector4 clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -cam.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // z = distance in front of the camera in world units.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 near;
            Vector3 far;
            ViewportLine(position, out near, out far);
            // Point on the line near-far whose camera-space depth is position.z.
            float dz = far.z - near.z;
            float t = dz == 0f ? 0f : (-position.z - near.z) / dz;
            Vector3 cam = near + (far - near) * t;
            return cameraToWorldMatrix.MultiplyPoint(cam);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near;
            Vector3 far;
            ViewportLine(position, out near, out far);
            Matrix4x4 toWorld = cameraToWorldMatrix;
            Vector3 a = toWorld.MultiplyPoint(near);
            Vector3 b = toWorld.MultiplyPoint(far);
            return new Ray(a, b - a);
        }

        // Camera-space points on the near and far planes under a viewport point.
        void ViewportLine(Vector3 viewport, out Vector3 near, out Vector3 far)
        {
            Matrix4x4 inv = projectionMatrix.inverse;
            float x = viewport.x * 2f - 1f;
            float y = viewport.y * 2f - 1f;
            near = inv.MultiplyPoint(new Vector3(x, y, -1f));
            far = inv.MultiplyPoint(new Vector3(x, y, 1f));
        }
    }
}
