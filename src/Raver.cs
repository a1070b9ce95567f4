/*
 * Walks toward the object named Pot in bursts, re-aiming every DanceTime seconds of real time, and
 * on touching it becomes the pot's child at a fixed offset. Two hits through TakeDamage knock it
 * back and then remove it, releasing its share of the pot's pusher count if attached.
 */
using UnityEngine;

public class Raver : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip TakeDamageAudio;
    SpriteRenderer VisualSpriteRenderer;
    Sprite RaverSprite;
    public float PunchForce = 1f;
    public float MoveSpeed = 1f;

    int Health;
    float LastStewChekTimeStamp;
    int DanceTime;
    Vector3 Direction;
    bool ArrivedAtPot;

    /// <summary>
    /// The impulse of PunchForce points away from the punch point; at Health 0 further hits are
    /// ignored and FixedUpdate destroys the raver.
    /// </summary>
    public void TakeDamage(Vector3 pos)
    {
        if (Health == 0)
        {
            return;
        }

        --Health;

        Vector3 force = (transform.position - pos).normalized;
        GetComponent<Rigidbody>().AddForce(force * PunchForce, ForceMode.Impulse);

    }

    Vector3 FindStew()
    {
        return GameObject.Find("Pot").transform.position;
    }

    void Start()
    {
        Health = 2;
        DanceTime = 1 + Utils.GetRand() % 3;
        Direction = Vector3.zero;
        LastStewChekTimeStamp = Time.realtimeSinceStartup;
        ArrivedAtPot = false;
        audioSource = GetComponent<AudioSource>();

    }

    void FixedUpdate()
    {
        if (Health == 0)
        {
            if (ArrivedAtPot)
            {
                // Removes its contribution from the pot's pusher count once, before it is
                // destroyed at the end of the frame.
                GameObject.Find("Pot").GetComponent<PotController>().oneLessGuyPushing();
                ArrivedAtPot = false;
            }

          
            Destroy(this.gameObject);
        }
        else if (!ArrivedAtPot)
        {
            float TimeStamp = Time.realtimeSinceStartup;
            float step = MoveSpeed * Time.deltaTime;


            if (TimeStamp - LastStewChekTimeStamp >= DanceTime)
            {
                LastStewChekTimeStamp = TimeStamp;
                // Integer division: with Utils.GetRand() % 3 equal to 2 this is 3/3 = 1 second,
                // while 0 or 1 give 1/3 or 2/3, truncated to 0, so the next re-aim comes on the
                // following step.
                DanceTime = (1 + Utils.GetRand() % 3)/3;
                Direction = FindStew() - this.transform.position;
                if (Direction.magnitude > 1)
                {
                    Direction = Direction.normalized;
                }
                else
                {
                    step = Direction.magnitude * step;
                }
            }


            // Lerp clamps step to [0, 1] and moves by Direction × step; Direction is at most one
            // unit long, so with MoveSpeed 1 and a 0.02 s step the raver advances up to 0.02
            // units, and not at all before the first re-aim.
            this.transform.position = Vector3.Lerp(this.transform.position, this.transform.position + Direction, step);
        }
        else
        {
            this.transform.position = transform.parent.position + Direction;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "Pot")
        {
            ArrivedAtPot = true;
            transform.parent = col.gameObject.transform;
            // Keeps the offset from the pot so FixedUpdate can hold the raver there every step.
            Direction = transform.localPosition;
        }
    }
}
