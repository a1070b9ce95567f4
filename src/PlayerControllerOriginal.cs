/*
 * Moves the player on the XZ plane, punches, and carries one ingredient, with no animator. Update
 * latches the X and Z presses, and FixedUpdate either spawns a punch collider aimed by a four-way
 * snap of the stick or moves the player at a fixed speed within playableRadius of the origin. C on
 * a vegetable picks it up and tells GameManager; C at the pot hands the item to ReceiptController
 * only once setItemProcesed(true) has been called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControllerOriginal : MonoBehaviour
{
    public enum Ingrediente
    {
        a,
        b,
        c,
        d
    }
    private int ingrediente;
    private bool gotItem;
    private bool itemProcesesed;

    public float speed;
    public int playableRadius;
    public Rigidbody PCC;

    // Punch presses seen in Update, kept for the next physics step.
    private bool lightPunchPressed;
    private bool heavyPunchPressed;

   /// <summary>
   /// Back falls through to the left offset; no Move vector is given, so the collider stays put
   /// until PunchColliderContainer removes it after 0.3 s.
   /// </summary>
   private void LightPunch(Vector3 direction)
    {
        Vector3 Offset;

        if (direction == Vector3.right)
        {
            Offset = new Vector3(0.25f, 0, -0.25f);
        }
        else if (direction == Vector3.left)
        {
            Offset = new Vector3(-0.25f, 0, -0.25f);
        }
        else if (direction == Vector3.forward)
        {
            Offset = new Vector3(+0.25f, 0, +0.25f);
        }
        else
        {
            Offset = new Vector3(-0.25f, 0, -0.25f);
        }

        Instantiate(PCC, this.transform.position + Offset, Quaternion.identity);
    }
    /// <summary>
    /// With Move set, the collider slides by Move × deltaTime/0.3 each physics step, about a
    /// fifteenth of it at a 0.02 s step.
    /// </summary>
    private void HeavyPunch(Vector3 direction)
    {
        Vector3 Offset;
        Vector3 Move;

        if (direction == Vector3.right)
        {
            Offset = new Vector3(0.25f, 0, -0.25f);
            Move = new Vector3(0.25f, 0, 0.5f);
        }
        else if (direction == Vector3.left)
        {
            Offset = new Vector3(-0.25f, 0, -0.25f);
            Move = new Vector3(-0.25f, 0, 0.5f);
        }
        else if (direction == Vector3.forward)
        {
            Offset = new Vector3(0.25f, 0, 0.25f);
            Move = new Vector3(-0.5f, 0, 0.25f);
        }
        else
        {
            Offset = new Vector3(0.25f, 0, -0.25f);
            Move = new Vector3(-0.5f, 0, -0.25f);
        }

        Rigidbody punch = Instantiate(PCC, this.transform.position + Offset, Quaternion.identity);
        punch.gameObject.GetComponent<PunchColliderContainer>().Move(Move);
    }


    /// <summary>
    /// Picks whichever of |x| and |z| is larger; ties go to forward or back, so (−0.5, 0, 0.5)
    /// gives forward and a zero vector also gives forward.
    /// </summary>
    private Vector3 GetDiscreteDirection(Vector3 contDir)
    {
        if (contDir.x >= 0)
        {
            if (contDir.z >= 0)
            {
                if (contDir.x > contDir.z)
                {
                    return Vector3.right;
                }
                else
                {
                    return Vector3.forward;
                }

            }
            else
            {
                if (contDir.x > -contDir.z)
                {
                    return Vector3.right;
                }
                else
                {
                    return Vector3.back;
                }
            }
        }
        else
        {
            if (contDir.z >= 0)
            {
                if (-contDir.x > contDir.z)
                {
                    return Vector3.left;
                }
                else
                {
                    return Vector3.forward;
                }
            }
            else
            {
                if (-contDir.x > -contDir.z)
                {
                    return Vector3.left;
                }
                else
                {
                    return Vector3.back;
                }
            }
        }
    }

    /// <summary>
    /// A press is held until FixedUpdate consumes it, since GetKeyDown lasts one rendered frame and
    /// physics steps don't line up with frames.
    /// </summary>
    void Update()
    {
        lightPunchPressed |= Input.GetKeyDown(KeyCode.X);
        heavyPunchPressed |= Input.GetKeyDown(KeyCode.Z);
    }

    void FixedUpdate()
    {
        float moveHorizontal = Input.GetAxis("Horizontal");
        float moveVertical = Input.GetAxis("Vertical");

        Vector3 direction = new Vector3(moveHorizontal, 0.0f, moveVertical);

        // A punch takes the whole step: velocity and the range clamp apply only when no punch was
        // pressed.
        if (lightPunchPressed)
        {
            LightPunch(GetDiscreteDirection(direction));
        }
        else if (heavyPunchPressed)
        {
            HeavyPunch(GetDiscreteDirection(direction));
        }
        else
        {
            // Any nonzero input, however small, moves at full speed because the direction is
            // normalized.
            GetComponent<Rigidbody>().velocity = direction.normalized * speed;
            GetComponent<Rigidbody>().position = CheckRange(GetComponent<Rigidbody>().position, Vector3.zero);
        }  

        lightPunchPressed = false;
        heavyPunchPressed = false;
    }

    /// <summary>
    /// A point beyond playableRadius from touchZone is moved onto that radius along the same line:
    /// (0, 0, 12) with radius 10 around the origin becomes (0, 0, 10).
    /// </summary>
    private Vector3 CheckRange(Vector3 touchPoint, Vector3 touchZone)
    {
        if (Vector3.Distance(touchPoint, touchZone) > playableRadius)
        {
            touchPoint = touchZone - Vector3.ClampMagnitude(touchZone - touchPoint, playableRadius);
        }
        return touchPoint;
    }

    void OnTriggerEnter(Collider other)
    {
        // C registers only in the frame it was pressed, so both trigger callbacks test it; Stay
        // covers pressing while already touching.
        if (other.gameObject.CompareTag("Pot") && Input.GetKeyDown(KeyCode.C))
        {
            if (itemProcesesed)
            {   
                gotItem = false;
                itemProcesesed = false;
                GameObject.FindGameObjectWithTag("Receipt").GetComponent<ReceiptController>().itemThrownIntoPot();
            }
        }

        else if (Input.GetKeyDown(KeyCode.C) && other.gameObject.CompareTag("Vegetable"))
        {
            gotItem = true;
            ingrediente = other.GetComponent<Ingredient>().getTypeIng();
            
            // As on the Stay path, GameManager is told, so the next vegetable can spawn.
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().vegetableWasRemoved();
            Destroy(other.gameObject);
        }
    }
   
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Pot") && Input.GetKeyDown(KeyCode.C))
        {
            if (itemProcesesed)
            {

                gotItem = false;
                itemProcesesed = false;
                GameObject.FindGameObjectWithTag("Receipt").GetComponent<ReceiptController>().itemThrownIntoPot();
            }
        }

        else if (Input.GetKeyDown(KeyCode.C) && other.gameObject.CompareTag("Vegetable"))
        {
            gotItem = true;
            ingrediente = other.GetComponent<Ingredient>().getTypeIng();
            Debug.Log(ingrediente);
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().vegetableWasRemoved();
            Destroy(other.gameObject);

        }

    }


    /// <summary>
    /// −1 means an empty hand; otherwise it is the index taken from Ingredient.getTypeIng.
    /// </summary>
    public int getItemOnInventory()
    {
        if (gotItem)
        {
            return ingrediente;
        }
        else
        {
            return -1;
        }
    }

    public void setItemOnInventory(int a)
    {
        ingrediente = a;
    }

    public void setItemProcesed(bool a)
    {
        itemProcesesed = a;
    }
}
