using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of board pieces. A despawned piece is hidden under CandyPoolRoot and handed out again
/// by the next Spawn; CandyGenerator makes a new piece only when the pool is empty.
/// </summary>
public static class CandySpawner
{
	private static Transform candyPoolRoot;

	public static Transform CandyPoolRoot
	{
		get
		{
			if (candyPoolRoot == null)
			{
				candyPoolRoot = new GameObject("CandyPool").transform;
			}
			return candyPoolRoot;
		}
	}

	public static class CandyPool
	{
		private static readonly Stack<Transform> despawned = new Stack<Transform>();

		/// <summary>
		/// A pooled piece, shown and put under parent; null when the pool is empty.
		/// </summary>
		public static Transform Spawn(Transform parent)
		{
			Transform instance = null;
			while (instance == null && despawned.Count > 0)
			{
				instance = despawned.Pop();
			}
			if (instance != null)
			{
				instance.SetParent(parent);
				instance.gameObject.SetActive(true);
			}
			return instance;
		}

		public static void Despawn(Transform instance)
		{
			if (instance == null || despawned.Contains(instance))
				return;
			instance.gameObject.SetActive(false);
			instance.SetParent(CandyPoolRoot);
			despawned.Push(instance);
		}

		public static void Despawn(Transform instance, float delay)
		{
			if (delay <= 0f)
			{
				Despawn(instance);
				return;
			}
			// The piece leaves the board at once, so no board code finds it while it waits.
			instance.gameObject.SetActive(false);
			DespawnTimer.Instance.StartCoroutine(DespawnAfter(instance, delay));
		}

		private static System.Collections.IEnumerator DespawnAfter(Transform instance, float delay)
		{
			yield return new WaitForSeconds(delay);
			Despawn(instance);
		}

		/// <summary>
		/// Removes the pooled pieces when a level ends.
		/// </summary>
		public static void Clear()
		{
			foreach (Transform instance in despawned)
			{
				if (instance != null)
				{
					Object.Destroy(instance.gameObject);
				}
			}
			despawned.Clear();
		}
	}

	/// <summary>
	/// Runs the delayed despawns on the frame loop.
	/// </summary>
	private class DespawnTimer : MonoBehaviour
	{
		private static DespawnTimer instance;

		public static DespawnTimer Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("CandyPoolTimer");
					instance = go.AddComponent<DespawnTimer>();
				}
				return instance;
			}
		}
	}
}
