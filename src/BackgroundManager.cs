using UnityEngine;

public class BackgroundManager : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// Removes this object once it is below a world height of -15.
		if(transform.position.y <= -15f)
		{
			Destroy(gameObject);
		}
	}

}
