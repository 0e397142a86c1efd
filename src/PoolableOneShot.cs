using UnityEngine;

public class PoolableOneShot : MonoBehaviour {

	// Use this for initialization
	void Start () {
		particleEmitter.Emit ();
	}
	
	// Update is called once per frame
	void Update () {
		// Returns the object to the pool once every particle from the single burst has died.
		if (particleEmitter.particleCount == 0)
			ObjectPoolController.Destroy (gameObject);
	}
}
