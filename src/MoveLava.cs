/*
 * Raises the lava at constant speed while canMove is set and never lets it lag farther below the
 * main camera than its starting gap, which Start measures and RestartPosition restores.
 */
using UnityEngine;

public class MoveLava : MonoBehaviour {

	public static MoveLava Instance;

	Vector3 up;
	public float speed;
	public bool canMove;
	float distanceToCam;
	float iniDistanceToCam = 13f;


	void Awake() 
	{
		Instance = this;

	}

	void Start () 
	{
		// The gap is rounded up after subtracting 1; for example, a 13.4 gap gives 13.
		iniDistanceToCam = Mathf.Ceil(Mathf.Abs(transform.position.y - Camera.main.transform.position.y) -1f);
		up = new Vector3 (0,speed,0);
	}

	void Update () 
	{
		if (canMove)
		{
			

			distanceToCam = Mathf.Ceil(Mathf.Abs(transform.position.y - Camera.main.transform.position.y) -1f);

			if(distanceToCam > iniDistanceToCam)
			{
				transform.position = new Vector3(0,Camera.main.transform.position.y -  iniDistanceToCam , 1f);
			}

			transform.position += up * Time.deltaTime;
		}
	}

	public  void RestartPosition() 
	{
		transform.position = new Vector3(0,Camera.main.transform.position.y -  iniDistanceToCam , 1f);
	}
	

}
