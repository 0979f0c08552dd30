/*
 * Keeps three warning signs a fixed height above the camera. When triggered for a side, it fades
 * that sign in and out over five passes with a sound, then spawns a random boulder 7.5 units above
 * it. canTrigger blocks new triggers until the boulder spawns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WarningSignsController : MonoBehaviour {

	public GameObject[] boulder;
	public AudioClip warningSound;
	List<GameObject> warnSigns = new List<GameObject>();
	bool canTrigger = true;

	// Use this for initialization
	void Start () 
	{
		warnSigns.Add(transform.GetChild(0).gameObject);
		warnSigns.Add(transform.GetChild(1).gameObject);
		warnSigns.Add(transform.GetChild(2).gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.SetPosY(Camera.main.transform.position.y + 3.4f);
	}

	/// <summary>
	/// side indexes the three children taken in Start, so it must be 0 to 2; calls made during a
	/// flash are ignored.
	/// </summary>
	public void TriggerWarnings(int side)
	{
		if(canTrigger)
			StartCoroutine(FlashWarnings(warnSigns[side]));
		else
			return;
	}

	IEnumerator FlashWarnings(GameObject warning)
	{
		canTrigger = false;
		Color destColor = Color.white;
		SpriteRenderer warnMat = warning.GetComponent<SpriteRenderer>();
		

		for(int i = 0; i<5; i++)
		{
			if(warnMat.color.a <=0.1f)
			{
				SoundManager.Instance.PlayOneShot(warningSound, 1f);
				
				destColor = Color.white;
			}
			if(warnMat.color.a >=0.9f)
				destColor = new Color(1f,1f,1f,0f);

			for(int index = 0; index<25; index++)
			{
				warnMat.color = Color.Lerp(warnMat.color, destColor,(float)index/25);
				yield return new WaitForSeconds(0.01f);
			
			}
		}

		InstantiateBoulder(warning.transform.position);
		warnMat.color = new Color (1f,1f,1f,0f);
		yield return null;
	}

	public void InstantiateBoulder(Vector3 pos)
	{

		Instantiate(boulder[Random.Range(0, boulder.Length)], pos + Vector3.up*7.5f, Quaternion.identity);
		canTrigger = true;
	}

}
