using UnityEngine;

/// <summary>
/// Short-lived punch hitbox. It damages ravers it overlaps and can drift by the offset given to
/// Move.
/// </summary>
public class PunchColliderContainer : MonoBehaviour
{
    // Vector3.up stands for "no movement". It is in place before Move can be called, so Move's
    // offset stands.
    Vector3 Offset = Vector3.up;
    float TimeStamp;
    float LiveTime;

    public void Move(Vector3 offset)
    {
        Offset = offset;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Raver")
        {
            col.gameObject.GetComponent<Raver>().TakeDamage(this.transform.position);
        }
    }

    void Start()
    {
        TimeStamp = Time.realtimeSinceStartup;
        LiveTime = 0.3f;
    }

    void FixedUpdate()
    {
        if (Offset != Vector3.up)
        {
            // Moves a fraction deltaTime/LiveTime of the offset each step, about the whole offset
            // over the 0.3 s life.
            this.transform.position = Vector3.Lerp(this.transform.position, this.transform.position + Offset, Time.deltaTime / LiveTime);
        }

       // Lifetime uses real time, so pausing or scaling time does not extend it.
       if (Time.realtimeSinceStartup - TimeStamp > LiveTime)
        {
            Destroy(this.gameObject);
        }
    }
}
