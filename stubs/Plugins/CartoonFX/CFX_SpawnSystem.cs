// Stand-in for Cartoon FX's CFX_SpawnSystem: a small pool of copies per effect prefab (the copies belong to
// the scene). GetNextObject hands out an inactive copy (or a new one while the pool is small, else the
// oldest) and activates it if asked.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
	private const int POOL_SIZE = 10;

	private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
	{
		if (sourceObj == null) return null;
		foreach (GameObject dead in new List<GameObject>(pools.Keys).FindAll(k => k == null)) pools.Remove(dead);
		List<GameObject> pool;
		if (!pools.TryGetValue(sourceObj, out pool)) pools[sourceObj] = pool = new List<GameObject>();
		pool.RemoveAll(o => o == null);

		GameObject next = pool.Find(o => !o.activeSelf);
		if (next == null) next = pool.Count < POOL_SIZE ? (GameObject)Instantiate(sourceObj) : pool[0];
		pool.Remove(next);
		pool.Add(next);

		next.SetActive(false);
		if (activateObject) next.SetActive(true);
		return next;
	}
}
