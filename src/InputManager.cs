using System;
using UnityEngine;

/// <summary>
/// Routes single taps to the current enemy. With no enemy set, a tap does nothing, and SetOffFight
/// and SetEnemyPause do nothing.
/// </summary>
public class InputManager : MonoBehaviour {

	public AudioClip clashSoundsPie;
	public AudioClip clashSoundsHotDog;
	public AudioClip clashSoundsBroco;
	public AudioClip clashSoundsCage;

	public AudioClip swordClash;

	GameObject enemy;

	void Update () {
		//If multi touch return
		if (Input.touchCount > 1) {
			return;
		}

		//If there is an enemy then reset its clash trigger
		if (enemy != null) {		
			enemy.GetComponent<Animator> ().ResetTrigger ("Clash");
		}

		//if mouse button have been pressed
		if (Time.timeScale != 0f && Input.GetMouseButtonDown (0)) {
			if (enemy == null) {
				return;
			}
			EnemyEventManager eem = enemy.GetComponent<EnemyEventManager> ();
			//checking if it the Enemy is in taping state
			if (eem.GetEnemyState() == EnemyState.OnTap) {
				//Tap the enemy to deal damage to him
				eem.Tap ();

				//if it in the fight and the enemy has no lives left or reached the new life threshold then play a random attack combo
				if (eem.OnFight) {
					// Tap runs first, so this check sees lives and newLife after the hit is dealt.
					if (eem.lives <= 0 || eem.newLife>=200) {
						// Range with int arguments excludes the max, so 0 to 4 picks one of the
						// four attack triggers.
						switch (UnityEngine.Random.Range (0, 4)) {
						case 0:
							GameManager.player.GetComponent<Animator> ().SetTrigger ("Attack1");
							break;
						case 1:
							GameManager.player.GetComponent<Animator> ().SetTrigger ("Attack2");
							break;
						case 2:
							GameManager.player.GetComponent<Animator> ().SetTrigger ("Attack3");
							break;
						case 3:
							GameManager.player.GetComponent<Animator> ().SetTrigger ("Attack4");
							break;
						}
						//Notify it for the Challenge Manager
						ChallengesCounter.Instance.Addkill (eem.enemyType);
						// Returning here skips the clash animation and sounds on a finishing tap.
						return;
					}

				}
				if (eem.OnFight && eem.lives >= 1) {
					GameManager.player.GetComponent<Animator> ().SetTrigger ("Clash");
					enemy.GetComponent<Animator> ().ResetTrigger ("Idle");
					enemy.GetComponent<Animator> ().SetTrigger ("Clash");

					//Play the desired soundclip according to the enemy type
					if ((eem.enemyType & EnemyType.HotDog )
						!= 0) {
						SoundManager.Instance.PlayOneShot (clashSoundsHotDog, 1.0f);
					}
					if ((eem.enemyType & EnemyType.MuayPie)
						!= 0) {
						SoundManager.Instance.PlayOneShot (clashSoundsPie, 1.0f);
					}
					if ((eem.enemyType & EnemyType.KungFuBrocoli)
						!= 0) {
						SoundManager.Instance.PlayOneShot (clashSoundsBroco, 1.0f);
					}
					// Bubble is compared exactly, so it only matches when no other flag is set.
					if (eem.enemyType == EnemyType.Bubble) {
						SoundManager.Instance.PlayOneShot (clashSoundsCage, 1.0f);
					}
					SoundManager.Instance.PlayOneShot (swordClash, 1.0f);
				}
			}


		}
	}

	public void SetEnemy(GameObject en){
		enemy = en;
	}

	public void SetOffFight(){
		if(enemy!=null){
			enemy.GetComponent<EnemyEventManager> ().EndFight ();
		}
	}

	public void SetEnemyPause(){
		if(enemy!=null){
			enemy.GetComponent<EnemyEventManager> ().TogglePaused ();
		}
	}
}
