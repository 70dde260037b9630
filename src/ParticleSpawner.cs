/*
 * Recycles particle effect instances instead of destroying them. Spawn pops a hidden instance from
 * the stack kept for that prefab name, or loads and instantiates the prefab; it then records the
 * instance's name, reparents it and activates it. Despawn looks that name up, deactivates the
 * instance, moves it under the pool root and pushes it back. Delayed despawns run as coroutines on
 * a hidden DespawnTimer object, since a static class cannot run them itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the particle effects the board and popups show. An effect is spawned by its prefab
/// name (Resources/Particles/&lt;name&gt;); a despawned effect is hidden under PartiplePoolRoot and
/// reused by the next spawn of the same name. The root is the scene's particle spawner object
/// (GameUIController.particleSpawnerObject).
/// </summary>
public static class ParticleSpawner
{
    private const string ParticlesFolder = "Particles/";

    /// <summary>
    /// Unity's null check is also true for a destroyed object. If the holder is destroyed, the
    /// getter picks or makes a new root on next use.
    /// </summary>
    private static Transform partiplePoolRoot;

    public static Transform PartiplePoolRoot
    {
        get
        {
            if (partiplePoolRoot == null)
            {
                GameObject holder = null;
                if (LannoLin.Controllers.GameUIController.Instance != null)
                    holder = LannoLin.Controllers.GameUIController.Instance.particleSpawnerObject;
                if (holder == null)
                    holder = new GameObject("ParticleSpawner");
                partiplePoolRoot = holder.transform;
            }
            return partiplePoolRoot;
        }
    }

    public static class ParticlePool
    {
        /// <summary>
        /// Free instances per prefab name. Because this is a stack, the most recently despawned
        /// instance is reused first.
        /// </summary>
        private static readonly Dictionary<string, Stack<Transform>> despawned = new Dictionary<string, Stack<Transform>>();
        /// <summary>
        /// Lets Despawn find an instance's stack. An instance not listed here, because it was never
        /// spawned or is already despawned, is ignored, so a second Despawn cannot push it twice.
        /// </summary>
        private static readonly Dictionary<Transform, string> spawnedNames = new Dictionary<Transform, string>();

        public static Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, PartiplePoolRoot);
        }

        public static Transform Spawn(string prefabName, Transform parent)
        {
            Transform instance = null;
            Stack<Transform> free;
            if (despawned.TryGetValue(prefabName, out free))
            {
                // Skips pooled entries destroyed meanwhile. With a destroyed entry on top of a
                // live one, the destroyed one is popped and dropped, then the live one is
                // returned.
                while (instance == null && free.Count > 0)
                    instance = free.Pop();
            }

            if (instance == null)
            {
                GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(ParticlesFolder + prefabName));
                // Drops the "(Clone)" suffix that Instantiate adds, keeping the object named after
                // its prefab.
                go.name = prefabName;
                instance = go.transform;
            }

            spawnedNames[instance] = prefabName;
            instance.SetParent(parent);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public static void Despawn(Transform instance)
        {
            string prefabName;
            if (instance == null || !spawnedNames.TryGetValue(instance, out prefabName))
                return;

            spawnedNames.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(PartiplePoolRoot);

            Stack<Transform> free;
            if (!despawned.TryGetValue(prefabName, out free))
            {
                free = new Stack<Transform>();
                despawned[prefabName] = free;
            }
            free.Push(instance);
        }

        public static void Despawn(Transform instance, float delay)
        {
            DespawnTimer.Instance.StartCoroutine(DespawnAfter(instance, delay));
        }

        private static IEnumerator DespawnAfter(Transform instance, float delay)
        {
            yield return new WaitForSeconds(delay);
            Despawn(instance);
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
                    GameObject go = new GameObject("ParticlePoolTimer");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    instance = go.AddComponent<DespawnTimer>();
                }
                return instance;
            }
        }
    }
}
