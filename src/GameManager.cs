/*
 * Runs one round: at startup it creates a fixed pool of enemies at random bases, enabling six and
 * parking the rest. It also places the home, key and player on separate spawn points. While play
 * continues, it re-enables one pooled enemy per spawn delay, and enemies hand themselves back
 * through DisableEnemy. Win, loss and key state are static flags read by the player, home and
 * enemies. The UI-backed ones reach through Instance, so Awake must run before any of them are
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [Header ("Enemies")]
    [SerializeField]
    private int  maxEnemies = 20;
    [SerializeField]
    private float spawnDelay = 3;

    /// <summary>
    /// An enemy moves between these two lists in DisableEnemy and FixedUpdate, which also switch
    /// its active state to match.
    /// </summary>
    private List<EnemeyController>   usedEnemies = new List<EnemeyController>();
    private List<EnemeyController>   unusedEnemies = new List<EnemeyController>();
    [Header("Player")]
    [SerializeField]
    private PlayerController      playerController;
    [SerializeField]
    private PlayerHome              playerHome;
    [SerializeField]
    private Transform                     key;
    [SerializeField]
    private GameObject                  winUI; // player show win ui when gets home
    [SerializeField]
    private GameObject                 lostUI; // player show lost ui when gets HITS by enemy
    [SerializeField]
    private EnemeyController        enemy;
    [SerializeField]
    private Transform[]       enemyBases;
    private float[]             distances;

    [SerializeField]
    private List<Transform>    spawnLocations;
    private float           _LastSpawnTime;

    public static GameManager   Instance {get; private set;}
    public static bool        FoundKey {get;set;}

    public static PlayerController PlayerController => Instance.playerController;
    public static bool      IsPlaying => !HasWonGame && !HasLostGame;

    static  bool            _HasWonGame;
    public  static  bool  HasWonGame
                    {
                        get { return _HasWonGame; }
                        set
                        {
                            _HasWonGame = value;
                            Instance.winUI.SetActive(value);
                        }
                    }
    static  bool            _HasLostGame;
    public  static  bool  HasLostGame
                    {
                        get { return _HasLostGame; }
                        set
                        {
                            // The change check means repeated enemy hits toggle the lost UI only
                            // once.
                            if (_HasLostGame != value)
                            {
                                _HasLostGame = value;
                                Instance.lostUI.SetActive(value: HasLostGame);
                            }
                        }
                    }

    public  static  bool  IsKeyVisible {
                            get { return Instance.key.gameObject.activeSelf; }
                            set { Instance.key.gameObject.SetActive(value); }
                        }

    internal static void           DisableEnemy(EnemeyController enemy)
    {
        Instance.usedEnemies.Remove (enemy);
        Instance.unusedEnemies.Add (enemy);
        enemy.gameObject.SetActive (value:false);
    }
    private void    Awake()
    {
        Instance = this;
        Vector2 spawnPosition = Vector2.zero;

        distances = new float[enemyBases.Length];

        // With the default of 20, indices 0 to 5 go active and 14 start in the unused pool; a
        // value of 6 or less leaves the pool empty, so FixedUpdate never spawns.
        for (int i = 0; i < maxEnemies; i++)
        {
            spawnPosition = enemyBases[Random.Range (0, enemyBases.Length)].position;
            EnemeyController newEnemy = Instantiate (enemy, spawnPosition, Quaternion.identity);

            // Only the first six enemies are enabled at awake
            if (i > 5)
            {
                newEnemy.gameObject.SetActive (value: false);
                unusedEnemies.Add (newEnemy);
            }
            else
                usedEnemies.Add (newEnemy);
        }

        int     LocationIndex = Random.Range (0, spawnLocations.Count);
        playerHome.transform.position = spawnLocations [LocationIndex].position;

        // Removing each chosen point keeps home, key and player on different entries, so the list
        // needs at least three.
        spawnLocations.RemoveAt (LocationIndex);

        LocationIndex = Random.Range (0, spawnLocations.Count);
        key.position = spawnLocations [LocationIndex].position;

        spawnLocations.RemoveAt (LocationIndex);

        LocationIndex = Random.Range (0, spawnLocations.Count);
        playerController.transform.position = spawnLocations [LocationIndex].position;
    }
    private void    FixedUpdate()
    {
        // Spawning waits spawnDelay seconds since the last spawn; with 3 and a last spawn at 10.0,
        // the next comes on the first physics step after 13.0.
        if (IsPlaying && _LastSpawnTime + spawnDelay < Time.time && unusedEnemies.Count > 0)
        {
            int index = 0;
            float minDist = float.PositiveInfinity;

            // Picks the base closest to this manager's own position; on ties the lower index wins,
            // because only a strictly smaller distance replaces the current pick.
            for (int i = 0; i < enemyBases.Length; i++)
            {
                distances [i] = Vector3.Distance (this.transform.position, enemyBases[i].position);
                if (minDist > distances [i])
                {
                    minDist = distances [i];
                    index = i;
                }
            }

            unusedEnemies[0].transform.position = enemyBases[index].position;
            unusedEnemies[0].gameObject.SetActive(value: true);

            usedEnemies.Add (unusedEnemies[0]);

            unusedEnemies.RemoveAt (0);

            _LastSpawnTime = Time.time;
        }
    }
}
