/*
 * While this object is enabled, puts the parent's fourth child at local z 0; when disabled, moves
 * it back to the position Awake recorded.
 */
using UnityEngine;

public class RedLightTrig6:MonoBehaviour {

	Vector3 AboveRoadPos;
	Vector3 OnTheRoadPos;

	Transform TriggerObjT;

	void Awake() {
		
		TriggerObjT = transform.parent.GetChild (3);
		AboveRoadPos = TriggerObjT.localPosition;
		OnTheRoadPos = new Vector3 (TriggerObjT.localPosition.x, TriggerObjT.localPosition.y, 0f);
	}

	void OnEnable() {
		
		TriggerObjT.localPosition = OnTheRoadPos;

	}


	void OnDisable() {
		
		TriggerObjT.localPosition = AboveRoadPos;

	}

}
