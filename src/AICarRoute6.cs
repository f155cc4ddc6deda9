/*
 * Drives AI cars around a closed loop of waypoints. Awake reads the waypoints from the first child
 * and the cars from the second child. It gives each car's trigger script this route and the car's
 * index, and sets each car's first target to its nearest waypoint. FixedUpdate pushes each car
 * along its own forward at the speed its trigger last set through SetCarSpeed and turns it toward
 * its target. The target moves to the next waypoint within 1 unit and wraps to 0 after the last
 * one.
 */
using UnityEngine;

public class AICarRoute6: MonoBehaviour {

	AICarRoute6 ThisScript;

	Transform[] WayPoints;
	Vector3[] WayPointsPos;
	int TotalWayPoints = 0;

	float[] CheckDistanceArray;

	Rigidbody[] CarsRB;

	Transform[] CarsT;
	GameObject[] CarsHeadLights;
	/// <summary>
	/// Per-car index into WayPointsPos of the waypoint the car is heading for.
	/// </summary>
	int[] CarsNextPos;
	Vector3 RelativePos;
	Quaternion RelativeRot;
	/// <summary>
	/// Every entry starts at 0, so cars stay put until their trigger calls SetCarSpeed.
	/// </summary>
	float[] CarsSpeed;
	int TotalCars = 0;

	void Awake() {
		
		ThisScript = this.gameObject.GetComponent<AICarRoute6> ();

		Transform WayPointsParent = transform.GetChild (0);
		TotalWayPoints = WayPointsParent.childCount;

		WayPoints = new Transform[TotalWayPoints];
		WayPointsPos = new Vector3[TotalWayPoints];

		for (int PosCount = 0; PosCount < TotalWayPoints; PosCount++) {
			WayPoints [PosCount] = WayPointsParent.GetChild (PosCount);
			WayPointsPos [PosCount] = WayPoints [PosCount].position;
		}
			
		Transform CarsParent = transform.GetChild (1);
		TotalCars = CarsParent.childCount;

		CarsT = new Transform[TotalCars];
		CarsRB = new Rigidbody[TotalCars];
		CarsSpeed = new float[TotalCars];
		CarsHeadLights = new GameObject[TotalCars];

		for (int AllCarsCount = 0; AllCarsCount < TotalCars; AllCarsCount++) {
			CarsT [AllCarsCount] = CarsParent.GetChild (AllCarsCount);
			// Each car must keep its trigger at child 2 and its headlights at child 3; the index
			// handed to AssignValues is the one SetCarSpeed later uses.
			CarsHeadLights [AllCarsCount] = CarsT [AllCarsCount].GetChild (3).gameObject;
			CarsT [AllCarsCount].GetChild (2).gameObject.GetComponent<AICarTrigger6>().AssignValues (ThisScript, AllCarsCount);
			CarsRB [AllCarsCount] = CarsT [AllCarsCount].gameObject.GetComponent<Rigidbody> ();
		}

		CheckDistanceArray = new float[TotalWayPoints];
		CarsNextPos = new int[TotalCars];

		for (int AllCarsCount = 0; AllCarsCount < TotalCars; AllCarsCount++) {
			for (int AllRoutesCount = 0; AllRoutesCount < TotalWayPoints; AllRoutesCount++) {

				// Squared distance is enough here because the values are only compared.
				float Dist = (WayPointsPos [AllRoutesCount] - CarsRB [AllCarsCount].position).sqrMagnitude;
				CheckDistanceArray [AllRoutesCount] = Dist;

			}
			float ShortestDist = Mathf.Min (CheckDistanceArray);
			// IndexOf returns the first match, so when two waypoints are equally near, the lower
			// index wins.
			CarsNextPos [AllCarsCount] = System.Array.IndexOf (CheckDistanceArray, ShortestDist);

		}

	}

	void FixedUpdate () {

		for (int CarsCount = 0; CarsCount < TotalCars; CarsCount++) {
			
			// RelativePos is a shared field that is overwritten for each car in turn.
			RelativePos = WayPointsPos [CarsNextPos [CarsCount]] - CarsRB [CarsCount].position; 

			RelativeRot = Quaternion.LookRotation (RelativePos);

			// Movement follows the car's current facing, not the line to the waypoint, so only the
			// rotation below steers it; at speed 10 and a 0.02 s step it moves 0.2 units.
			CarsRB[CarsCount].MovePosition (CarsRB[CarsCount].position + (CarsT[CarsCount].forward * Time.deltaTime * CarsSpeed[CarsCount]));

			// Turning scales with speed: at speed 10 and a 0.02 s step the Slerp fraction is 10 ×
			// 0.5 × 0.02 = 0.1 per step.
			float RotationSpeed = CarsSpeed [CarsCount] * 0.5f;

			Quaternion ThisCarRot = Quaternion.Slerp (CarsRB [CarsCount].rotation, RelativeRot, (Time.deltaTime * RotationSpeed));



			// A stopped car is not rotated, so it does not swivel in place toward its target.
			if (CarsSpeed [CarsCount] != 0) {

				CarsRB[CarsCount].MoveRotation (ThisCarRot);

			}



			// Within 1 unit (squared 1) the car switches to the next waypoint; the check below
			// wraps past the last one to 0.
			if (RelativePos.sqrMagnitude <= 1f) {

				CarsNextPos [CarsCount]++;

			}

			if (CarsNextPos [CarsCount] >= TotalWayPoints) {

				CarsNextPos [CarsCount] = 0;

			}

		}

	}

	public void SetCarSpeed(int CarSeq, float CarSpeed) {

		CarsSpeed [CarSeq] = CarSpeed;

	}

	public void SwitchHeadLights(bool SwitchIt) {

		// The null check covers calls made before Awake has built the array.
		if (CarsHeadLights != null) {

			foreach (GameObject Lits in CarsHeadLights) {

				Lits.SetActive (SwitchIt);
			}

		}

	}

	/// <summary>
	/// Rebuilds both waypoint arrays from the current children on every draw, so edited waypoints
	/// show at once. The last line joins the final waypoint back to the first, which matches the
	/// wrap in FixedUpdate.
	/// </summary>
	void OnDrawGizmos() {

		Transform WayPointsParent = transform.GetChild (0);
		int TotalWyPnts = WayPointsParent.childCount;

		WayPoints = new Transform[TotalWyPnts];
		WayPointsPos = new Vector3[TotalWyPnts];

		for (int PosCount = 0; PosCount < TotalWyPnts; PosCount++) {
			WayPoints [PosCount] = WayPointsParent.GetChild (PosCount);
			WayPointsPos [PosCount] = WayPoints [PosCount].position;
		}

		for (int DrawCount = 0; DrawCount < TotalWyPnts; DrawCount++) {
			WayPointsPos [DrawCount] = WayPoints [DrawCount].position;
			Gizmos.color = Color.green;
			Gizmos.DrawCube (WayPointsPos [DrawCount], new Vector3 (0.5f, 0.5f, 0.5f));
		}
		for (int LineCount = 0; LineCount < TotalWyPnts; LineCount++) {
			int NextLinePos = LineCount + 1;
			if (NextLinePos >= TotalWyPnts) {
				NextLinePos = 0;
			}
			Gizmos.DrawLine (WayPointsPos [LineCount], WayPointsPos [NextLinePos]);
		}

	}


}
