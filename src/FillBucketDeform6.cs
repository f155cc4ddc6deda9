/*
 * Grows a bucket's fill mesh along Z while the bucket touches objects tagged "Deform", plays dust
 * on first contact, and shows a full notice once the fill reaches 1. The fill mesh is shown and
 * hidden together with this component.
 */
using UnityEngine;

public class FillBucketDeform6: MonoBehaviour
{
    public Transform ObjToScale;
    private float FillRate;
    public GameObject BucketFullNotice;
    public ParticleSystem DustEffect;

    private void OnEnable()
    {
        ObjToScale.gameObject.SetActive(true);
    }
    public void FillBucket()
    {
        // The limit is checked before adding, so the fill can pass 1; for example, 0.95 becomes
        // 1.05.
        if (FillRate<1)
        {
            FillRate += 0.1f;
            ObjToScale.localScale = new Vector3(1,1,FillRate);
        }
        else if (FillRate>=1)
        {
            BucketFullNotice.SetActive(true);
        }
    }
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag=="Deform")
        {
            // The fill is reloaded from the mesh scale on each new contact, so changes made to
            // that scale elsewhere carry over.
            FillRate = ObjToScale.localScale.z;
            FillBucket();
            if (!DustEffect.isPlaying)
            {
                DustEffect.Play();
            }
        }
    }
    private void OnCollisionStay(Collision col)
    {
        if (col.gameObject.tag == "Deform")
        {
            // Adds 0.1 on each physics step of contact, so the fill rate depends on the physics
            // timestep.
            FillBucket();
        }
    }
    private void OnDisable()
    {
        ObjToScale.gameObject.SetActive(false);
    }
}
