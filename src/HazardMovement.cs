/*
 * Moves a hazard each frame along world X and Y at set speeds, optionally spinning it, and bounces
 * it between limits: X limits are absolute positions, while Y limits are offsets from the Y it
 * held at Start.
 */
using UnityEngine;

public class HazardMovement : MonoBehaviour {

	public bool rotate;
	[Header("Speed")]
	public float speedX;
	public float speedY;
	[Header("X Limits")]
	[Range(0, 2.5f)]
	public float positiveX;
	[Range(-2.5f, 0)]
	public float negativeX;
	[Header("Y Limits")]
	public float positiveY;
	public float negativeY;

	 float startingY;

	// Use this for initialization
	void Start () {
		startingY = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(rotate) 
			transform.Rotate(0f,0f,650*Time.deltaTime);

		transform.Translate (speedX * Time.deltaTime, speedY * Time.deltaTime, 0, Space.World);

		if(transform.position.x > positiveX || transform.position.x < negativeX)
		{
			// Each branch steps 0.01 back inside the limit it crossed.
			transform.position = new Vector3(transform.position.x > positiveX ? positiveX - 0.01f : negativeX+0.01f, transform.position.y , transform.position.z);
			// Flipping the sign makes the next frame's translation move away from the crossed
			// limit.
			speedX *= -1f;
		}

		// For example, with startingY 4 and positiveY 1, the hazard turns back once y passes 5.
		if(transform.position.y > startingY+positiveY || transform.position.y < startingY+negativeY)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y > startingY + positiveY ? startingY + positiveY - 0.01f : startingY + negativeY+0.01f, transform.position.z);
			speedY *= -1f;
		}
	

	}
}
