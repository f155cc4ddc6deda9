/*
 * Turns HydraulicHolder and HydraulicShaft to face each other every physics step.
 */
using UnityEngine;

public class CraneHydraulics6 : MonoBehaviour
{
	public Transform HydraulicHolder;
	public Transform HydraulicShaft;
	
	void FixedUpdate()
	{
		HydraulicHolder.LookAt(HydraulicShaft);
		
		HydraulicShaft.LookAt(HydraulicHolder);
	}
}
