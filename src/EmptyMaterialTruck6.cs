/*
 * Empties a truck's material while a tipping part sits inside this trigger and is tilted past a
 * threshold. Awake picks the threshold and pour speed from the machine type. The trigger enables
 * pouring and reloads the fill level from the material mesh's Z scale. FixedUpdate then shrinks
 * that scale and runs the pour effect until the level reaches zero.
 */
using UnityEngine;

public class EmptyMaterialTruck6: MonoBehaviour
{
    public Transform MaterialLevelTruck;
    private float FillRate;
    public ParticleSystem MaterialPourEffect;
    public Transform RotationToCheckObject;
    private float RotationValue,PourSpeed;
    public bool Excavator = false, Loader=false, Dumper=false;
    private bool CanDropMaterial = false;
   
    private void Awake()
    {
       // The flags are checked in this order, so the first true one wins; with none set,
       // RotationValue stays 0 and FixedUpdate never pours.
       if (Dumper)
        {
            RotationValue = -0.2f;
            // PourSpeed is fill units per second, so a full load (scale 1) takes 25 seconds at
            // 0.04 and 5 seconds at 0.2.
            PourSpeed = 0.04f;
        }
       else if (Excavator)
        {
            RotationValue = -0.4f;
            PourSpeed = 0.2f;
        }
       else if (Loader)
        {
            RotationValue = 0.5f;
            PourSpeed = 0.2f;
        }
    }
    private void FixedUpdate()
    {
        if (CanDropMaterial == false)
            return;

        if (FillRate>0)
        {
            // The comparison uses the quaternion's x component, not degrees; for a pure X tilt,
            // -0.2 is reached at about -23 degrees. The threshold's sign picks the tilt direction,
            // and a value exactly equal to it neither pours nor stops.
            if (RotationValue<0)
            {
                if (RotationToCheckObject.localRotation.x < RotationValue)
                {
                    EmptyMaterial();
                }
                else if (RotationToCheckObject.localRotation.x > RotationValue)
                {
                    MaterialPourEffect.Stop();
                }
            }
            else if (RotationValue>0)
            {
                if (RotationToCheckObject.localRotation.x > RotationValue)
                {
                    EmptyMaterial();
                }
                else if (RotationToCheckObject.localRotation.x < RotationValue)
                {
                    MaterialPourEffect.Stop();
                }
            }
        }
        else if (FillRate<=0)
        {
            MaterialPourEffect.Stop();
            CanDropMaterial = false;
            FillRate = 0;
            // Clamping to 0 and rewriting the scale hides any small negative overshoot left by the
            // last pour step.
            MaterialLevelTruck.localScale = new Vector3(1, 1, FillRate);
        }
    }
    public void EmptyMaterial()
    {
        // Called from FixedUpdate, so Time.deltaTime is the fixed step here.
        FillRate -= PourSpeed * Time.deltaTime;
        MaterialLevelTruck.localScale = new Vector3(1, 1, FillRate);
        if (!MaterialPourEffect.isPlaying)
        {
            MaterialPourEffect.Play();
        }
    }
    private void OnTriggerEnter(Collider collision)
    {
        if (collision.transform== RotationToCheckObject)
        {
            // The Z scale is the stored fill level, so a partly emptied load resumes where it left
            // off.
            FillRate = MaterialLevelTruck.localScale.z;
            CanDropMaterial = true;
        }
    }
    private void OnTriggerExit(Collider collision)
    {
        if (collision.transform == RotationToCheckObject)
        {
            CanDropMaterial = false;
            MaterialPourEffect.Stop();
        }
    }
}
