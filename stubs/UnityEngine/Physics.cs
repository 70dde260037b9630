// Stand-in for Unity's physics: colliders and bodies keep their settings, nothing moves or collides,
// and every raycast hits nothing (a default hit whose collider is null and which tests false).
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		internal Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Transform transform
		{
			get { return null; }
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider
		{
			get { return null; }
		}

		public Transform transform
		{
			get { return null; }
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return default(RaycastHit2D);
		}
	}

	public struct LayerMask
	{
		// Unity's built-in layers; no other layer is defined here.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				default: return -1;
			}
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public class Rigidbody2D : Component
	{
		// Nothing moves here, so a force changes nothing.
		public void AddForce(Vector2 force)
		{
		}
	}

	public class Collision2D
	{
		public GameObject gameObject { get; set; }
	}
}
