/*
 * Each time the set key is pressed, spawns the prefab at this object's position and rotation,
 * through the object pool if flagged.
 */
using UnityEngine;

public class FxTester : MonoBehaviour
{
	public GameObject FxPrefab;
	public bool PoolableFx;
	public KeyCode Key;
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(Key))
		{
			if (PoolableFx)
				ObjectPoolController.Instantiate(FxPrefab, transform.position, transform.rotation);
			else
				Instantiate(FxPrefab, transform.position, transform.rotation);
		}
	}
}
