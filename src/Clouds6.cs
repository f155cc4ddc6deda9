/*
 * Turns every child of this object to face a camera every few seconds and recolours all their
 * materials at once. Awake caches the children and their material instances a single time, so
 * children added later are skipped by both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Clouds6 : MonoBehaviour
{
	#region General Variables

	private Transform ThisObjectT;

	public Transform MainCameraT;

	private int TotalClouds;
	private Transform[] AllCloudsT;
	private Material[] AllCloudsMat;
	public float TimeDelay = 5f;

	#endregion

	void Awake () 
	{
		#region General Variables

		ThisObjectT = transform;
		TotalClouds = ThisObjectT.childCount;
		AllCloudsT = new Transform[TotalClouds];
		AllCloudsMat = new Material[TotalClouds];

		for (int i = 0; i < TotalClouds; i++)
		{
			AllCloudsT [i] = ThisObjectT.GetChild(i);
			AllCloudsMat[i] = AllCloudsT [i].GetComponent<Renderer>().material;
		}

		StartCoroutine(LookAtCamera());

		#endregion
	}

	IEnumerator LookAtCamera()
	{
		#region Normal

		while (true)
		{
			foreach(Transform CloudT in AllCloudsT)
			{
				CloudT.LookAt(MainCameraT);
			}
			// Waits TimeDelay seconds between passes, so the clouds can lag a moving camera by up
			// to that long.
			yield return new WaitForSeconds(TimeDelay);
		}

		#endregion
	}

	#region Other Functions

	public void ChangeColour(Color32 NewColour)
	{
		foreach(Material Mat in AllCloudsMat)
		{
			Mat.SetColor("_Emission", NewColour);
		}
	}

	#endregion
}
