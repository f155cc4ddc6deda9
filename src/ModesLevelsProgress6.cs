/*
 * Holds no state and does nothing on Start or Update.
 */
using UnityEngine;

public class ModesLevelsProgress6 : MonoBehaviour
{

void Start()
{
}

void Update()
{
}
}
