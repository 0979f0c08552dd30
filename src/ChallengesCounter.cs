/*
 * Tracks progress on three challenge slots, Type1, Type2 and Type3, each with one current
 * challenge picked by an index saved in PlayerData, and reports when a challenge is met. Awake
 * loads the challenge definitions and the localized descriptions from JSON resources into parallel
 * lists, so challenge i of a type lines up with description i. OnEnable marks the start of a run:
 * it restores accumulated progress into the matching counter and clears per-run state. After that,
 * Update polls altitude and coins each frame while gameplay code calls the public event methods.
 * Each path writes progress to PlayerData and, on completion, sets the type's passed flag, sends
 * an analytics event and passes the description to GameManager. The status getters read those
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Analytics;

/// <summary>
/// Other scripts reach this component through the static Instance, which Awake assigns, so if
/// several copies awake, the last one is the one used.
/// </summary>
public class ChallengesCounter : MonoBehaviour
{
	//=== Instance ===//

	public static ChallengesCounter Instance;

	//=== Descriptions ===//

	public List<string> type1Descriptions = new List<string> ();
	/// <summary>
	/// Each description list is filled in file order by InitDescriptions and indexed with the same
	/// current-challenge index as the challenge list of its type, so the JSON arrays must match the
	/// challenge definitions one to one.
	/// </summary>
	public List<string> type2Descriptions = new List<string> ();
	public List<string> type3Descriptions = new List<string> ();

	//=== Challenges Types ===//

	//Dynamic counters
	private int killCount;
	/// <summary>
	/// Counters for accumulative Type1 challenges; OnEnable reloads the one that matches the
	/// current challenge from saved progress, unless that challenge is OnePlay.
	/// </summary>
	private int comboCount;
	private int altitudeCount;
	private int coinCount;

	/// <summary>
	/// The SingleRun counters are zeroed in OnEnable each run; the remaining counters are seeded
	/// from saved Type3 progress only when the current Type3 challenge is accumulative.
	/// </summary>
	private int hitSameObjectSingleRunCount;
	private int cagesDestroyedSingleRunCount;
	private int slayedTypeSingleRunCount;
	private int deathByLavaWhileTrappedCount;
	private int chestsOpened;
	private int deathOver700Count;
	private int redSkinCount;
	private int blueSkinCount;
	private int greenSkinCount;
	private int jumpPadCount;

	// New Challenges  
	private bool initialUpsideDownAltAcquired = false;
	/// <summary>
	/// Altitude at the moment the phone was first seen upside down; Update measures the climb from
	/// here while initialUpsideDownAltAcquired is true.
	/// </summary>
	private int altitudeOnPhoneOrientationChanged;
	/// <summary>
	/// Object ID of the hazard most recently hit, compared by TouchedHazzard to tell repeat hits on
	/// one object from hits on a new one.
	/// </summary>
	private int lastKnownHitInstanceID;
	private bool hasHittedAHazzardOnRun = false;

	//Types
	private bool type1Passed = false;
	/// <summary>
	/// Once set, the pass flag of a type is never cleared by this class; Update and the Type3
	/// handlers check it and skip further tracking.
	/// </summary>
	private bool type2Passed = false;
	private bool type3Passed = false;
	//Lists
	public List<Type1Challenge> type1Challenges = new List<Type1Challenge> ();
	/// <summary>
	/// Filled by InitChallenges in the order of the Challenges resource; PlayerData's
	/// current-challenge indices point into these lists.
	/// </summary>
	public List<Type2Challenge> type2Challenges = new List<Type2Challenge> ();
	public List<Type3Challenge> type3Challenges = new List<Type3Challenge> ();

	//Slayed Enemy Type tracker
	private EnemySlayedFlags slayedEnemyTypes;

	//Cleared when a restriction challenge is broken
	private bool canUpdate = true;

	//Controle

	private int previousCoinsRun;
	/// <summary>
	/// Last run totals seen for coins and altitude, so Update adds only the increase since the
	/// previous frame to the accumulative counters; OnEnable zeroes them at the start of each run.
	/// </summary>
	private int previousAltitudeRun;

	#region Unity Methods

	/// <summary>
	/// Loading happens here because OnEnable indexes type1Challenges and type3Challenges, and Unity
	/// runs Awake before the first OnEnable.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		InitChallenges ();
		InitDescriptions ();
	}

	/// <summary>
	/// Each enable counts as a new run. Saved progress for the current challenges is copied into
	/// their counters, one-play progress and per-run state are cleared, and then one play with the
	/// current skin is counted.
	/// </summary>
	void OnEnable ()
	{
		//Retrive count for accumulative types, join one play on one list
		Type1ChallengesEnum _type1 = type1Challenges [PlayerData.Instance.currentType1Challenge].challenge;

		//Types1 
		if ((_type1 & Type1ChallengesEnum.Kill_Challenge) != 0 && (_type1 & Type1ChallengesEnum.OnePlay) == 0) {
			// An accumulative kill challenge saved at 7 resumes with killCount 7, so the next
			// counted kill makes 8.
			killCount = PlayerData.Instance.currentType1ChallengeProgress;
		}
		if ((_type1 & Type1ChallengesEnum.Meters_Challenge) != 0 && (_type1 & Type1ChallengesEnum.OnePlay) == 0) {
			altitudeCount = PlayerData.Instance.currentType1ChallengeProgress;
		}		
		if ((_type1 & Type1ChallengesEnum.Combo_Challenge) != 0 && (_type1 & Type1ChallengesEnum.OnePlay) == 0) {
			comboCount = PlayerData.Instance.currentType1ChallengeProgress;
		}		
		if ((_type1 & Type1ChallengesEnum.Collect_Challenges) != 0 && (_type1 & Type1ChallengesEnum.OnePlay) == 0) {
			coinCount = PlayerData.Instance.currentType1ChallengeProgress;
		}

		//Types3
		Type3ChallengesEnum _type3 = type3Challenges [PlayerData.Instance.currentType3Challenge].challenge;

		// Only Type3 challenges flagged both as count challenges and accumulative restore a
		// counter from saved progress.
		if ((_type3 & Type3ChallengesEnum.CountChallenges) != 0 && (_type3 & Type3ChallengesEnum.Accumulative) != 0) {
			// The switch matches exact enum values, so only the challenges listed here get a
			// counter restored.
			switch (_type3) {
			case Type3ChallengesEnum.PlayAsRed:
				redSkinCount = PlayerData.Instance.currentType3ChallengeProgress;
				break;
			case Type3ChallengesEnum.PlayAsGreen:
				greenSkinCount = PlayerData.Instance.currentType3ChallengeProgress;
				break;
			case Type3ChallengesEnum.PlayAsBlue:
				blueSkinCount = PlayerData.Instance.currentType3ChallengeProgress;
				break;		
			case Type3ChallengesEnum.OpenChest:
				chestsOpened = PlayerData.Instance.currentType3ChallengeProgress;
				break;		
			case Type3ChallengesEnum.DeathByLavaOnCageRow:
				deathByLavaWhileTrappedCount = PlayerData.Instance.currentType3ChallengeProgress;
				break;		
			case Type3ChallengesEnum.DeathOver700m:
				deathOver700Count = PlayerData.Instance.currentType3ChallengeProgress;
				break;		
			case Type3ChallengesEnum.UseJumpPad:
				jumpPadCount = PlayerData.Instance.currentType3ChallengeProgress;
				break;		
			}				
		}

		//Reset one play challenges progress for this run
		if ((_type3 & Type3ChallengesEnum.CountChallenges) != 0 && (_type3 & Type3ChallengesEnum.OnePlay) != 0) {

			// Each listed one-play challenge has its saved progress zeroed, so its progress
			// restarts from 0 every run.
			switch (_type3) {
			case Type3ChallengesEnum.CellphoneUpsideDown:
				PlayerData.Instance.currentType3ChallengeProgress = 0;                
				break;	
			case Type3ChallengesEnum.HitSameObjectOnePlay:
				PlayerData.Instance.currentType3ChallengeProgress = 0;
				break;		
			case Type3ChallengesEnum.DestroyCagesInOnePlay:
				PlayerData.Instance.currentType3ChallengeProgress = 0;
				break;		
			case Type3ChallengesEnum.KillOneOfAllOnePlay:
				PlayerData.Instance.currentType3ChallengeProgress = 0;
				break;	
			case Type3ChallengesEnum.DeathOnEngage:
				PlayerData.Instance.currentType3ChallengeProgress = 0;
				break;		
			}	

		}

		//Reset OnePlay counters and flags for this run
		hitSameObjectSingleRunCount = 0;
		// Without these resets, the counts for a single run would carry over into the next run.
		cagesDestroyedSingleRunCount = 0;
		slayedTypeSingleRunCount = 0;

		previousCoinsRun = 0;
		previousAltitudeRun = 0;

		// Clearing the flags lets DestroyedEnemy count each enemy type once again in the new run.
		slayedEnemyTypes = EnemySlayedFlags.NoneSlayed;  

		// reset new challenges 
		initialUpsideDownAltAcquired = false;
		// Clearing this makes TouchedHazzard record a fresh object ID on the first hit of the run.
		// CheckUseOfSkin runs after the skin counters are seeded above, so its increment builds on
		// the saved progress.
		hasHittedAHazzardOnRun = false; 

		//Check for skin change
		CheckUseOfSkin ();
	}

	#endregion

	/// <summary>
	/// canUpdate gates both sections. Only the restriction handlers change it, always to false, so
	/// once a restriction is broken, Type1 and Type3 polling stop for the rest of this component's
	/// life.
	/// </summary>
	private void Update ()
	{
		if (canUpdate && !type1Passed) {
			// Altitude is scaled by the player's multiplier and floored; for example, altitude 120
			// with multiplier 1.5 gives 180.
			int _alt = Mathf.FloorToInt (GameManager.Instance.altitudeValue * PlayerData.Instance.multiplier);
			Type1Challenge _type1 = type1Challenges [PlayerData.Instance.currentType1Challenge];

			// Only challenges sharing a bit with Meters_Challenge take the altitude branch below.
			if ((_type1.challenge & Type1ChallengesEnum.Meters_Challenge) != 0) {
				// A one-play meters challenge uses this run's scaled altitude as its progress and
				// passes once that altitude reaches quantity.
				if ((_type1.challenge & Type1ChallengesEnum.OnePlay) != 0) {
					if (_alt >= _type1.quantity) {
						type1Passed = true;
						Analytics.CustomEvent ("type1Passed");

						PlayerData.Instance.currentType1ChallengeProgress = _type1.quantity;

						GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);					
					} else {
						PlayerData.Instance.currentType1ChallengeProgress = _alt;
					}
				} else if ((_type1.challenge & Type1ChallengesEnum.Meters) != 0) {
					// Accumulative meters add only the climb since the last frame: with
					// previousAltitudeRun 40 and _alt 55, 15 is added, and a lower _alt would
					// subtract.
					altitudeCount += _alt - previousAltitudeRun;
					previousAltitudeRun = _alt;

					PlayerData.Instance.currentType1ChallengeProgress = altitudeCount;

					if (altitudeCount >= _type1.quantity) {
						type1Passed = true;
						Analytics.CustomEvent ("type1Passed");

						GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);
					}
				}
			}

			//Update Kill only
			if ((_type1.challenge & Type1ChallengesEnum.Kill_Challenge) != 0) {
				// Only the plain Kills challenge copies killCount into saved progress; every kill
				// challenge still passes by the same >= check.
				if (_type1.challenge == Type1ChallengesEnum.Kills) {
					PlayerData.Instance.currentType1ChallengeProgress = killCount;
				}

				// This sets type1Passed; Addkill sends its own notification on exact equality,
				// independently of this check.
				if (killCount >= _type1.quantity) {
					type1Passed = true;
					Analytics.CustomEvent ("type1Passed");

					GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);
				}
			}

			//update Combo only
			if ((_type1.challenge & Type1ChallengesEnum.Combo_Challenge) != 0) {
				// The plain Combo challenge also saves its progress; other combo variants below
				// only test the threshold.
				if (_type1.challenge == Type1ChallengesEnum.Combo) {
					PlayerData.Instance.currentType1ChallengeProgress = comboCount;

					if (comboCount >= _type1.quantity) {
						type1Passed = true;
						Analytics.CustomEvent ("type1Passed");

						GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);
					}
				} else if (comboCount >= _type1.quantity) {
					type1Passed = true;
					Analytics.CustomEvent ("type1Passed");

					GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);
				}
			}

			//Update Collect coins only
			if ((_type1.challenge & Type1ChallengesEnum.Collect_Challenges) != 0) {
				// Coins accumulate by delta, as with altitude: with previousCoinsRun 30 and
				// runCoins 42, 12 coins are added.
				if (_type1.challenge == Type1ChallengesEnum.Collect) {
					coinCount += (GameManager.Instance.runCoins - previousCoinsRun);
					previousCoinsRun = GameManager.Instance.runCoins;

					PlayerData.Instance.currentType1ChallengeProgress = coinCount;

					if (coinCount >= _type1.quantity) {
						type1Passed = true;
						Analytics.CustomEvent ("type1Passed");

						GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);
					}
				} else if (GameManager.Instance.runCoins >= _type1.quantity) {
					type1Passed = true;
					Analytics.CustomEvent ("type1Passed");

					GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);
				}
			}
		}


		//Update Type3

		if (canUpdate && !type3Passed) {
			// Type3 polling here covers only the phone-orientation challenge; the other Type3
			// challenges advance through the event methods.
			Type3Challenge _type3 = type3Challenges [PlayerData.Instance.currentType3Challenge];

			//New Challenges
			//1st Overall Challenges
			if ((2099241 & (int)_type3.challenge) != 0) {
		
				// Progress is the raw altitude gained while the phone stays upside down. Turning
				// the phone back clears the start point, so the climb must happen in one stretch.
				// For example, if the phone is flipped at altitude 300 and quantity is 50, the
				// challenge passes at 350.
				if ((_type3.challenge & Type3ChallengesEnum.CellphoneUpsideDown) != 0) {					
					if (GameManager.Instance.CellphoneIsUpsideDown) {
						//Register altitude when the phone was turned upside down, reset when it is turned back
						if (!initialUpsideDownAltAcquired) {
							altitudeOnPhoneOrientationChanged = GameManager.Instance.altitudeValue;
							initialUpsideDownAltAcquired = true;
						} else if (GameManager.Instance.altitudeValue - altitudeOnPhoneOrientationChanged >= _type3.quantity) {
							type3Passed = true;
							Analytics.CustomEvent ("type3Passed");

							PlayerData.Instance.currentType3ChallengeProgress = _type3.quantity;

							GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
						} else {
							PlayerData.Instance.currentType3ChallengeProgress = GameManager.Instance.altitudeValue - altitudeOnPhoneOrientationChanged;
						}
					} else {
						// The next upside-down frame records a new starting altitude, which
						// discards the earlier climb.
						initialUpsideDownAltAcquired = false;
					}
				}
			}
				
		}
	}

	//---Public Methods---//

	public void Addkill (EnemyType e)
	{		
		// Counts a kill toward the current Type1 challenge. Any kill during Meters_NoEnemies
		// clears canUpdate, which stops the meters tracking in Update.
		Type1ChallengesEnum _type1 = type1Challenges [PlayerData.Instance.currentType1Challenge].challenge;

		if (_type1 == Type1ChallengesEnum.Meters_NoEnemies) {
			canUpdate = false;
		}

		// Specific kill challenges count a kill only when the enemy's flags include the required
		// type.
		if ((_type1 & Type1ChallengesEnum.Kill_Especific) != 0) {
			switch (_type1) {
			case Type1ChallengesEnum.Kill_Broco:
				if ((e & EnemyType.KungFuBrocoli) != 0)
					killCount++;
				break;
			case Type1ChallengesEnum.Kill_Hot:
				if ((e & EnemyType.HotDog) != 0)
					killCount++;
				break;
			case Type1ChallengesEnum.Kill_Pie:
				if ((e & EnemyType.MuayPie) != 0)
					killCount++;
				break;
			}		
		} else if ((_type1 & Type1ChallengesEnum.Kill_Challenge) != 0) {
			// Generic kill challenges count every enemy.
			killCount++;
		}

		// The equality test sends one notification as the count reaches quantity; type1Passed
		// itself is set by Update.
		if (killCount == type1Challenges [PlayerData.Instance.currentType1Challenge].quantity) {
			GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);			
		}
	}

	/// <summary>
	/// Counts combos only when the current Type1 challenge shares a bit with Combo, and notifies
	/// when the count reaches quantity exactly.
	/// </summary>
	public void AddCombo ()
	{
		Type1ChallengesEnum _type1 = type1Challenges [PlayerData.Instance.currentType1Challenge].challenge;

		if ((_type1 & Type1ChallengesEnum.Combo) != 0) {
			comboCount++;

			if (comboCount == type1Challenges [PlayerData.Instance.currentType1Challenge].quantity) {
				GameManager.Instance.NotifyChallengeCompletition (type1Descriptions [PlayerData.Instance.currentType1Challenge]);				
			}
		}
	}

	/// <summary>
	/// Maps a shop item name to its Buy challenge value; unknown names leave the value at Spend.
	/// </summary>
	public void AddBuy (string type)
	{
		Type2ChallengesEnum _type2 = Type2ChallengesEnum.Spend;

		switch (type) {
		case "Boost":
			_type2 = Type2ChallengesEnum.BuyBoost;
			break;	
		case "Magnet":
			_type2 = Type2ChallengesEnum.BuyMagnet;
			break;
		case "Shield":
			_type2 = Type2ChallengesEnum.BuyShield;
			break;
		case "ExtraLife":
			_type2 = Type2ChallengesEnum.BuyRes;
			break;
		}

		Type2Challenge _challenge = type2Challenges [PlayerData.Instance.currentType2Challenge];

		if ((_challenge.challenge & Type2ChallengesEnum.BuyChallenges) != 0) {
			//So it buys what the challenges needs
			if (_challenge.challenge == _type2) {
				// Progress grows only when the item bought is exactly what the current challenge
				// asks for.
				PlayerData.Instance.currentType2ChallengeProgress++;
			}

			//if requires 1
			if (PlayerData.Instance.currentType2ChallengeProgress >= _challenge.quantity) {
				// The threshold check runs on every buy while a buy challenge is current, matching
				// or not.
				GameManager.Instance.NotifyChallengeCompletition (type2Descriptions [PlayerData.Instance.currentType2Challenge]);

				type2Passed = true;
				Analytics.CustomEvent ("type2Passed");
			}
		}
	}

	/// <summary>
	/// Works like AddBuy, but maps item names to Use challenge values and needs a current challenge
	/// with a UseChallenges bit.
	/// </summary>
	public void AddUse (string type)
	{
		Type2ChallengesEnum _type2 = Type2ChallengesEnum.Spend;

		switch (type) {
		case "Boost":
			_type2 = Type2ChallengesEnum.UseBoost;
			break;	
		case "Magnet":
			_type2 = Type2ChallengesEnum.UseMagnet;
			break;
		case "Shield":
			_type2 = Type2ChallengesEnum.UseShield;
			break;
		case "ExtraLife":
			_type2 = Type2ChallengesEnum.UseRes;
			break;
		}

		Type2Challenge _challenge = type2Challenges [PlayerData.Instance.currentType2Challenge];

		if ((_challenge.challenge & Type2ChallengesEnum.UseChallenges) != 0) {
			if (_challenge.challenge == _type2) {
				PlayerData.Instance.currentType2ChallengeProgress++;
			}
			//if requires 1
			if (PlayerData.Instance.currentType2ChallengeProgress >= _challenge.quantity) {
				type2Passed = true;
				Analytics.CustomEvent ("type2Passed");

				GameManager.Instance.NotifyChallengeCompletition (type2Descriptions [PlayerData.Instance.currentType2Challenge]);
			}
		}
	}


	/// <summary>
	/// Spent coins accumulate across calls, and the challenge passes only when the total is
	/// strictly above quantity: with quantity 500, spending 300 and then 200 gives 500 and does not
	/// pass, while one more coin does.
	/// </summary>
	public void SpendCoins (int amount)
	{
		Type2Challenge _challenge = type2Challenges [PlayerData.Instance.currentType2Challenge];

		if (_challenge.challenge == Type2ChallengesEnum.Spend) {
			//needs quantity only on this case
			PlayerData.Instance.currentType2ChallengeProgress += amount;

			if (PlayerData.Instance.currentType2ChallengeProgress > _challenge.quantity) {
				type2Passed = true;
				Analytics.CustomEvent ("type2Passed");

				GameManager.Instance.NotifyChallengeCompletition (type2Descriptions [PlayerData.Instance.currentType2Challenge]);
			}
		}
	}

	/// <summary>
	/// Clears the enemy-type flags that DestroyedEnemy uses; OnEnable also clears them at the start
	/// of each run.
	/// </summary>
	public void EndRun ()
	{
		slayedEnemyTypes = EnemySlayedFlags.NoneSlayed;
	}

	/// <summary>
	/// Hitting a wall breaks a Meters_NoWalls challenge by clearing canUpdate.
	/// </summary>
	public void HittedAWall ()
	{
		if (type1Challenges [PlayerData.Instance.currentType1Challenge].challenge == Type1ChallengesEnum.Meters_NoWalls) {
			canUpdate = false;
		}		
	}

	/// <summary>
	/// Picking up a coin breaks a Meters_NoCoins challenge the same way.
	/// </summary>
	public void CoinPicked ()
	{
		if (type1Challenges [PlayerData.Instance.currentType1Challenge].challenge == Type1ChallengesEnum.Meters_NoCoins) {
			canUpdate = false;			
		}		
	}

	/// <summary>
	/// DeathByCage passes on the first death in a cage. DeathByLavaOnCageRow counts cage deaths and
	/// passes when the count equals quantity.
	/// </summary>
	public void DeathOnCage ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.DeathByCage && !type3Passed) {
			deathByLavaWhileTrappedCount++;

			// Setting progress to quantity makes a one-shot challenge read as full.
			PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;							

			type3Passed = true;
			Analytics.CustomEvent ("type3Passed");

			GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);		

		} else if (_challenge.challenge == Type3ChallengesEnum.DeathByLavaOnCageRow && !type3Passed) {
			deathByLavaWhileTrappedCount++;

			if (deathByLavaWhileTrappedCount == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			}
			// Progress is written after the check, so it also shows counts below quantity.
			PlayerData.Instance.currentType3ChallengeProgress = deathByLavaWhileTrappedCount;
		}
	}

	/// <summary>
	/// Only the saved progress is zeroed here, not deathByLavaWhileTrappedCount; OnEnable restores
	/// the counter from this saved value the next time it runs.
	/// </summary>
	public void ResetDeathOnCageOnRowCounter ()
	{
		if (type3Challenges [PlayerData.Instance.currentType3Challenge].challenge == Type3ChallengesEnum.DeathByLavaOnCageRow && !type3Passed) {
			PlayerData.Instance.currentType3ChallengeProgress = 0;
		}
	}

	/// <summary>
	/// A one-shot challenge: the first death during a fight passes it, with progress set to full.
	/// </summary>
	public void DeathOnEngage ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.DeathOnEngage && !type3Passed) {			
			PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

			type3Passed = true;
			Analytics.CustomEvent ("type3Passed");

			GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
		}
	}

	/// <summary>
	/// A one-shot challenge, met by the first lost tug of war while it is current.
	/// </summary>
	public void LoseTugOfWar ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.LoseTugOfWar && !type3Passed) {
			PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

			type3Passed = true;
			Analytics.CustomEvent ("type3Passed");

			GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
		}
	}

	/// <summary>
	/// A one-shot challenge, met by the first death by bamboo while it is current.
	/// </summary>
	public void DeathByBamboo ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.DeathByBamboo && !type3Passed) {
			PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

			type3Passed = true;
			Analytics.CustomEvent ("type3Passed");

			GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
		}
	}

	/// <summary>
	/// Counts repeat hits on one object within a run. The first hit registers its ID and counts as
	/// 1, and a hit on another object resets the count to 0 without counting itself. With quantity
	/// 3, hits A, A, B, B, B, B give 1, 2, 0, 1, 2, 3 and pass on the last hit.
	/// </summary>
	public void TouchedHazzard (int hitInstanceID)
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.HitSameObjectOnePlay && !type3Passed) {

			//First time Hits. Register ID
			if (!hasHittedAHazzardOnRun) {
				hasHittedAHazzardOnRun = true;
				lastKnownHitInstanceID = hitInstanceID;
			}

			//If hit another object, reset counter and Id check var
			if (hitInstanceID != lastKnownHitInstanceID) {
				hitSameObjectSingleRunCount = 0;
				lastKnownHitInstanceID = hitInstanceID;
			} else if (hitInstanceID == lastKnownHitInstanceID) {
				//If hits the same object					
				hitSameObjectSingleRunCount++;

				if (hitSameObjectSingleRunCount == _challenge.quantity) {
					type3Passed = true;
					Analytics.CustomEvent ("type3Passed");

					GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
				} 

				PlayerData.Instance.currentType3ChallengeProgress = hitSameObjectSingleRunCount;
			}
		}
	}

	/// <summary>
	/// Counts cages destroyed in this run; OnEnable zeroes the count each run.
	/// </summary>
	public void DestroyCage ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.DestroyCagesInOnePlay && !type3Passed) {
			cagesDestroyedSingleRunCount++;

			if (cagesDestroyedSingleRunCount == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			} 		

			PlayerData.Instance.currentType3ChallengeProgress = cagesDestroyedSingleRunCount;
		}
	}

	/// <summary>
	/// A one-shot challenge, met the first time a video is reported while it is current.
	/// </summary>
	public void WatchVideoChallenge ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.WatchVideo && !type3Passed) {
			PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

			type3Passed = true;
			Analytics.CustomEvent ("type3Passed");

			GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
		}
	}

	/// <summary>
	/// Chest openings accumulate across runs through saved progress; the counter returns to 0 on
	/// completion while saved progress is left at full.
	/// </summary>
	public void OpenChestsChallenge ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.OpenChest && !type3Passed) {
			chestsOpened++;

			if (chestsOpened == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);				

				chestsOpened = 0;
				PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;
			} else {
				PlayerData.Instance.currentType3ChallengeProgress = chestsOpened;
			}
		}
	}

	/// <summary>
	/// Passes on the first call while ChangeSkin is current.
	/// </summary>
	public void ChangeSkinChallenge ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.ChangeSkin && !type3Passed) {
			type3Passed = true;
			Analytics.CustomEvent ("type3Passed");

			GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);	

			PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;
		}
	}		

	/// <summary>
	/// Each enemy type counts once per run, tracked through slayedEnemyTypes. An enemy whose flags
	/// hold several types counts for each of them. With quantity 3, kills of hot dog, hot dog, pie
	/// and broccoli give 1, 1, 2, 3.
	/// </summary>
	public void DestroyedEnemy (EnemyType enemyType)
	{
		
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.KillOneOfAllOnePlay && !type3Passed) {
			if ((enemyType & EnemyType.HotDog) != 0) {
				if ((slayedEnemyTypes & EnemySlayedFlags.HotDogSlayed) == 0) {
					slayedEnemyTypes = slayedEnemyTypes | EnemySlayedFlags.HotDogSlayed;
					slayedTypeSingleRunCount++;
				}
			}
			if ((enemyType & EnemyType.MuayPie) != 0) {
				if ((slayedEnemyTypes & EnemySlayedFlags.MuayPieSlayed) == 0) {
					slayedEnemyTypes = slayedEnemyTypes | EnemySlayedFlags.MuayPieSlayed;
					slayedTypeSingleRunCount++;
				}
			}
			if ((enemyType & EnemyType.KungFuBrocoli) != 0) {
				if ((slayedEnemyTypes & EnemySlayedFlags.BrocoliSlayed) == 0) {
					slayedEnemyTypes = slayedEnemyTypes | EnemySlayedFlags.BrocoliSlayed;
					slayedTypeSingleRunCount++;
				}
			}

			if (slayedTypeSingleRunCount == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);		
			} 

			PlayerData.Instance.currentType3ChallengeProgress = slayedTypeSingleRunCount;
		}

	}

	/// <summary>
	/// Routes a death by where it happened. A death in a cage goes to the cage path; any other
	/// death resets the cage-row progress, so those deaths must come in a row. Altitude-based death
	/// challenges are checked on every death.
	/// </summary>
	public void NotifyDeath ()
	{
		if (GameManager.Instance.PlayerIsOnCage) {
			DeathOnCage ();
		} else if (GameManager.Instance.PlayerIsOnFight) {
			DeathOnEngage ();
			ResetDeathOnCageOnRowCounter ();
		} else {
			ResetDeathOnCageOnRowCounter ();
		}			

		CheckDeathAltitude ();
	}

	#region Private Methods

	/// <summary>
	/// Uses raw altitudeValue, not the multiplied altitude. DeathOver700m counts deaths strictly
	/// above 700 across runs. The lava bands are inclusive at both ends, so deaths at 100 and at
	/// 120 both pass the 100 to 120 band.
	/// </summary>
	private void CheckDeathAltitude ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.DeathOver700m && !type3Passed) {
			if (GameManager.Instance.altitudeValue > 700) {
				deathOver700Count++;

				if (deathOver700Count == _challenge.quantity) {
					type3Passed = true;
					Analytics.CustomEvent ("type3Passed");

					GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
				} 
			}
			// Progress is rewritten on every death while this challenge is current, even when the
			// death was at 700 or below.
			PlayerData.Instance.currentType3ChallengeProgress = deathOver700Count;
		}

		if (_challenge.challenge == Type3ChallengesEnum.DeathByLava100_120 && !type3Passed) { 
			if (GameManager.Instance.altitudeValue >= 100 && GameManager.Instance.altitudeValue <= 120) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			}
		}

		if (_challenge.challenge == Type3ChallengesEnum.DeathByLava200_210 && !type3Passed) { 
			if (GameManager.Instance.altitudeValue >= 200 && GameManager.Instance.altitudeValue <= 210) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			}
		}

		if (_challenge.challenge == Type3ChallengesEnum.DeathByLava500_520 && !type3Passed) { 
			if (GameManager.Instance.altitudeValue >= 500 && GameManager.Instance.altitudeValue <= 520) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			}
		}					

		if (_challenge.challenge == Type3ChallengesEnum.DeathByLava1000_1100 && !type3Passed) { 
			if (GameManager.Instance.altitudeValue >= 1000 && GameManager.Instance.altitudeValue <= 1100) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			}
		}					
	}

	/// <summary>
	/// The comparisons pair skin index 0 with green, 1 with red and 2 with blue; OnEnable calls
	/// this once per run to count a play with that skin.
	/// </summary>
	private void CheckUseOfSkin ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.PlayAsGreen && !type3Passed && PlayerData.Instance.currentSkin == 0) {
			greenSkinCount++;

			if (greenSkinCount == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			} 

			PlayerData.Instance.currentType3ChallengeProgress = greenSkinCount;
		}	

		if (_challenge.challenge == Type3ChallengesEnum.PlayAsRed && !type3Passed && PlayerData.Instance.currentSkin == 1) {
			redSkinCount++;

			if (redSkinCount == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			} 

			PlayerData.Instance.currentType3ChallengeProgress = redSkinCount;
		}	

		if (_challenge.challenge == Type3ChallengesEnum.PlayAsBlue && !type3Passed && PlayerData.Instance.currentSkin == 2) {
			blueSkinCount++;

			if (blueSkinCount == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			} 

			PlayerData.Instance.currentType3ChallengeProgress = blueSkinCount;
		}	
	}

	/// <summary>
	/// Jump pad uses accumulate through saved progress; on completion the counter returns to 0 and
	/// saved progress is left at full.
	/// </summary>
	public void JumpadUsed ()
	{
		Type3Challenge _challenge = type3Challenges [PlayerData.Instance.currentType3Challenge];

		if (_challenge.challenge == Type3ChallengesEnum.UseJumpPad && !type3Passed) {
			jumpPadCount++;

			if (jumpPadCount == _challenge.quantity) {
				type3Passed = true;
				Analytics.CustomEvent ("type3Passed");

				jumpPadCount = 0;
				PlayerData.Instance.currentType3ChallengeProgress = _challenge.quantity;

				GameManager.Instance.NotifyChallengeCompletition (type3Descriptions [PlayerData.Instance.currentType3Challenge]);
			} else {
				PlayerData.Instance.currentType3ChallengeProgress = jumpPadCount;
			}
		}
	}

	/// <summary>
	/// Reads the Challenges resource token by token. The property names Type1, Type2 or Type3 open
	/// a section; inside it, each further property name is parsed as a challenge enum name, and the
	/// next token is its quantity. The first ObjectEnd after that closes all sections.
	/// </summary>
	private void InitChallenges ()
	{
		TextAsset _dataAsset = Resources.Load<TextAsset> ("Challenges");
		JsonReader _reader = new JsonReader (_dataAsset.text);
		bool _checkType1 = false;
		bool _checkType2 = false;
		bool _checkType3 = false;
		while (_reader.Read()) {

			if (_reader.Token == JsonToken.PropertyName) {
				// continue skips the section-member handling below, so a section name is never
				// added as a challenge itself.
				if (_reader.Value.ToString () == "Type1") {
					_checkType1 = true;
					continue;
				} else if (_reader.Value.ToString () == "Type2") {
					_checkType2 = true;
					continue;
				} else if (_reader.Value.ToString () == "Type3") {
					_checkType3 = true;
					continue;
				}
			}

			if (_checkType1 || _checkType2 || _checkType3) {
				if (_reader.Token == JsonToken.PropertyName) {
					string _challenge = _reader.Value.ToString ();
					// Moves to the value token; int.Parse on its text means the quantity must be
					// written as an integer, or parsing throws.
					_reader.Read ();

					if (_checkType1) {
						Type1Challenge _type1c = new Type1Challenge ();
						_type1c.challenge = StringExtensions.AttributeTextToEnum<Type1ChallengesEnum> (_challenge);
						_type1c.quantity = int.Parse (_reader.Value.ToString ());
						type1Challenges.Add (_type1c);
					}
					if (_checkType2) {
						Type2Challenge _type2c = new Type2Challenge ();
						_type2c.challenge = StringExtensions.AttributeTextToEnum<Type2ChallengesEnum> (_challenge);
						_type2c.quantity = int.Parse (_reader.Value.ToString ());
						type2Challenges.Add (_type2c);

					}
					if (_checkType3) {
						Type3Challenge _type3c = new Type3Challenge ();
						_type3c.challenge = StringExtensions.AttributeTextToEnum<Type3ChallengesEnum> (_challenge);
						_type3c.quantity = int.Parse (_reader.Value.ToString ());
						type3Challenges.Add (_type3c);
					}

				} else if (_reader.Token == JsonToken.ObjectEnd) {
					// Closing all flags on ObjectEnd ends the section, so later property names are
					// ignored until another section name appears.
					_checkType1 = _checkType2 = _checkType3 = false;
				}

			}
		}
	}

	/// <summary>
	/// Picks the description file from the system language, using English for any language not
	/// listed, and parses it into the three description lists.
	/// </summary>
	private void InitDescriptions ()
	{		

		TextAsset _dataAsset = null;

		switch (Application.systemLanguage.ToString ()) {
		case "Spanish":
			_dataAsset = Resources.Load<TextAsset> ("slice_challenge_spanish");	
			break;
		case "French":
			_dataAsset = Resources.Load<TextAsset> ("slice_challenge_french");	
			break;
		case "Portuguese":
			_dataAsset = Resources.Load<TextAsset> ("slice_challenge_portuguese");	
			break;
		case "English":
		default:
			_dataAsset = Resources.Load<TextAsset> ("slice_challenge_english");	
			break;					
		}

		// Unity reports Chinese as several language values, and the Contains test sends all of
		// them to the Chinese file.
		if (Application.systemLanguage.ToString ().Contains ("Chinese")) {
			_dataAsset = Resources.Load<TextAsset> ("slice_challenge_chinese");	
		}


		JsonReader _reader = new JsonReader (_dataAsset.text);
		bool _checkType1 = false;
		bool _checkType2 = false;
		bool _checkType3 = false;
		while (_reader.Read()) {
			if (_reader.Token == JsonToken.PropertyName) {
				if (_reader.Value.ToString () == "Type1") {
					_checkType1 = true;
					continue;
				} else if (_reader.Value.ToString () == "Type2") {
					_checkType2 = true;
					continue;
				} else if (_reader.Value.ToString () == "Type3") {
					_checkType3 = true;
					continue;
				}
			}
			if (_checkType1 || _checkType2 || _checkType3) {
				// Reads strings up to ArrayEnd and then clears the section flag, so only the first
				// array after each section name is read.
				if (_checkType1 && _reader.Token == JsonToken.ArrayStart) {
					_reader.Read ();
					do {
						type1Descriptions.Add (_reader.Value.ToString ());
						_reader.Read (); 	
					} while(_reader.Token != JsonToken.ArrayEnd);					
					_checkType1 = false;
				}
				if (_checkType2 && _reader.Token == JsonToken.ArrayStart) {
					_reader.Read ();
					do {
						type2Descriptions.Add (_reader.Value.ToString ());
						_reader.Read (); 	
					} while(_reader.Token != JsonToken.ArrayEnd);					
					_checkType2 = false;
				}
				if (_checkType3 && _reader.Token == JsonToken.ArrayStart) {
					_reader.Read ();
					do {
						type3Descriptions.Add (_reader.Value.ToString ());
						_reader.Read (); 	
					} while(_reader.Token != JsonToken.ArrayEnd);	
					_checkType3 = false;
				}
			}
		}
	}
	#endregion

	#region Public Getters

	/// <summary>
	/// Returns whether the current Type1 challenge is met. When it is, and the saved index has
	/// moved past the end of the list, the index wraps to 0: with 10 challenges and index 10, it
	/// resets to 0. The index is not advanced here.
	/// </summary>
	public bool GetType1ChallengeStatus ()
	{ 
		if (type1Passed && PlayerData.Instance.currentType1Challenge >= type1Challenges.Count) {
			PlayerData.Instance.currentType1Challenge = 0;
		}

		return type1Passed;
	}	

	/// <summary>
	/// Same as the Type1 getter, applied to the Type2 list and index.
	/// </summary>
	public bool GetType2ChallengeStatus ()
	{ 
		if (type2Passed && PlayerData.Instance.currentType2Challenge >= type2Challenges.Count) {
			PlayerData.Instance.currentType2Challenge = 0;
		}

		return type2Passed;
	}	

	/// <summary>
	/// Same as the Type1 getter, applied to the Type3 list and index.
	/// </summary>
	public bool GetType3ChallengeStatus ()
	{ 
		if (type3Passed && PlayerData.Instance.currentType3Challenge >= type3Challenges.Count) {
			PlayerData.Instance.currentType3Challenge = 0;
		}

		return type3Passed;
	}	
	#endregion
}
