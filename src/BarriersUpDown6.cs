/*
 * Swings a barrier open when a "Vehicle" or "Trailer" collider enters this trigger, and swings it
 * closed once exits match entries. Opening and closing run as coroutines that hand over through
 * the two flags: each one clears the other's flag, so the other's loop ends on its next frame.
 */
using UnityEngine;
using System.Collections;

public class BarriersUpDown6 : MonoBehaviour
{
  public Transform barrier;
  public Vector3 direction;
  float speed = 40f;
  private bool opening = false;
  private bool closing = false;
  private int EnterCount = 0;
  private int ExitCount = 0;


  void OnTriggerEnter(Collider coll)
  {
    if (coll.gameObject.tag == "Vehicle" || coll.gameObject.tag == "Trailer")
    {
      EnterCount += 1;
      StartCoroutine(openit(Quaternion.Euler(-direction)));
    }
  } // End of OnTriggerEnter()


  void OnTriggerExit(Collider coll)
  {
    if (coll.gameObject.tag == "Vehicle" || coll.gameObject.tag == "Trailer")
    {
      ExitCount += 1;

      // The counters never reset, so equality means every tagged collider that entered has left.
      // For example, two entries and one exit keep the barrier open, and the second exit closes
      // it.
      if (EnterCount == ExitCount)
      {
        StartCoroutine(closeit(Quaternion.identity));
      }
    }
  } // End of OnTriggerExit()


  IEnumerator closeit(Quaternion rot)
  {
    if (!closing)
    {
      opening = false;
      closing = true;

      while (closing)
      {
        // Turns by at most speed degrees per second, so a 90° swing takes about 2.25 s. The loop
        // keeps running at the target until openit clears closing.
        barrier.localRotation = Quaternion.RotateTowards(barrier.localRotation, rot, speed * Time.deltaTime);
        yield return null;
      }

      closing = false;
    }
  } // End of closeit()


  IEnumerator openit(Quaternion rot)
  {
    if (!opening)
    {
      closing = false;
      opening = true;

      while (opening)
      {
        barrier.localRotation = Quaternion.RotateTowards(barrier.localRotation, rot, speed * Time.deltaTime);
        yield return null;
      }

      opening = false;
    }
  } // End of openit()
} // End of class
