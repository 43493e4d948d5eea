/*
 * Runs one dungeon floor for up to four local players. It finds the scene's GUI and start objects,
 * then spawns or removes each player's dude. Dead players become ghosts that revive after a
 * countdown, and gates open once no enemy remains. A floor ends with a level-complete sequence
 * that reloads the same scene, or a game over that loads scene 0. Most per-player arrays have five
 * slots and are indexed 1 to 4 by player number, while playerDudes and activePlayers use 0 to 3,
 * hence the frequent i - 1. Start must finish before Update and FixedUpdate use the cached GUI and
 * camera.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("DudeWorld/Dungeons/Dungeon Director")]
public class Director : MonoBehaviour
{
    public GameObject GUIPrefab;
    public Transform playerGUI;
    public Transform gameOverText;
    public Transform pausedText;
    public Transform levelCompleteText;
    public Transform playerStart;

    /// <summary>
    /// Set false in Start. When true, the quit button quits the application instead of pausing, and
    /// OnLevelComplete skips its metrics.
    /// </summary>
    public bool arcade { get; private set;}
    public bool arcadeTwoButtons { get; private set;}
    /// <summary>
    /// Indexed 0 to 3 by player. SetupPlayers replaces it with the GameSettings array when one
    /// exists, and totalActivePlayers reads exactly four entries.
    /// </summary>
    public bool[] activePlayers;
    public GameObject playerPrefab;
    public GameObject respawnBoomPrefab;

    private GameSettings settings;
    private SmoothCoOpFollow cameraScript;
    /// <summary>
    /// False until Start completes. FixedUpdate calls Start again while this is false and gameOver
    /// is not set, which re-initialises the director after doLevelComplete reloads the scene with
    /// this object kept alive.
    /// </summary>
    private bool newLevelSetup = false;

    /// <summary>
    /// Lowered by one on every OnSpawnGhost call that passes its checks. OnPlayerDeath declares
    /// game over only when no player is active and lives is zero or below.
    /// </summary>
    public int lives = 4;
    public int maxLives = 4;
    public int totalActivePlayers
    {
        get
        {
            int active = 0;
            for (int i = 0; i < 4; i++)
            {
                if (activePlayers[i]) active += 1;
            }
            return active;
        }
    }
    /// <summary>
    /// Searches the scene for EnemyMob tags on every read, so the count reflects that exact moment.
    /// </summary>
    public int enemiesPresent
    {
        get
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("EnemyMob");
            return enemies.Length;
        }
    }

    /// <summary>
    /// Slot i - 1 holds player i's dude. doLevelComplete walks all five slots and skips null ones.
    /// </summary>
    public Dude[] playerDudes = new Dude[5];
    /// <summary>
    /// Inactive copy of each player's start dude, indexed by player number. RespawnPlayer activates
    /// the stored copy and stores a new inactive copy, so a later respawn has one ready.
    /// </summary>
    private GameObject[] playerClones = new GameObject[5];
    private GameObject[] playerGhosts = new GameObject[5];
    private GameObject[] playerWeapons = new GameObject[5];
    /// <summary>
    /// Filled by doLevelComplete and indexed by player number. Because this object survives the
    /// reload, SetupPlayers can load these names from Resources/MeleeWeapons on the next floor.
    /// </summary>
    private string[] playerWeaponNames = new string[5];
    /// <summary>
    /// A positive value counts down to a revive. Any value above -999 that is no longer positive
    /// makes FixedUpdate respawn the player from the ghost. -999.9 marks the idle state.
    /// </summary>
    private float[] respawnTimer = new float[5];

    private string dungeonName;
    public bool gameOver;

    /// <summary>
    /// Seconds a new ghost waits. Each ghost adds respawnPenalty, so with 5 and 3 successive ghosts
    /// wait 5, 8 and 11 seconds until doLevelComplete restores baseRespawnCooldown.
    /// </summary>
    public float respawnCooldown = 5f;
    private float baseRespawnCooldown;
    public float respawnPenalty = 3;

    /// <summary>
    /// Gold shown by AddTokens. OnGameOver adds it to the saved totalGold.
    /// </summary>
    public int tokens;
    public int dungeonLevel = 1;
    private int tokenLimit = 30;

    public AudioClip gameOverSound;
    public AudioClip levelCompleteSound;

    // score
    private float starttime;
    /// <summary>
    /// Kills from earlier floors this run. OnLevelComplete folds levelKills into it.
    /// </summary>
    private int kills = 0;
    private int levelKills = 0;
    public int totalKills { get { return kills + levelKills; } }

    /// <summary>
    /// Same length and index as playerDudes; slots without a dude stay null.
    /// </summary>
    public GameObject[] playerGameObjects
    {
        get
        {
            GameObject[] objects = new GameObject[playerDudes.Length];
            for (int i = 0; i < playerDudes.Length; i++)
            {
                Dude dude = playerDudes[i];
                if (dude != null) objects[i] = dude.gameObject;
            }
            return objects;
        }
    }
    
    // player guis
    private GUIText[] respawnText = new GUIText[5];

    // ghost wandering out of camera view
    private float maxStrayDist = 10f;

    // unlocks earned by level
    private bool unlocks;

    // hide extra players if singleplayer
    public bool isSinglePlayer { get { return Application.isWebPlayer || (settings != null && settings.singlePlayer); } }
    private string singleplayerName;

    /// <summary>
    /// The first instance becomes the singleton and any later one destroys itself. So when this
    /// object is kept across a load and the new scene brings another Director, only the kept one
    /// runs.
    /// </summary>
    void Awake()
    {
        if (singleton != null && singleton != this)
        {
            Debug.Log("Director already exists! Destroying myself!");
            Destroy(gameObject);
            return;
        }
        singleton = this;
    }

    private static Director singleton;

    public static Director GetSingleton()
    {
        return singleton;
    }

    // Use this for initialization
    void Start()
    {
        Screen.showCursor = false;
        arcade = false;
        arcadeTwoButtons = false;
        // Runs on every Start. doLevelComplete restores respawnCooldown before the reload, so the
        // base value stays the starting one.
        baseRespawnCooldown = respawnCooldown;

        // The GameObject.Find calls below rely on this instance supplying objects with those exact
        // names.
        GameObject GUI = (GameObject)Instantiate(GUIPrefab, Vector3.zero, Quaternion.identity);
        GameObject startChunk = GameObject.Find("StartChunk");
        
        playerGUI = GameObject.Find("PlayerGUI").transform;
        playerStart = GameObject.Find("PlayerStart").transform;
        gameOverText = GameObject.Find("GameoverText").transform;
        pausedText = GameObject.Find("PausedText").transform;
        levelCompleteText = GameObject.Find("LevelCompleteText").transform;
        cameraScript = FindObjectOfType(typeof(SmoothCoOpFollow)) as SmoothCoOpFollow;

        gameOverText.gameObject.SetActiveRecursively(false);
        pausedText.gameObject.SetActiveRecursively(false);
        levelCompleteText.gameObject.active = false;

        // Only the first floor keeps the Debug_swords object.
        if (dungeonLevel > 1)
        {
            Destroy(GameObject.Find("Debug_swords"));
        }

        settings = GameSettings.GetSingleton();
        // Without a GameSettings in the scene, one is built here from this director's
        // activePlayers and initialised by calling Awake before settings is used.
        if (settings == null)
        {
            GameObject obj = new GameObject();
            obj.name = "GameSettings";
            GameSettings script = obj.AddComponent(typeof(GameSettings)) as GameSettings;
            script.activePlayers = activePlayers;
            script.Awake();
            settings = script;
        }

        // Keeps the larger of the two levels, so a count carried in GameSettings wins over the
        // scene's default.
        if (settings.dungeonLevel > dungeonLevel)
        {
            dungeonLevel = settings.dungeonLevel;
        }

        // Must come after playerGUI, playerStart and settings are set above.
        SetupPlayers(4);

        // Adding zero only refreshes the gold label. The same call recurs wherever the GUI needs
        // redrawing.
        AddTokens(0);

        DungeonRenderer dungeonRenderer = GetComponent(typeof(DungeonRenderer)) as DungeonRenderer;
        if (dungeonRenderer != null) {
            dungeonRenderer.Render();
        }
                
        // DontRequireReceiver prevents an error when no component handles PickLevelMusic.
        gameObject.SendMessage("PickLevelMusic", SendMessageOptions.DontRequireReceiver);
        Localization.TranslateScene();

        // Stops FixedUpdate from calling Start again on this floor.
        newLevelSetup = true;
    }

    
    /// <summary>
    /// For each player with a Dude_P start object, this caches the respawn label and sets the idle
    /// timer. It also hides the ghost and stores an inactive clone. Absent players then lose their
    /// start dude, and present players get their saved weapon.
    /// </summary>
    private void SetupPlayers(int totalPlayers)
    {
        // HACK: Allow GameSettings to hook up to overworld boss battles
        if (settings != null) activePlayers = settings.activePlayers;
        if (dungeonLevel >= 5)
        {
            SwordzPlayer.simultaneousAttackers = 3;
        }
                
        for (int i = 1; i <= 4; i++)
        {
            Transform GUIname = playerGUI.Find("status_P" + i);
            Transform GUIrespawn = playerGUI.Find("respawn_P" + i);

            // Players without a Dude_P child are skipped, so their slots keep null entries.
            Transform meObject = playerStart.Find("Dude_P" + i);
            Transform ghost = playerStart.Find("Ghost_P" + i);

            // no start location for player
            if (meObject == null) continue;

            // cache
            respawnText[i] = GUIrespawn.guiText;
            respawnTimer[i] = -999.9f;

            if (ghost != null)
            {
                playerGhosts[i] = ghost.gameObject;
                ghost.gameObject.SetActiveRecursively(false);
            }

            // The clone is taken before an absent player's start dude is destroyed below. That
            // player can still join later through OnSpawnGhost and RespawnPlayer.
            GameObject meObjectClone = (GameObject)Instantiate(meObject.gameObject, Vector3.zero, Quaternion.identity);
            meObjectClone.SetActiveRecursively(false);
            playerClones[i] = meObjectClone;

            Localization.SetFont(respawnText[i].gameObject);
            Localization.SetFont(GUIname.gameObject);

            GUIname.guiText.text = string.Format(Localization.Get("slayer"), i);
            respawnText[i].guiText.text = Localization.Get("press_start_to_join");

            // Absent players keep the join prompt visible and lose their name label.
            if (!activePlayers[i - 1])
            {
                GUIname.gameObject.active = false;
                Destroy(meObject.gameObject);
            }
            else
            {
                respawnText[i].gameObject.SetActiveRecursively(false);
                playerDudes[i - 1] = meObject.GetComponent(typeof(Dude)) as Dude;

                // reward
                GameObject startingweapon = null;

                // Names exist only after a completed floor. A name with no matching resource
                // leaves the default weapon.
                if (playerWeaponNames[i] != null)
                {
                    startingweapon = (GameObject)Resources.Load("MeleeWeapons/" + playerWeaponNames[i]);
                    if (startingweapon != null)
                    {
                        SwordzDude swordz = meObject.GetComponent(typeof(SwordzDude)) as SwordzDude;
                        swordz.EquipWeaponPrefab(startingweapon);
                        Debug.Log("Thy sweord! Equipping player " + i + " with " + startingweapon.name);
                    }
                }
            }
        }

        if (isSinglePlayer)
        {
            SetupSingleplayer();
        }

        // Leaves the dudes and ghosts as root objects, so they no longer follow playerStart.
        playerStart.DetachChildren();
    }

    /// <summary>
    /// Requires player 1 to be active, since every lookup goes through playerDudes[0].
    /// </summary>
    private void SetupSingleplayer()
    {
        Debug.Log("Singleplayer activated!");
        
        SwordzPlayer player = playerDudes[0].GetComponent<SwordzPlayer>();
        DudeController controller = playerDudes[0].GetComponent<DudeController>();
        Damageable dmg = playerDudes[0].GetComponent<Damageable>();
        
        dmg.maxHealth = 50;
        dmg.AddHealth(50);

        player.humanPlayer = 0;
        player.mouseControls = true;
        controller.humanPlayer = 0;
        Screen.showCursor = true;

        // Picked once per Director. The kept object reuses the same name on later floors.
        if (singleplayerName == null)
        {
            Culture culture = Culture.fromFile("cultures_base.json");
            singleplayerName = string.Format("{0}", culture.male[Random.Range(0, culture.male.Count)]);
        }
        
        Transform GUIname = playerGUI.Find("status_P1");
        GUIname.guiText.text = singleplayerName;

        // Hides the join prompts for players 2 to 4. Update also skips ghost spawning in single
        // player.
        for (int i = 2; i <= 4; i++)
        {
            Transform GUIrespawn = playerGUI.Find("respawn_P" + i);
            if (GUIrespawn != null)
            {
                GUIrespawn.gameObject.SetActiveRecursively(false);
            }
        }

        // Runs on each Start against that scene's camera. For example, an offset of (0, 10, -10)
        // becomes (0, 8, -8).
        cameraScript.offset *= 0.8f;
    }

    private Vector3 GetRespawnPoint()
    {
        return cameraScript.center;
    }

    /// <summary>
    /// The caller must deactivate the ghost afterwards. i is the player number, 1 to 4.
    /// </summary>
    private void RespawnPlayer(int i, Vector3 respawnPoint)
    {
        GameObject current = playerClones[i];

        // Replacing the stored clone before activating the current one keeps an inactive template
        // for the next respawn.
        GameObject newClone = (GameObject)Instantiate(current, Vector3.zero, Quaternion.identity);
        newClone.SetActiveRecursively(false);
        playerClones[i] = newClone;

        Dude dude = current.GetComponent(typeof(Dude)) as Dude;

        current.transform.position = respawnPoint;
        current.gameObject.SetActiveRecursively(true);
        GameObject boom = (GameObject)Instantiate(respawnBoomPrefab, current.transform.position, Quaternion.identity);
        // Stops the spawn effect's collider from pushing the revived player.
        Physics.IgnoreCollision(current.collider, boom.collider);
        cameraScript.targets[i - 1] = current.transform;

        Transform GUIname = playerGUI.Find("status_P" + i);
        GUIname.gameObject.active = true;

        playerDudes[i-1] = dude;
        activePlayers[i - 1] = true;
    }
    
    // Update is called once per frame
    void Update()
    {
        // In arcade mode quit exits the game; otherwise the same button toggles pause.
        if (Input.GetButtonDown("Quit") || Input.GetKeyDown(KeyCode.Escape))
        {
            if (arcade)
            {
                OnQuit();
            }
            else if (Time.timeScale == 0f)
            {
                OnUnPause();
            }
            else
            {
                OnPause();
            }
        }
        if (Time.timeScale == 0f && Input.GetKeyDown(KeyCode.F12))
        {
            OnQuit();
        }

        for (int i = 1; i <= 4; i++)
        {
            GameObject ghost = playerGhosts[i];
            
            // keep in camera view
            if (!Application.isEditor && activePlayers[i - 1])
            {
                Vector3 pos = playerDudes[i - 1].transform.position;
                pos.y = 0;
                if ((cameraScript.center - pos).magnitude > maxStrayDist)
                {
                    GameObject boom = (GameObject)Resources.Load("Effects/boom_enemy_spawn");
                    Instantiate(boom, cameraScript.center, Quaternion.identity);
                    playerDudes[i - 1].transform.position = cameraScript.center + Vector3.up * 0.5f;
                }
            }
            else if (ghost != null && ghost.active)
            {
                Vector3 pos = ghost.transform.position;
                pos.y = 0;
                if ((cameraScript.center - pos).magnitude > maxStrayDist)
                {
                    GameObject boom = (GameObject)Resources.Load("Effects/boom_enemy_spawn");
                    Instantiate(boom, cameraScript.center, Quaternion.identity);
                    ghost.transform.position = cameraScript.center + Vector3.up * 0.5f;
                }
            }
            
            // Any of Start, Attack or Block asks for a ghost. OnSpawnGhost itself rejects players
            // who are active, counting down or already ghosts.
            if (!isSinglePlayer && GetStartDown(i - 1) && !gameOver)
            {
                OnSpawnGhost(i);
            }
        }
    }

    /// <summary>
    /// Takes a 0-based index and builds 1-based input names such as Start_1.
    /// </summary>
    bool GetStartDown(int i)
    {
        return Input.GetButtonDown("Start_" + (i + 1)) || Input.GetButtonDown("Attack_" + (i + 1)) || Input.GetButtonDown("Block_" + (i + 1));
    }

    private void OnSpawnGhost(int i)
    {
        OnSpawnGhost(i, GetRespawnPoint());
    }

    /// <summary>
    /// A player who never joined has a null dude and also gets a ghost here. A mid-game join
    /// therefore goes through the same countdown and respawn as a revive.
    /// </summary>
    private void OnSpawnGhost(int i, Vector3 spawnPos)
    {
        // can't use same button to create ghost and revive player
        if (!activePlayers[i - 1] && respawnTimer[i] <= 0 && !playerGhosts[i].active && !gameOver)
        {
            Dude dude = playerDudes[i - 1];
            if (dude == null || dude.GetComponent<Damageable>().GetHealth() <= 0)
            {
                playerGhosts[i].SetActiveRecursively(true);
                playerGhosts[i].transform.position = spawnPos;
                cameraScript.targets[i - 1] = playerGhosts[i].transform;
                respawnText[i].text = Localization.Get("waiting_to_be_revived");
                // The revive countdown starts now; each ghost makes the next wait longer.
                respawnTimer[i] = respawnCooldown;
                respawnCooldown += respawnPenalty;
            }
            // Applies whenever the outer checks pass, even if the dude is alive and no ghost
            // appears.
            lives -= 1;
            AddTokens(0);
        }
    }

    void FixedUpdate()
    {        
        // tile setup may be delayed
        if (!newLevelSetup && !gameOver)
        {
            // After doLevelComplete reloads the scene, this call rebuilds the GUI, players and
            // camera for the new floor.
            Start();

            WrathAbility ability = GetComponent(typeof(WrathAbility)) as WrathAbility;
            if (ability != null)
            {
                ability.Setup();
            }
        }

        for (int i = 1; i <= 4; i++)
        {
            // Slots without a cached label belong to players with no start object.
            if (respawnText[i] == null) continue;

            if (respawnTimer[i] > 0 && !gameOver)
            {
                respawnTimer[i] -= Time.fixedDeltaTime;
                // Shows the remaining seconds rounded up, so 4.02 displays as 5.
                int showTimer = (int)Mathf.Ceil(respawnTimer[i]);
                respawnText[i].text = "REVIVE IN:\n" + showTimer;                
            }
            else if (respawnTimer[i] > -999)
            {
                respawnText[i].gameObject.SetActiveRecursively(false);
                respawnTimer[i] = -999.9f;
                RespawnPlayer(i, playerGhosts[i].transform.position);
                playerGhosts[i].SetActiveRecursively(false);
            }            
        }
    }

    /// <summary>
    /// Counts an EnemyMob kill after a half-second wait. When the EnemyMob search then finds
    /// nothing, it opens every Gate.
    /// </summary>
    public IEnumerator OnDudeDeath(Dude dood)
    {
        yield return new WaitForSeconds(0.5f);

        // check to open gates
        if (dood != null && dood.CompareTag("EnemyMob"))
        {
            levelKills++;
        }

        int enemies = enemiesPresent;

        if (enemies <= 0)
        {
            Debug.Log("Defeated all enemies!");
            Gate[] gates = FindObjectsOfType(typeof(Gate)) as Gate[];
            foreach (Gate gate in gates)
            {
                gate.OnOpen();
            }
        }
        else
        {
            Debug.Log("Remaining enemies: " + enemies);
        }
    }

    public void OnCloseGates()
    {
        Gate[] gates = FindObjectsOfType(typeof(Gate)) as Gate[];
        foreach (Gate gate in gates)
        {
            gate.OnClose();
        }
    }

    /// <summary>
    /// Player numbers are 1-based; 0 is treated as player 1. For example, with lives at 0 and
    /// players 1 and 2 active, player 2's death leaves player 1 active, so no game over.
    /// </summary>
    public void OnPlayerDeath(int playerNum)
    {
        if (playerNum == 0) playerNum = 1;

        respawnText[playerNum].text = Localization.Get("press_start_to_join");
        respawnText[playerNum].gameObject.SetActiveRecursively(true);
        Transform GUIname = playerGUI.Find("status_P" + playerNum);
        GUIname.active = false;
        activePlayers[playerNum - 1] = false;

        AddTokens(0);

        bool allDied = true;
        foreach (bool active in activePlayers)
        {
            if (active) allDied = false;
        }

        if (lives > 0) allDied = false;

        if (allDied)
        {
            OnGameOver();
        }

        if (!Application.isEditor)
        {
            Playtomic.Log.LevelCounterMetric("Deaths", dungeonLevel);
        }
    }

    public void OnTutorialComplete()
    {
        Debug.Log("Tutorial complete!");
        if (!Application.isEditor)
        {
            Playtomic.Log.CustomMetric("Tutorial");
            PlayerPrefs.SetInt("TutorialComplete", 1);
        }
    }

    /// <summary>
    /// Adds this floor's kills to the saved total and to kills, then resets levelKills.
    /// BroadcastMessage also reaches this object's own OnReviveAll, so ghosts revive before the
    /// celebration.
    /// </summary>
    public void OnLevelComplete()
    {
        // store kill total
        PlayerPrefs.SetInt("kills", PlayerPrefs.GetInt("kills", 0) + levelKills);
        kills = totalKills;
        int lastLevelKills = levelKills;
        levelKills = 0;

        // score only in cooperative, not arcade
        if (!Application.isEditor && !arcade)
        {
            float time = Time.timeSinceLevelLoad;
            Playtomic.Log.LevelAverageMetric("Time", dungeonLevel, time);
            Playtomic.Log.LevelAverageMetric("Kills", dungeonLevel, lastLevelKills);
            Playtomic.Log.LevelAverageMetric("TotalKills", dungeonLevel, totalKills);
        }

        gameObject.BroadcastMessage("OnReviveAll");

        Debug.Log("Level Complete! " + dungeonLevel);
        StartCoroutine("doLevelComplete");
    }

    /// <summary>
    /// Setting gameOver first stops ghost spawning and the stray checks' spawns. Each unlock adds a
    /// two-second pause before its text. The five-second wait is followed by level increase and a
    /// reload of the same scene.
    /// </summary>
    IEnumerator doLevelComplete()
    {
        gameOver = true;

        Localization.SetFont(levelCompleteText.gameObject);
        levelCompleteText.guiText.text = Localization.Get("floor_complete");
        levelCompleteText.gameObject.active = true;

        foreach (GUIText rtext in respawnText)
        {
            if (rtext != null) rtext.guiText.enabled = false;
        }

        if (unlocks && PlayerPrefs.GetInt("unlocked_depth") < dungeonLevel)
        {
            PlayerPrefs.SetInt("unlocked_depth", dungeonLevel);

            yield return new WaitForSeconds(2f);

            levelCompleteText.guiText.text = string.Format("Unlocked:\n\nDepth {0}", dungeonLevel);
        }

        // p counts from 1 to match playerWeaponNames' 1-based slots, counting every slot, so each
        // name is saved under its dude's slot.
        int p = 1;
        foreach (Dude dude in playerDudes)
        {
            if (dude == null) { p++; continue; }

            // hide GUI elements
            dude.transform.Find("LifeMeter").gameObject.SetActive(false);

            SwordzDude swordz = dude.GetComponent<SwordzDude>();
            swordz.StopAllCoroutines();

            // do the happy dance
            string victoryDanceName = "attack_stab_ground";
            dude.transform.eulerAngles = new Vector3(0f, 135f, 0f);
            swordz.animated.animation.Stop();
            swordz.animated.animation[victoryDanceName].speed = 0.2f;
            swordz.animated.animation.Play(victoryDanceName);

            DudeController controller = dude.GetComponent(typeof(DudeController)) as DudeController;
            SwordzPlayer player = dude.GetComponent(typeof(SwordzPlayer)) as SwordzPlayer;

            controller.enabled = false;
            player.enabled = false;

            // save weapon for next dungeon spawn
            string weaponName = swordz.mainWeapon.gameObject.name;
            // Instantiated objects get a "(Clone)" suffix. Stripping it turns "Sword(Clone)" into
            // "Sword", which SetupPlayers can load from Resources.
            weaponName = weaponName.Replace("(Clone)", string.Empty);
            Debug.Log("saving weapon: " + weaponName);

            playerWeaponNames[p] = weaponName;

            // unlock weapon
            if (unlocks && PlayerPrefs.GetInt("unlocked_" + weaponName) <= 0)
            {
                PlayerPrefs.SetInt("unlocked_" + weaponName, 1);

                yield return new WaitForSeconds(2f);

                levelCompleteText.guiText.text = "Unlocked:\n\n" + weaponName;
            }
            p++;
        }

        // reset respawn cooldown
        respawnCooldown = baseRespawnCooldown;

        audio.Stop();
        audio.PlayOneShot(levelCompleteSound);
        yield return new WaitForSeconds(5f);

        dungeonLevel++;
        settings.dungeonLevel = dungeonLevel;

        // Keeping this object and GameSettings alive carries weapons, kills, lives and the level
        // into the reloaded scene. Resetting the two flags lets FixedUpdate run Start there.
        GameObject.DontDestroyOnLoad(gameObject);
        GameObject.DontDestroyOnLoad(GameSettings.GetSingleton().gameObject);
        
        newLevelSetup = false;
        gameOver = false;
        audio.Play();
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Adds the current gold and this floor's kills to the totals saved in PlayerPrefs before the
    /// game-over sequence.
    /// </summary>
    public void OnGameOver()
    {
        // save hall pass points
        int totalGold = PlayerPrefs.GetInt("totalGold", 0);
        totalGold += tokens;
        PlayerPrefs.SetInt("totalGold", totalGold);

        // save kill total
        PlayerPrefs.SetInt("kills", PlayerPrefs.GetInt("kills", 0) + levelKills);

        StartCoroutine(doGameOver());
    }

    IEnumerator doGameOver()
    {
        gameOver = true;
        gameOverText.gameObject.SetActiveRecursively(true);

        // Puts every timer in the idle state, so FixedUpdate's revive branch does nothing while
        // gameOver is set.
        for (int i = 1; i <= 4; i++)
        {
            respawnTimer[i] = -999.9f;
        }

        foreach (GUIText rtext in respawnText)
        {
            if (rtext != null) rtext.guiText.enabled = false;
        }

        audio.Stop();
        audio.PlayOneShot(gameOverSound);

        yield return new WaitForSeconds(3f);

        // The director is destroyed before scene 0 loads, so nothing carries over from this run
        // except PlayerPrefs.
        Destroy(gameObject);
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Writes the gold count through the localized gold format into the GUI child named lives.
    /// </summary>
    public void AddTokens(int amount)
    {
        tokens += amount;

        Transform tokensUI = playerGUI.Find("lives");
        if (tokensUI != null)
        {
            Localization.SetFont(tokensUI.gameObject);
            tokensUI.guiText.text = string.Format(Localization.Get("gold"), tokens);
        }
    }

    /// <summary>
    /// Heals only players below max health and returns true if at least one was healed. With every
    /// player at full health it returns false.
    /// </summary>
    public bool OnHealAll(int amount)
    {
        bool working = false;
        foreach (Dude player in playerDudes)
        {
            if (player != null)
            {
                Damageable stats = player.GetComponent<Damageable>();
                if (stats.GetHealth() < stats.maxHealth)
                {
                    working = true;
                    stats.AddHealth(amount);
                }
            }
        }
        return working;
    }

    public void OnReviveAll()
    {
        OnReviveAllAtPosition(Vector3.zero);
    }

    /// <summary>
    /// Vector3.zero means revive ghosts where they stand. Any other point scatters them within 2
    /// units of it at height 1. Every player is then healed by 100.
    /// </summary>
    public void OnReviveAllAtPosition(Vector3 respawnArea)
    {
        for (int i = 1; i <= activePlayers.Length; i++)
        {
            // dead but still invited
            if (playerDudes[i - 1] == null && playerGhosts[i] != null && playerGhosts[i].active)
            {
                GameObject ghost = playerGhosts[i];
                if (respawnArea != Vector3.zero)
                {
                    Vector3 ghostPos = respawnArea + Random.insideUnitSphere * 2;
                    ghostPos.y = 1;
                    ghost.transform.position = ghostPos;
                }
                respawnText[i].gameObject.SetActiveRecursively(false);
                respawnTimer[i] = -999.9f;
                RespawnPlayer(i, ghost.transform.position);
                ghost.SetActiveRecursively(false);
            }
        }
        OnHealAll(100);
    }

    public void OnPause()
    {
        pausedText.gameObject.SetActiveRecursively(true);
        // A timeScale of 0 freezes physics and timed waits until OnUnPause sets it back to 1.
        Time.timeScale = 0f;

        if (PlayerPrefs.GetInt("musicDisabled") == 0)
        {
            audio.Pause();
        }
    }

    public void OnUnPause()
    {
        pausedText.gameObject.SetActiveRecursively(false);
        Time.timeScale = 1f;

        if (PlayerPrefs.GetInt("musicDisabled") == 0)
        {
            audio.Play();
        }
    }

    public void OnQuit()
    {
        // Restores timeScale before leaving, so the next scene does not start frozen.
        OnUnPause();
        Destroy(gameObject);

        if (arcade)
        {
            Application.Quit();
        }
        else
        {
            Application.LoadLevel(0);
        }
    }

    public void OnVersus()
    {
        // Keeps GameSettings through the load. The cleared flag lets FixedUpdate run Start in the
        // loaded scene if this object still exists there.
        newLevelSetup = false;
        Application.DontDestroyOnLoad(settings.gameObject);
        Application.LoadLevel("6_asgard");
    }

    public void OnTutorial()
    {
        newLevelSetup = false;
        Application.DontDestroyOnLoad(settings.gameObject);
        Application.LoadLevel("3_tutorialgard");
    }

    public void OnDungeon()
    {
        newLevelSetup = false;
        Application.DontDestroyOnLoad(settings.gameObject);
        Application.LoadLevel("5_midgard");
    }
}
