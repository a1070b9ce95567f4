/*
 * Moves the player on the XZ plane and handles punches and carrying one ingredient. Update only
 * latches the X and Z presses; FixedUpdate consumes them, snapping the stick to one of four
 * directions, which also sets animator bools and the sprite flip, and spawns a punch collider from
 * PCC. Pressing C on a vegetable stores its type and tells GameManager; pressing C at the pot
 * empties the hand only after setItemProcesed(true), and ReceiptController reads the hand each
 * frame through getItemOnInventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public enum Ingrediente
    {
        a,
        b,
        c,
        d
    }
    /// <summary>
    /// Index from Ingredient.getTypeIng; reported only while gotItem is true.
    /// </summary>
    private int ingrediente;
    private bool gotItem;
    private bool itemProcesesed;

    public float speed;
    public int playableRadius;
    public Rigidbody PCC;

    // Punch presses seen in Update, kept for the next physics step.
    private bool lightPunchPressed;
    private bool heavyPunchPressed;

    private Animator anim;
    private bool invertido;

    void Start()
    {
        anim = this.GetComponent<Animator>();
        invertido = false;
    }

    /// <summary>
    /// The collider is never given a Move vector, so PunchColliderContainer leaves it in place and
    /// removes it after 0.3 s; the back direction shares the left offset through the final else.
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

        anim.SetTrigger("X");
    }

    /// <summary>
    /// Move is handed to PunchColliderContainer, which adds Move × deltaTime/0.3 each physics step;
    /// at a 0.02 s step that is a fifteenth per step, about the whole vector over its 0.3 s life.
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
        anim.SetTrigger("Z");
    }


    /// <summary>
    /// Turns the player the other way: flipped when the flag becomes true, back to identity when
    /// it becomes false. The flag records which way the sprite faces.
    /// </summary>
    private void Invertir()
    {
        invertido = !invertido;

        this.transform.rotation = invertido ? new Quaternion(0, 180, 0, 0) : Quaternion.identity;
    }



    /// <summary>
    /// Snaps the stick to the axis with the larger component. Ties go to forward or back: (0.5, 0,
    /// 0.5) gives forward, (0.5, 0, −0.5) gives back, and a zero vector gives forward, so a punch
    /// with no input aims forward. Each branch sets exactly one of Up, Side and Down, and leaves
    /// invertido true only for left.
    /// </summary>
    private Vector3 GetDiscreteDirection(Vector3 contDir)
    {
        if (contDir.x >= 0)
        {
            if (contDir.z >= 0)
            {
                if (contDir.x > contDir.z)
                {
                    if (invertido) Invertir();

                    anim.SetBool("Side", true);
                    anim.SetBool("Up", false);
                    anim.SetBool("Down", false);

                    return Vector3.right;
                }
                else
                {
                    if (invertido) Invertir();

                    anim.SetBool("Up", true);
                    anim.SetBool("Side", false);
                    anim.SetBool("Down", false);

                    return Vector3.forward;
                }

            }
            else
            {
                if (contDir.x > -contDir.z)
                {
                    if (invertido) Invertir();
                    anim.SetBool("Up", false);
                    anim.SetBool("Side", true);
                    anim.SetBool("Down", false);

                    return Vector3.right;
                }
                else
                {
                    if (invertido) Invertir();
                    anim.SetBool("Up", false);
                    anim.SetBool("Side", false);
                    anim.SetBool("Down", true);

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
                    if (!invertido) Invertir();
                    anim.SetBool("Up", false);
                    anim.SetBool("Side", true);
                    anim.SetBool("Down", false);

                    return Vector3.left;
                }
                else
                {
                    if (invertido) Invertir();
                    anim.SetBool("Up", true);
                    anim.SetBool("Side", false);
                    anim.SetBool("Down", false);

                    return Vector3.forward;
                }
            }
            else
            {
                if (-contDir.x > -contDir.z)
                {
                    if (!invertido) Invertir();
                    anim.SetBool("Up", false);
                    anim.SetBool("Side", true);
                    anim.SetBool("Down", false);

                    return Vector3.left;
                }
                else
                {
                    if (invertido) Invertir();
                    anim.SetBool("Up", false);
                    anim.SetBool("Side", false);
                    anim.SetBool("Down", true);

                    return Vector3.back;
                }
            }
        }
    }


    void Update()
    {
        // GetKeyDown is true only in the rendered frame of the press, and FixedUpdate may run zero
        // or several times per frame, so the press is ORed in and held until FixedUpdate clears
        // it.
        lightPunchPressed |= Input.GetKeyDown(KeyCode.X);
        heavyPunchPressed |= Input.GetKeyDown(KeyCode.Z);
    }

    void FixedUpdate()
    {
        float moveHorizontal = Input.GetAxis("Horizontal");
        float moveVertical = Input.GetAxis("Vertical");

        Vector3 direction = new Vector3(moveHorizontal, 0.0f, moveVertical);

        // A light punch wins over a heavy one in the same step, and on any punch step neither the
        // velocity nor the range clamp is applied.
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
            // Normalizing gives every nonzero stick deflection, however small or diagonal, the
            // same full speed.
            GetComponent<Rigidbody>().velocity = direction.normalized * speed;
            GetComponent<Rigidbody>().position = CheckRange(GetComponent<Rigidbody>().position, Vector3.zero);
        }

        // Both flags are cleared, so a heavy press that came with a light one in the same step is
        // dropped.
        lightPunchPressed = false;
        heavyPunchPressed = false;
    }

    /// <summary>
    /// Pulls a point farther than playableRadius from touchZone back onto that radius along the
    /// same line. With touchZone at the origin, radius 5 and point (6, 0, 8): distance 10,
    /// touchZone − point is (−6, 0, −8), clamped to (−3, 0, −4), giving (3, 0, 4).
    /// </summary>
    private Vector3 CheckRange(Vector3 touchPoint, Vector3 touchZone)
    {
        if (Vector3.Distance(touchPoint, touchZone) > playableRadius)
        {
            touchPoint = touchZone - Vector3.ClampMagnitude(touchZone - touchPoint, playableRadius);
        }
        return touchPoint;
    }

    /// <summary>
    /// Enter and Stay carry the same logic; Stay lets a C press count while already touching. The
    /// pot branch does nothing until setItemProcesed(true), and clears the hand before
    /// ReceiptController counts the round.
    /// </summary>
    void OnTriggerEnter(Collider other)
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
            // Lets GameManager restart its vegetable countdown, so the next vegetable can spawn.
            gotItem = true;
            ingrediente = other.GetComponent<Ingredient>().getTypeIng();
            Debug.Log(ingrediente);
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
    /// −1 stands for an empty hand; ReceiptController then clears the inventory sprite.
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
