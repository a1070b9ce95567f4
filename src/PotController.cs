/*
 * Moves the pot while ravers touch it: the first raver to collide fixes a unit push direction from
 * itself toward the pot, and each physics step the velocity is that direction times the pusher
 * count, so three pushers give speed 3. The count follows Raver collisions and the two public
 * methods, oneLessGuyPushing being called by a Raver that dies while attached.
 */
using UnityEngine;

public class PotController : MonoBehaviour {

    private int guysPushing;
    /// <summary>
    /// Never cleared, so the direction from the first contact holds for the pot's lifetime.
    /// </summary>
    private bool gotInitialPushingDirection;

    private Vector3 directionBeignPushed;

	// Use this for initialization
	void Start () {
        guysPushing = 0;
        directionBeignPushed = new Vector3();
        gotInitialPushingDirection = false;
	}
	
	void FixedUpdate () {
        if (guysPushing > 0)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().velocity = directionBeignPushed * guysPushing;
        }
 
	}

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.CompareTag("Raver"))
        {
            guysPushing++;
            if(guysPushing > 0 && !gotInitialPushingDirection)
            {
                gotInitialPushingDirection = true;
                Vector3 guysPosition = col.gameObject.GetComponent<Transform>().position;
                Vector3 potPosition = transform.position;
                directionBeignPushed = potPosition - guysPosition;
                directionBeignPushed.Normalize();
            }
            col.gameObject.GetComponent<Rigidbody>().mass = 0;
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.CompareTag("Raver"))
        {
            guysPushing--;
            col.gameObject.GetComponent<Rigidbody>().mass = 1000000000;
        }
    }

    public void oneMoreGuyPushing()
    {
        guysPushing++;
    }
    public void oneLessGuyPushing()
    {
        guysPushing--;
    }
}
