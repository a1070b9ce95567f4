/*
 * Tracks the recipe: picks a random target ingredient, and every frame draws it, the player's held
 * item and the remaining round count. Each item thrown into the pot lowers howManyRounds, calling
 * GameManager.win at zero or otherwise picking a new target.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiptController : MonoBehaviour
{

    public Sprite[] posibleIngridients;

    public int[] ingridientsId;

    private int whatIngredientToSearchFor;

    public int howManyRounds;

    // Use this for initialization
    void Start()
    {
        whatIngredientToSearchFor = Random.Range(0, ingridientsId.Length);

        Debug.Log("Busco " + whatIngredientToSearchFor);

    }
    // Update is called once per frame
    void Update()
    {
        // Both indices go into posibleIngridients, so it needs an entry for every ingridientsId
        // index and every Ingredient type.
        GetComponentsInChildren<SpriteRenderer>()[1].sprite = posibleIngridients[ whatIngredientToSearchFor];
        int ingrediente = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().getItemOnInventory();
        if (ingrediente > -1)
        {
            GameObject.FindGameObjectWithTag("Inventory").GetComponent<SpriteRenderer>().sprite = posibleIngridients[ingrediente];
        }
        else
        {
            GameObject.FindGameObjectWithTag("Inventory").GetComponent<SpriteRenderer>().sprite = null;
        }

        GameObject.FindGameObjectWithTag("Rounds").GetComponent<Text>().text = howManyRounds.ToString();

    }

    public int whichIngredientToSearchFor()
    {
        return whatIngredientToSearchFor;
    }

    public void itemThrownIntoPot()
    {
        howManyRounds--;
        if (howManyRounds <= 0)
        {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().win();
        }
        else
        {
            int auxIngredient;
            // Redraws until the target changes; with a single ingredient the length test stops
            // after one draw, so the target stays the same.
            do
            {
                auxIngredient = Random.Range(0, ingridientsId.Length);
            } while (auxIngredient == whatIngredientToSearchFor && ingridientsId.Length > 1);
            whatIngredientToSearchFor = auxIngredient;
        }
    }
}
