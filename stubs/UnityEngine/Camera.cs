// Stand-in for Unity's Camera: a perspective or orthographic projection (or one set by hand) over
// the full screen, with the conversions between world, viewport and screen points and rays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Every camera made so far; destroyed ones are dropped as they are met.
		private static readonly List<Camera> g_Cameras = new List<Camera>();

		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;

		private bool m_HasCustomProjection;
		private Matrix4x4 m_CustomProjection;

		public Camera()
		{
			g_Cameras.Add(this);
		}

		// The first enabled camera on a live scene object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				g_Cameras.RemoveAll(in_Camera => in_Camera == null);
				foreach (Camera camera in g_Cameras)
				{
					if (camera.enabled && Lifecycle.IsLive(camera.gameObject) && camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		// Vertical, in degrees.
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		// Half the view's height in world units.
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float aspect => (float)Screen.width / Screen.height;

		// Built from the settings above until one is set; a set matrix stays in use.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_HasCustomProjection)
				{
					return m_CustomProjection;
				}
				if (m_Orthographic)
				{
					float halfWidth = m_OrthographicSize * aspect;
					return Matrix4x4.Ortho(-halfWidth, halfWidth, -m_OrthographicSize, m_OrthographicSize, m_NearClipPlane, m_FarClipPlane);
				}
				return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
			}
			set
			{
				m_CustomProjection = value;
				m_HasCustomProjection = true;
			}
		}

		// World to camera space: the camera sits at the origin looking down -z.
		private Matrix4x4 WorldToCamera()
		{
			Matrix4x4 view = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			view.m20 = -view.m20;
			view.m21 = -view.m21;
			view.m22 = -view.m22;
			view.m23 = -view.m23;
			return view;
		}

		// x and y from 0 to 1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 in_Position)
		{
			Vector3 local = WorldToCamera().MultiplyPoint(in_Position);
			Vector3 projected = projectionMatrix.MultiplyPoint(local);
			return new Vector3((projected.x + 1f) * 0.5f, (projected.y + 1f) * 0.5f, -local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 in_Position) => ViewportToScreenPoint(WorldToViewportPoint(in_Position));
		public Vector3 ScreenToViewportPoint(Vector3 in_Position) => new Vector3(in_Position.x / Screen.width, in_Position.y / Screen.height, in_Position.z);
		public Vector3 ViewportToScreenPoint(Vector3 in_Position) => new Vector3(in_Position.x * Screen.width, in_Position.y * Screen.height, in_Position.z);

		// From the near plane through the screen point (pixels, z ignored).
		public Ray ScreenPointToRay(Vector3 in_Position)
		{
			Matrix4x4 clipToWorld = (projectionMatrix * WorldToCamera()).inverse;
			Vector3 viewport = ScreenToViewportPoint(in_Position);
			float x = viewport.x * 2f - 1f;
			float y = viewport.y * 2f - 1f;
			Vector3 near = clipToWorld.MultiplyPoint(new Vector3(x, y, -1f));
			Vector3 far = clipToWorld.MultiplyPoint(new Vector3(x, y, 1f));
			return new Ray(near, far - near);
		}
	}
}
