/*
 * Reports this renderer becoming visible or invisible to MiniMap6, under the slot index set by
 * AssignIndex.
 */
using UnityEngine;

public class MiniMapTarget6 : MonoBehaviour {

public MiniMap6 MiniMapScript;
private int IndexNumber = 0;

void OnBecameVisible(){
MiniMapScript.InCameraRange(true, IndexNumber);
}
void OnBecameInvisible(){
MiniMapScript.InCameraRange(false, IndexNumber);
}
public void AssignIndex(int arrayindex){
IndexNumber = arrayindex;
}
}
