/*
 * Picks a random mesh from ingridientsModels at start; the kept index is the type the player reads
 * on pickup.
 */
using UnityEngine;

public class Ingredient : MonoBehaviour {

    private int typeIng;

    public Mesh[] ingridientsModels;

	// Use this for initialization
	void Start () {
        typeIng = Random.Range(0,ingridientsModels.Length);

        GetComponent<MeshFilter>().mesh = ingridientsModels[typeIng];
	}
	
    public int getTypeIng(){
        return typeIng;
    }
}
