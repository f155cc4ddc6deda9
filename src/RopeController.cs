using UnityEngine;

/// <summary>
/// Winds the crane rope. The cranes set its speed through myrope: a positive speed pays the rope
/// out and lowers the hook along its local y, a negative one winds it in and raises the hook, and
/// the rope stays between MinLength and MaxLength. The hook's height at Start is the shortest rope.
/// </summary>
public class RopeController : MonoBehaviour
{
    public Transform Hook;
    public float MinLength = 1f;
    public float MaxLength = 10f;
    private float RopeSpeed = 0f;
    private float RopeLength;
    private float HookTopPos;

    void Start()
    {
        RopeLength = MinLength;
        HookTopPos = Hook.localPosition.y;
    }

    void Update()
    {
        if (RopeSpeed == 0)
        {
            return;
        }
        RopeLength = Mathf.Clamp(RopeLength + RopeSpeed * Time.deltaTime, MinLength, MaxLength);
        Vector3 HookPos = Hook.localPosition;
        HookPos.y = HookTopPos - (RopeLength - MinLength);
        Hook.localPosition = HookPos;
    }

    public void myrope(float speed)
    {
        RopeSpeed = speed;
    }
}
