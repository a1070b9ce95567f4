/*
 * Runs the round: physics-step countdowns spawn ravers and animals on a circle of radius
 * spawnCircleRadius around the origin, and one vegetable at a time inside that circle. The raver
 * and animal intervals shrink toward floorRespawnFrames. A new vegetable waits until
 * PlayerController calls vegetableWasRemoved after a pickup. ReceiptController calls win, and any
 * collider leaving this object's trigger sets game over; both end states show the YouLose canvas
 * and, after a frame delay, reload the scene on any key, which resets all of this state through
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    private GameObject pot;
    private GameObject player;
    public GameObject receta;

    public int waitToSpawnFrames;
    /// <summary>
    /// Also the amount every countdown drops per physics step, not one: a countdown of 100 with a
    /// decrease of 4 fires after 25 steps, and with 0 a countdown above zero never fires.
    /// </summary>
    public int respawnFramesDecrease;
    /// <summary>
    /// Lower bound for the shrinking raver and animal intervals; the vegetable interval stays at
    /// verduraRespawnFrames.
    /// </summary>
    public int floorRespawnFrames;

    public int startingRaverRespawnFrames;
    private int currentRaverRespawnFrames;

    public int verduraRespawnFrames;
    private int currentVerduraRespawnFrames;

    public int startingAnimalRespawnFrames;
    private int nextAnimalRespawnFrames;
    private int currentAnimalRespawnFrames;

    private bool spawnVerduras;
    private bool spawnAnimal;

    public GameObject raver;
    public GameObject animal;
    public GameObject vegetable;
    public int spawnCircleRadius;

    private bool vegetableInPlace;
    public int gameOverRadius;
    private bool itsGameOver;
    private bool itsWinOver;
    private int framesTilRespawnAfterGameOver;
    
// Use this for initialization
void Start () {
        player = GameObject.FindGameObjectWithTag("Player");

        currentRaverRespawnFrames = waitToSpawnFrames;

        spawnVerduras = true;
        currentVerduraRespawnFrames = waitToSpawnFrames;

        spawnAnimal = false;
        currentAnimalRespawnFrames = waitToSpawnFrames;
        nextAnimalRespawnFrames = startingAnimalRespawnFrames;

        vegetableInPlace = false;

        itsGameOver = false;
        framesTilRespawnAfterGameOver = 100;
        // The scene needs an object tagged YouLose with a Canvas; it is hidden here and shown by
        // Update once the round ends.
        GameObject.FindGameObjectWithTag("YouLose").GetComponent<Canvas>().enabled = false;

        itsWinOver = false;
    }
	
	// Update is called once per frame
	void Update () {

        // Loss is checked first, so with both flags set the loss branch runs and the GameResult
        // text is left unchanged.
        if (itsGameOver)
        {
            GameObject.FindGameObjectWithTag("YouLose").GetComponent<Canvas>().enabled = true;
            if (framesTilRespawnAfterGameOver < 1)
            {
                if (Input.anyKey)
                {
                    Application.LoadLevel(Application.loadedLevel);
                }
            }
            else
            {
                framesTilRespawnAfterGameOver--;
            }
        }else if (itsWinOver)
        {
            GameObject.FindGameObjectWithTag("YouLose").GetComponent<Canvas>().enabled = true;
            // The win screen reuses the YouLose canvas and only swaps the text of the object
            // tagged GameResult.
            GameObject.FindGameObjectWithTag("GameResult").GetComponent<Text>().text = "You eat the stew! Press a Button to respawn";
            if (framesTilRespawnAfterGameOver < 1)
            {
                if (Input.anyKey)
                {
                    Application.LoadLevel(Application.loadedLevel);
                }
            }
            else
            {
                framesTilRespawnAfterGameOver--;
            }
        }
	}

    void FixedUpdate()
    {
        // Example with startingRaverRespawnFrames 100, respawnFramesDecrease 5 and floor 60: the
        // counter is refilled to 100 and the next interval becomes 95, then 90, down to 60, so the
        // gaps are 20, 19, 18 ... steps.
        if (currentRaverRespawnFrames <= 0)
        {
            locateAndSpawnRaver();
            currentRaverRespawnFrames = startingRaverRespawnFrames;
            startingRaverRespawnFrames -= respawnFramesDecrease;
            if (startingRaverRespawnFrames < floorRespawnFrames)
            {
                startingRaverRespawnFrames = floorRespawnFrames;
            }

        }
        else
        {
            currentRaverRespawnFrames -= respawnFramesDecrease;
        }

        if (spawnVerduras)
        {
            if (!vegetableInPlace)
            {
                if (currentVerduraRespawnFrames <= 0)
                {
                    locateAndSpawnVegetable();
                    currentVerduraRespawnFrames = verduraRespawnFrames;
                }
                else
                {
                    currentVerduraRespawnFrames -= respawnFramesDecrease;
                }
            }
        }

        if (spawnAnimal)
        {
            if (currentAnimalRespawnFrames <= 0)
            {
                locateAndSpawnAnimal();
                currentAnimalRespawnFrames = nextAnimalRespawnFrames;
                nextAnimalRespawnFrames -= respawnFramesDecrease;
                if (nextAnimalRespawnFrames < floorRespawnFrames)
                {
                    nextAnimalRespawnFrames = floorRespawnFrames;
                }
            }
            else
            {
                currentAnimalRespawnFrames -= respawnFramesDecrease;
            }
        }

    }

    /// <summary>
    /// Puts the raver on the circle: x comes from the int overload of Random.Range, so it lies in
    /// [-radius, radius - 1], and z is ±sqrt(radius² − x²) with the sign from a coin flip. With
    /// radius 10 and x = 6, z is 8 or −8, at height 1.
    /// </summary>
    void locateAndSpawnRaver()
    {
        Vector3 spawnPosition = new Vector3();

        float horizontalComponent = Random.Range(-spawnCircleRadius, spawnCircleRadius); // cuidado. esto funca sólo si y = 0
        float verticalComponentSign = Random.value;

        if (verticalComponentSign <= 0.5)
        {
            spawnPosition.Set(horizontalComponent, 1f, -Mathf.Sqrt(spawnCircleRadius * spawnCircleRadius - horizontalComponent * horizontalComponent));
        }
        else
        {
            spawnPosition.Set(horizontalComponent, 1f, Mathf.Sqrt(spawnCircleRadius * spawnCircleRadius - horizontalComponent * horizontalComponent));
        }

        Instantiate(raver, spawnPosition, new Quaternion());
    }

    void locateAndSpawnAnimal()
    {
        Vector3 spawnPosition = new Vector3();

        float horizontalComponent = Random.Range(-spawnCircleRadius, spawnCircleRadius); // cuidado. esto funca sólo si y = 0
        float verticalComponentSign = Random.value;

        if (verticalComponentSign <= 0.5)
        {
            spawnPosition.Set(horizontalComponent, 1f, -Mathf.Sqrt(spawnCircleRadius * spawnCircleRadius - horizontalComponent * horizontalComponent));
        }
        else
        {
            spawnPosition.Set(horizontalComponent, 1f, Mathf.Sqrt(spawnCircleRadius * spawnCircleRadius - horizontalComponent * horizontalComponent));
        }

        Instantiate(animal, spawnPosition, new Quaternion());
    }

    /// <summary>
    /// insideUnitCircle scaled by the radius places the vegetable anywhere within the disc, its 2D
    /// y becoming world z; setting vegetableInPlace freezes the vegetable countdown.
    /// </summary>
    void locateAndSpawnVegetable()
    {
        Vector2 aux = Random.insideUnitCircle * spawnCircleRadius;
        Vector3 spawnPosition = new Vector3(aux.x, 1f, aux.y);

        Instantiate(vegetable, spawnPosition, new Quaternion());
        vegetableInPlace = true;
    }

    /// <summary>
    /// The countdown restarts from waitToSpawnFrames, not verduraRespawnFrames, so the gap after a
    /// pickup uses the initial wait.
    /// </summary>
    public void vegetableWasRemoved()
    {
        Debug.Log("CACA");
        vegetableInPlace = false;
        currentVerduraRespawnFrames = waitToSpawnFrames;
    }

    public void startVerdurasSpawning() {
        spawnVerduras = true;
    }

    /// <summary>
    /// The reset makes a later startVerdurasSpawning wait the full waitToSpawnFrames;
    /// startVerdurasSpawning itself resets nothing.
    /// </summary>
    public void stopVerdurasSpawning()
    {
        spawnVerduras = false;
        currentVerduraRespawnFrames = waitToSpawnFrames;
    }

    public void startAnimalsSpawning(){
        spawnAnimal = true;
    }

    /// <summary>
    /// Resets both countdown and interval, so a restart begins again at startingAnimalRespawnFrames
    /// rather than the shortened interval.
    /// </summary>
    public void stopAnimalsSpawning(){
        spawnAnimal = false;
        currentAnimalRespawnFrames = waitToSpawnFrames;
        nextAnimalRespawnFrames = startingAnimalRespawnFrames;
    }

    /// <summary>
    /// Fires for any collider leaving this object's trigger, with no filter, and ends the round as
    /// a loss.
    /// </summary>
    void OnTriggerExit(){
        itsGameOver = true;
    }

    public void win(){
        itsWinOver = true;
    }
}
