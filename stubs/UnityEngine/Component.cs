// Stand-in for Unity's Component: something attached to a GameObject; shares its name and tag, and finds its siblings.
namespace UnityEngine
{
	/// <summary>
	/// Forwards name, tag, transform and lookups to its GameObject, taken at construction from
	/// GameObject.s_Constructing.
	/// </summary>
	public class Component : Object
	{
		public Component()
		{
			gameObject = GameObject.s_Constructing;
		}

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		internal override string GetName() => gameObject.name;
		internal override void SetName(string value) { gameObject.name = value; }

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
	}
}
