/*
 * While an object tagged "Vehicle" is inside this trigger, every child of this object is turned
 * each frame to face MainCameraT; the children are collected once in Awake.
 */
using UnityEngine;

public class HomeYardTrigger6 : MonoBehaviour
{
private Transform[] FakeVehicleSymbols;
public Transform MainCameraT;
private bool PlayerIsNearBy = false;

void Awake()
{
	// The child list is fixed here, so children added later are not turned.
	int ChildCount = transform.childCount;
	FakeVehicleSymbols = new Transform[ChildCount];
	for (int i = 0; i < ChildCount; i++)
	{
	FakeVehicleSymbols[i] = transform.GetChild(i);
	}
}

void OnTriggerEnter(Collider collision)
{
	if (collision.tag == "Vehicle")
	{ PlayerIsNearBy = true; }
}
void OnTriggerExit(Collider collision)
{
	if (collision.tag == "Vehicle")
	{ PlayerIsNearBy = false; }
}

void Update()
{
	if (PlayerIsNearBy)
	{ DoWork(); }
}
void DoWork()
{
	foreach (Transform FakeVehicle in FakeVehicleSymbols)
	{
	FakeVehicle.LookAt(MainCameraT);
	}
}
}
