// Stand-in for Unity's Camera: keeps its settings and turns screen points into rays as an orthographic
// camera of size 5 would (Unity's default); it renders nothing.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}

	public class Camera : Behaviour
	{
		private const float OrthographicSize = 5f;
		private float m_Aspect = -1f;

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		// The screen's aspect unless one was set.
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		// The camera tagged "MainCamera" if there is one, else the first camera in the scene.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (cam.gameObject.CompareTag("MainCamera"))
						return cam;
					if (first == null)
						first = cam;
				}
				return first;
			}
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float halfHeight = OrthographicSize;
			float halfWidth = OrthographicSize * aspect;
			float dx = (pos.x / Screen.width * 2f - 1f) * halfWidth;
			float dy = (pos.y / Screen.height * 2f - 1f) * halfHeight;
			Quaternion rot = transform.rotation;
			Vector3 origin = transform.position + rot * new Vector3(dx, dy, 0f);
			return new Ray(origin, rot * Vector3.forward);
		}
	}
}
