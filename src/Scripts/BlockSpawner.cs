using UnityEngine;

public class BlockSpawner : MonoBehaviour
{
    public Transform[] spawnPoints;
    public Transform posizione;

    //nella lista c'è il prefab che verrà istanziato
    public GameObject blockPrefab; 

    public ObjectPooler[] woodPooler;
    public ObjectPooler[] brickPooler;
    public ObjectPooler[] steelPooler;
    public ObjectPooler[] rocketPooler;

    public GameObject alertPrefab;
    

    



    float timeBetweenWaves = 2.5f; //tempo tra una generazione e l'altra

    float gameTimer; //tempo di gioco

    float timeToSpawn = 2.0f; //tempo iniziale per creare il prefab

    float timeIncreaseDifficulty = 40.0f; //dopo 40 riceviamo una difficoltà

    float timeSubstract; //utilizzato per cambiare piano piano la frequenza di generazione

    int difficulty; //se 0 legno,1 brick, 2 metallo

    int randomIndex; //indice random

    public bool parti;

    float rocketSpawnTime;

    // Start is called before the first frame update
    void Start()
    {
        // The first rocket is due at 40 s. resetGame uses 20 s for later runs.
        rocketSpawnTime = timeIncreaseDifficulty;  //tempo per cui dobbiamo generare un razzo
    }

    // Update is called once per frame
    void Update()
    {
        if(parti == true)
        {
        gameTimer += Time.deltaTime; //aggiungiamo tutti i tick al tempo di gioco

        // timeToSpawn starts at 2 s, so the first wave of the first run comes 2 s after parti is
        // set.
        if (gameTimer >= timeToSpawn) //se il tempo di gioco passato è maggiore del tempo per generare allora
        {
            timeBetweenWaves = 2.5f;

            
            // difficulty / 2 is integer division, so it adds 0 at difficulty 0 or 1 and 1 at
            // difficulty 2. Example: difficulty 2 with timeSubstract 3 gives 2.5 + 1 - 0.2 = 3.3
            // s.
            timeBetweenWaves += difficulty / 2 - timeSubstract / 15;//aggiungi dell tempo proporzionale alla difficoltà e sottrai un tempo proporzionale al tempo di gioco

            // This uses the interval before the clamp below. The 2.7 s floor therefore only
            // affects the rocket window and the rocket delay in SpawnBlocks.
            timeToSpawn = gameTimer + timeBetweenWaves; //il tempo di gioco al quale generare un nuovo prefab è uguale al tempo di gioco attuale più il tempo tra una generazione e l'altra

            // The floor is reached once timeSubstract is 13 or more, that is from 520 s of play.
            if (timeBetweenWaves < 2.7f && difficulty >= 2) //in modo che non aumentino troppo le generazioni
            {
                timeBetweenWaves = 2.7f;
            }

            SpawnBlocks();
        }
        }
    }


    void SpawnBlocks()
    {

        if (difficulty < 2) //se la difficoltà è ancora sotto 2 lascia il gameobject alla sua difficoltà attuale
        {
            // floor(gameTimer / 40) gives 0 before 40 s, 1 until 80 s, then 2, after which it is
            // no longer updated.
            difficulty = (int)(gameTimer / timeIncreaseDifficulty); //aggiornare la diffocoltà a seconda del tempo
        }

        if (difficulty >= 2) //se la difficoltà è maggiore di 2 cambia anche il parametro toglitimer a seconda del tempo
        {
            // Grows by one every 40 s once difficulty is 2, shortening the wave interval by 1/15 s
            // each step.
            timeSubstract = (int)(gameTimer / timeIncreaseDifficulty); //aggiornare la diffocoltà a seconda del tempo
        }


        GameObject spawnable = null;

        //aggiungiamo questa condizione per generare un razzo
        if (Mathf.Abs(gameTimer - rocketSpawnTime) < timeBetweenWaves - 1) //spawniamone uno se il valore assoluto del tempo se la differenza è minore di 1 c'è un problema un pò limite che non è risolvibile abbastanza facilmente
        {
            //condizioni se è il momento di generare un razzo
            rocketSpawnTime += timeIncreaseDifficulty + Random.Range(0f, timeIncreaseDifficulty/3); //in modo da randomizzarlo per un colpo

            randomIndex = Random.Range(0, rocketPooler.Length); //randomizza l'indice del razzo da prendere
            spawnable = rocketPooler[randomIndex].GetPooledObject(); //prendi il razzo da quel pooler

            // Gives the player extra time after a rocket before the next regular wave.
            timeToSpawn += timeBetweenWaves/2;
            // One alert per rocket, placed at the rocket's x and keeping the prefab's own y and z.
            RazzoScript[] razzi = spawnable.GetComponentsInChildren<RazzoScript>();
            foreach (RazzoScript q in razzi)
            {
                //istanzia il prefab dell'alert del razzo al momento dello spawn
                Instantiate(alertPrefab, new Vector3(q.transform.position.x, alertPrefab.transform.position.y,alertPrefab.transform.position.z), Quaternion.Euler(Vector3.zero));
             }
        
         }

        else{

        switch (difficulty) //prendi da un pooler a seconda della difficoltà
        {
            case 0:
                randomIndex = Random.Range(0, woodPooler.Length); //randomizza l'indice da prendere 
                spawnable = woodPooler[randomIndex].GetPooledObject(); //prendi il prefab da quella lista
                break;

            case 1:
                randomIndex = Random.Range(0, brickPooler.Length); //randomizza l'indice da prendere 
                spawnable = brickPooler[randomIndex].GetPooledObject(); //prendi il prefab da quella lista
                break;

            default:
                randomIndex = Random.Range(0, steelPooler.Length); //randomizza l'indice da prendere 
                spawnable = steelPooler[randomIndex].GetPooledObject(); //prendi il prefab da quella lista
                    break;
        }

        // Only regular blocks are reset and mirrored. Rockets keep the transform they were pooled
        // with.
        spawnable.transform.rotation = Quaternion.identity;  // si dovrebbe settare la rotazione a identity

        // The int Random.Range excludes its maximum, so x is 1 or -1 with equal chance.
        spawnable.transform.localScale = new Vector3((Random.Range(0,2) == 0 ? 1:-1) , 1,1); // si dovrebbe girare sulla x 
            
        }


        // Every spawn uses posizione. spawnPoints is not read here.
        spawnable.transform.position = posizione.transform.position; //posizione dove generare i prefab

        spawnable.SetActive(true); //attiva il gameobject egenerato



    }

    /// <summary>
    /// FindObjectsOfType only returns active objects, so only blocks currently in play are returned
    /// to their pools.
    /// </summary>
    public void TogliTuttiGliOgetti() //cancella tutti gli ogetti attualmente attivi
    {
        BlockScript[] oggetti = FindObjectsOfType<BlockScript>();
        foreach (BlockScript o in oggetti)
        {
            if(o.tag == "razzo")
            {
                // Clears the explosion flag so a reused rocket does not start in its exploding
                // state.
                o.gameObject.GetComponent<Animator>().SetBool("esplodi", false);
            }

            o.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// timeToSpawn 0 makes the first wave spawn on the first frame after parti is set.
    /// timeBetweenWaves is recomputed at that wave.
    /// </summary>
    public void resetGame()
    {
        gameTimer = 0;
        timeToSpawn = 0;
        difficulty = 0;
        timeSubstract = 0;
        // After a reset the first rocket is due at 20 s instead of the 40 s set in Start.
        rocketSpawnTime = timeIncreaseDifficulty / 2;
    }
}
