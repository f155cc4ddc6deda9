/*
 * Cycles the lights of a junction whose children are signals, each with three lights indexed 0 to
 * 2. Start picks a coroutine by child count: two signals alternate, while with three or four,
 * signals 1 and 2 switch together against 3 and, if present, 4. Each coroutine shows a starting
 * phase once and then loops forever. Index 1 is lit only during the amber delays. In every long
 * hold, one side has index 0 lit and the other index 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadSignals6:MonoBehaviour {

	int TotalSignals;
	Transform AllSignalsObject;
	GameObject[] Signal1Lights;
	GameObject[] Signal2Lights;
	GameObject[] Signal3Lights;
	GameObject[] Signal4Lights;

	public float DelayBetweenSignals = 20;
	public float AmberLightsDelay = 1.5f;
	/// <summary>
	/// Makes the starting phase run only once; the coroutines clear it after that phase.
	/// </summary>
	bool StartOfGame = true;

	void Start () {

		StartOfGame = true;

		AllSignalsObject = gameObject.transform;
		TotalSignals = AllSignalsObject.childCount;

		Signal1Lights = new GameObject[3];
		Signal2Lights = new GameObject[3];

		// Arrays for signals 3 and 4 exist only when those children do, so every later use of
		// signal 4 is guarded by the count.
		if (TotalSignals > 2) {

			Signal3Lights = new GameObject[3];

		}

		if (TotalSignals > 3) {

			Signal4Lights = new GameObject[3];

		}

		// Takes the first three children of each signal as its lights, in child order.
		for (int Count = 0; Count < 3; Count++) {

			Signal1Lights [Count] = AllSignalsObject.GetChild (0).GetChild (Count).gameObject;
			Signal2Lights [Count] = AllSignalsObject.GetChild (1).GetChild (Count).gameObject;

			if (TotalSignals > 2) {

				Signal3Lights [Count] = AllSignalsObject.GetChild (2).GetChild (Count).gameObject;

			}

			if (TotalSignals > 3) {

				Signal4Lights [Count] = AllSignalsObject.GetChild (3).GetChild (Count).gameObject;

			}

		}

		if (TotalSignals == 2) {

			StartCoroutine (Start2WaySignals ());

		} else if (TotalSignals > 2) {

			StartCoroutine (Start3And4WaySignals ());

		}

	}

	/// <summary>
	/// With the defaults, one loop takes 2 × 20 + 4 × 1.5 = 46 s.
	/// </summary>
	IEnumerator Start2WaySignals() {

		if (StartOfGame) {

			// Starting phase: signal 1 shows index 0 and signal 2 shows index 2 for one long
			// delay.
			Signal2Lights [2].SetActive (true);
			Signal1Lights [0].SetActive (true);
			yield return new WaitForSeconds (DelayBetweenSignals); 

		}

		StartOfGame = false;



		while (true) {

			Signal1Lights [0].SetActive (false);
			Signal1Lights [1].SetActive (true);

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal1Lights [1].SetActive (false);
			Signal1Lights [2].SetActive (true);
			// Signal 2 lights index 1 alongside its lit index 2 for one amber delay before
			// switching to index 0.
			Signal2Lights [1].SetActive (true);

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal2Lights [1].SetActive (false);
			Signal2Lights [2].SetActive (false);
			Signal2Lights [0].SetActive (true);

			yield return new WaitForSeconds (DelayBetweenSignals);

			Signal2Lights [0].SetActive (false);
			Signal2Lights [1].SetActive (true);

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal2Lights [1].SetActive (false);
			Signal2Lights [2].SetActive (true);
			Signal1Lights [1].SetActive (true);

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal1Lights [1].SetActive (false);
			Signal1Lights [2].SetActive (false);
			Signal1Lights [0].SetActive (true);

			yield return new WaitForSeconds (DelayBetweenSignals); 

		}			

	}

	/// <summary>
	/// Signal 3 is used without a guard because this coroutine only starts with more than two
	/// signals. The loop also lasts 46 s with the defaults.
	/// </summary>
	IEnumerator Start3And4WaySignals() {

		if (StartOfGame) {


			Signal3Lights [2].SetActive (true);
			if (TotalSignals > 3) {

				Signal4Lights [2].SetActive (true);

			}
			Signal1Lights [0].SetActive (true);
			Signal2Lights [0].SetActive (true);

			yield return new WaitForSeconds (DelayBetweenSignals); 

		}

		StartOfGame = false;

		while (true) {

			Signal1Lights [0].SetActive (false);
			Signal2Lights [0].SetActive (false);
			Signal1Lights [1].SetActive (true);
			Signal2Lights [1].SetActive (true);

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal1Lights [1].SetActive (false);
			Signal2Lights [1].SetActive (false);
			Signal1Lights [2].SetActive (true);
			Signal2Lights [2].SetActive (true);
			// The waiting pair shows index 1 together with index 2 for one amber delay while the
			// other pair holds index 2.
			Signal3Lights [1].SetActive (true);
			if (TotalSignals > 3) {

				Signal4Lights [1].SetActive (true);

			}

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal3Lights [1].SetActive (false);
			if (TotalSignals > 3) {

				Signal4Lights [1].SetActive (false);

			}
			Signal3Lights [2].SetActive (false);
			if (TotalSignals > 3) {

				Signal4Lights [2].SetActive (false);

			}
			Signal3Lights [0].SetActive (true);
			if (TotalSignals > 3) {

				Signal4Lights [0].SetActive (true);

			}

			yield return new WaitForSeconds (DelayBetweenSignals);

			Signal3Lights [0].SetActive (false);
			if (TotalSignals > 3) {

				Signal4Lights [0].SetActive (false);

			}
			Signal3Lights [1].SetActive (true);
			if (TotalSignals > 3) {

				Signal4Lights [1].SetActive (true);

			}

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal3Lights [1].SetActive (false);
			if (TotalSignals > 3) {

				Signal4Lights [1].SetActive (false);

			}
			Signal3Lights [2].SetActive (true);
			if (TotalSignals > 3) {

				Signal4Lights [2].SetActive (true);

			}
			// Signals 1 and 2 light index 1 over their index 2 before both return to index 0.
			Signal1Lights [1].SetActive (true);
			Signal2Lights [1].SetActive (true);

			yield return new WaitForSeconds (AmberLightsDelay);

			Signal1Lights [1].SetActive (false);
			Signal2Lights [1].SetActive (false);
			Signal1Lights [2].SetActive (false);
			Signal2Lights [2].SetActive (false);
			Signal1Lights [0].SetActive (true);
			Signal2Lights [0].SetActive (true);

			yield return new WaitForSeconds (DelayBetweenSignals); 

		}

	}

}
