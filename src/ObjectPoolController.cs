using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses game objects: Destroy puts an instance made by Instantiate back into its prefab's pool,
/// inactive, and Instantiate takes it out again before it makes a new one.
/// </summary>
public static class ObjectPoolController
{
	private static Dictionary<GameObject, GameObject> _prefabOfInstance = new Dictionary<GameObject, GameObject>();
	private static Dictionary<GameObject, Stack<GameObject>> _pools = new Dictionary<GameObject, Stack<GameObject>>();

	/// <summary>
	/// A reused instance is active again at the new place and starts again, as a new one does.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		Stack<GameObject> pool;
		if (_pools.TryGetValue(prefab, out pool) && pool.Count > 0)
		{
			GameObject instance = pool.Pop();
			instance.transform.position = position;
			instance.transform.rotation = rotation;
			instance.SetActive(true);
			instance.SendMessage("Start");
			return instance;
		}
		GameObject created = GameObject.Instantiate(prefab, position, rotation);
		_prefabOfInstance[created] = prefab;
		return created;
	}

	/// <summary>
	/// Destroys an object that did not come from a pool.
	/// </summary>
	public static void Destroy(GameObject obj)
	{
		GameObject prefab;
		if (!_prefabOfInstance.TryGetValue(obj, out prefab))
		{
			GameObject.Destroy(obj);
			return;
		}
		obj.SetActive(false);
		if (!_pools.ContainsKey(prefab))
		{
			_pools[prefab] = new Stack<GameObject>();
		}
		_pools[prefab].Push(obj);
	}
}
