/*
 * Runs a key-press minigame at a table. When the player stands in this object's trigger, presses C
 * and holds the ingredient the receipt asks for, one of two events starts at random: mash one key
 * from A, S, D, F a set number of times, or press a random four-key sequence. Update reads the
 * input each frame, and any wrong key fails the event. A failure empties the player's inventory
 * and a success marks the item processed. Both event types show their prompt on the child
 * SpriteRenderer and Animator.
 */
using UnityEngine;
using UnityEngine.UI;


public class TableActionEvents : MonoBehaviour
{

	/// <summary>
	/// While true, Update sends key presses to the running event and ignores C.
	/// </summary>
	private bool inActionEvent;
	private bool isMashingEvent;

	public int howManyButtonMashes;
	/// <summary>
	/// Counts down from howManyButtonMashes, and the event is won once it drops below 1. For
	/// example, a value of 3 needs three correct presses.
	/// </summary>
	private int buttonMashesLeft;
	private KeyCode[] buttonsPlayerCanPress;
	private KeyCode whichButtonToMash;

	/// <summary>
	/// Sized in Start to match buttonsPlayerCanPress, so each sequence is four keys long.
	/// </summary>
	private KeyCode[] buttonOrderToPress;
	private int nextIndex;

	/// <summary>
	/// Set by any collider entering or leaving the trigger, with no tag check.
	/// </summary>
	private bool onCollision;

	private int framesTilNext;

	/// <summary>
	/// The sequence event shows one of these sprites on the child SpriteRenderer for the key
	/// expected next.
	/// </summary>
	public Sprite AButton;
	public Sprite SButton;
	public Sprite DButton;
	public Sprite FButton;

	private GameObject player;
	private ReceiptController receipt;

	// Use this for initialization
	void Start()
	{
		inActionEvent = false;
		buttonsPlayerCanPress = new KeyCode[4];
		buttonsPlayerCanPress[0] = KeyCode.A;
		buttonsPlayerCanPress[1] = KeyCode.S;
		buttonsPlayerCanPress[2] = KeyCode.D;
		buttonsPlayerCanPress[3] = KeyCode.F;
		buttonOrderToPress = new KeyCode[buttonsPlayerCanPress.Length];
		onCollision = false;
		// Both references are looked up once here, and the start check, failEvent and winEvent all
		// use them.
		player = GameObject.FindGameObjectWithTag("Player");
		receipt = FindObjectOfType<ReceiptController>();
	}

	// Update is called once per frame
	void Update()
	{
		if (inActionEvent)
		{
			if (isMashingEvent)
			{
				// The correct key is checked first, so the anyKeyDown that fires in the same frame
				// does not fail the event.
				if (Input.GetKeyDown(whichButtonToMash))
				{
					buttonMashesLeft--;
					if (buttonMashesLeft < 1)
					{
						winEvent();
					}
				}
				else if (Input.anyKeyDown)
				{
					failEvent();
				}
			}
			else
			{
				// For an order such as S, A, S, F, each correct press advances nextIndex. The
				// fourth press wins, and every earlier press shows the sprite for the next key.
				if (Input.GetKeyDown(buttonOrderToPress[nextIndex]))
				{
					nextIndex++;
					if (nextIndex >= buttonOrderToPress.Length)
					{
						winEvent();
					}
					else
					{
						updateButtonSprite(buttonOrderToPress[nextIndex]);
					}
				}
				else if (Input.anyKeyDown)
				{
					failEvent();
				}
			}

		}
		else
		{
			// All three conditions are needed to start an event: C pressed, the player inside the
			// trigger, and the held item equal to the receipt's ingredient.
			if (Input.GetKeyDown(KeyCode.C) && onCollision && player.GetComponent<PlayerController>().getItemOnInventory() == receipt.whichIngredientToSearchFor())
			{
				startEvent();
			}
		}
	}


	public void startEvent()
	{
		inActionEvent = true;
		float t = Random.value;
		// Random.value is between 0 and 1, so each event type is chosen about half the time.
		if (t >= 0.5f)
		{
			isMashingEvent = true;
			buttonMashesLeft = howManyButtonMashes;
			// The integer Random.Range excludes its upper bound, so the index is 0 to 3.
			whichButtonToMash = buttonsPlayerCanPress[Random.Range(0, buttonsPlayerCanPress.Length)];

			triggerCorrespondingTrigger(whichButtonToMash);

			GetComponentInChildren<Animator>().enabled = true;
			GetComponentInChildren<SpriteRenderer>().enabled = true;
		}
		else
		{
			isMashingEvent = false;

			for (int i = 0; i < buttonsPlayerCanPress.Length; i++)
			{

				// Redraws until the key differs from the previous one. Keys can still repeat when
				// not adjacent, as in A, S, A, D.
				do
				{
					buttonOrderToPress[i] = buttonsPlayerCanPress[Random.Range(0, buttonsPlayerCanPress.Length)];
				} while (i > 0 && buttonOrderToPress[i - 1] == buttonOrderToPress[i]);
			}

			nextIndex = 0;
			updateButtonSprite(buttonOrderToPress[0]);
			GetComponentInChildren<SpriteRenderer>().enabled = true;
		}
	}

	void updateButtonSprite(KeyCode button)
	{
		if (button == KeyCode.A)
		{
			GetComponentInChildren<SpriteRenderer>().sprite = AButton;
		}
		else if (button == KeyCode.S)
		{
			GetComponentInChildren<SpriteRenderer>().sprite = SButton;
		}
		else if (button == KeyCode.D)
		{
			GetComponentInChildren<SpriteRenderer>().sprite = DButton;
		}
		else if (button == KeyCode.F)
		{
			GetComponentInChildren<SpriteRenderer>().sprite = FButton;
		}
		else
		{
			Debug.LogError("Error, esta tecla no estaba planificada");
		}
	}

	void triggerCorrespondingTrigger(KeyCode whichButtonToMash)
	{
		// The sprite is cleared so the Animator's trigger animation is shown instead of a stale
		// sequence key.
		GetComponentInChildren<SpriteRenderer>().sprite = null;

		if (whichButtonToMash == KeyCode.A)
		{
			GetComponentInChildren<Animator>().SetTrigger("ATrigger");
		}
		else if (whichButtonToMash == KeyCode.S)
		{
			GetComponentInChildren<Animator>().SetTrigger("STrigger");
		}
		else if (whichButtonToMash == KeyCode.D)
		{
			GetComponentInChildren<Animator>().SetTrigger("DTrigger");
		}
		else if (whichButtonToMash == KeyCode.F)
		{
			GetComponentInChildren<Animator>().SetTrigger("FTrigger");
		}
		else
		{
			Debug.LogError("Error, esta tecla no estaba planificada");
		}
	}

	void failEvent()
	{
		inActionEvent = false;
		GetComponentInChildren<Animator>().enabled = false;
		GetComponentInChildren<SpriteRenderer>().enabled = false;
		// The inventory is set to -1, so the player must fetch the ingredient again before another
		// event can start.
		player.GetComponent<PlayerController>().setItemOnInventory(-1);
	}

	void winEvent()
	{
		inActionEvent = false;
		GetComponentInChildren<Animator>().enabled = false;
		GetComponentInChildren<SpriteRenderer>().enabled = false;
		player.GetComponent<PlayerController>().setItemProcesed(true);

	}

	void OnTriggerEnter(Collider other)
	{
		onCollision = true;
	}
	void OnTriggerExit()
	{
		onCollision = false;
	}
}
