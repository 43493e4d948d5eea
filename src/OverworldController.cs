/*
 * Drives the player on the overworld map. Setup picks the save to load from the inspector field,
 * then the remembered PlayerPrefs entry, and otherwise creates a newly named character. It places
 * the player at the stored grid cell, raised by the terrain height, and starts the day-night clock
 * from the saved time. Trigger callbacks track which site the player stands in. Update advances
 * time while the player moves and enters the current site, which saves first and then loads that
 * site's scene.
 */
using UnityEngine;
using System.Collections;

using Urverden.Data;

public class OverworldController : MonoBehaviour {

    public Overworld overworld;
    public GUI_Inventory inventoryGui;

    public string characterFile;
    public bool newCharacter;

    public GameSettings settings;

    public int humanPlayer = 1;

    public Transform currentSite;
    public Transform siteGUI;

    public Transform overworldGUI;

    public DayNightCycle dayNight;

    public CharacterData data;

    void Start() {
        StartCoroutine("Setup");
    }

    IEnumerator Setup() {
        // Waiting a short delay runs the rest of setup after the first frame rather than inside
        // Start.
        yield return new WaitForSeconds(0.01f);

        // Forgetting the remembered save means a new character is created unless characterFile is
        // set in the inspector.
        if (newCharacter) {
            PlayerPrefs.DeleteKey("characterFile");
        }

        if (string.IsNullOrEmpty(characterFile)) {
            if (PlayerPrefs.HasKey("characterFile")) {
                characterFile = PlayerPrefs.GetString("characterFile");
            }
        }

        if (!string.IsNullOrEmpty(characterFile)) {
            data = SerializedData.BaseData.LoadFromFile<CharacterData>(characterFile);
            Debug.Log("loaded character " + characterFile);

            // A stored time of zero is treated as unset and replaced with the fixed starting date.
            if (data.time == 0L) {
                data.time = (new System.DateTime(700, 5, 1, 10, 0, 0)).Ticks;
            }
        }

        /** Create the character if necessary. */
        if (data == null) {
            // A new character gets a random male first name and a culture surname.
            data = new CharacterData();
            Culture cult = Culture.fromFile("cultures_base.json.txt");
            data.name = string.Format("{0} {1}", cult.male[Random.Range(0, cult.male.Count)], cult.createSurname());
            data.time = (new System.DateTime(700, 5, 1, 10, 0, 0)).Ticks;
        }

        // A character with no stored position (a new one, or the intro's) starts at a random site.
        if (data.worldPosition == null) {
            Vector3 realPos = overworld.sites[Random.Range(0, overworld.sites.Count)].transform.position;
            data.worldPosition = SerializedData.BaseData.StoreFakeVector2(realPos);
        }

        /**
         * Spawn the player in at the stored position.
         */
        transform.position = SerializedData.BaseData.ConvertFakeVector2(data.worldPosition);
        // Shifts half a cell in x and z, and lifts y by the grid value at the stored cell times
        // maxElevation.
        transform.position += new Vector3(0.5f, 0.5f + overworld.grid[data.worldPosition[0], data.worldPosition[1]] * overworld.maxElevation, 0.5f);

        dayNight.gameTime = new System.DateTime(data.time);
        dayNight.OnTick(0f);

        inventoryGui.OnEquipmentChange(data);
    }


    void OnTriggerEnter(Collider c) {
        if (c.gameObject.CompareTag("OverworldSite")) {
            currentSite = c.transform;
            siteGUI.gameObject.SetActiveRecursively(true);

            GUIText gt = siteGUI.GetComponentInChildren(typeof(GUIText)) as GUIText;
            gt.text = "Enter " + currentSite.name;
        }

    }

    /// <summary>
    /// The prompt hides on leaving any trigger, but currentSite is cleared only when the collider
    /// left is that site.
    /// </summary>
    void OnTriggerExit(Collider c) {
        if (c.transform == currentSite) {
            currentSite = null;
        }
        siteGUI.gameObject.SetActiveRecursively(false);
    }

    void Update() {
        
        // Game time advances only while there is movement input, at twice the frame's delta time.
        if (Input.GetAxis("Horizontal_" + humanPlayer) != 0 || Input.GetAxis("Vertical_" + humanPlayer) != 0) {
            dayNight.OnTick(Time.deltaTime * 2f);
        }

        if (Input.GetButtonDown("Attack_" + humanPlayer)) {
            if (currentSite != null) {
                OnEnterSite(currentSite);
            }
        }

        if (Input.GetButtonDown("Dodge_" + humanPlayer)) {
            if (overworldGUI.gameObject.active) {
                overworldGUI.gameObject.SetActiveRecursively(false);
            }
            else {
                overworldGUI.gameObject.SetActiveRecursively(true);
            }
        }
    }

    public bool OnSaveGame() {

        if (string.IsNullOrEmpty(characterFile)) {
            // Without a known file, the path is built from the character name, the same pattern as
            // CharacterData.filename.
            characterFile = string.Format("../Save/character_{0}.json", data.name);
        }

        data.worldPosition = SerializedData.BaseData.StoreFakeVector2(transform.position);
        data.time = dayNight.gameTime.Ticks;

        data.SaveToFile(characterFile);

        PlayerPrefs.SetString("characterFile", characterFile);

        return true;
    }

    /**
     * Call this function when the user enters a site on the overworld.
     */
    public void OnEnterSite(Transform site) {
        // Saving first stores the current position and time, so the overworld resumes here after
        // the site.
        OnSaveGame();

        Site s = site.GetComponent(typeof(Site)) as Site;


        settings.dungeonFile = s.filename;
        PlayerPrefs.SetString("siteFile", s.filename);

        // Keeps the settings object alive through the scene load, so the next scene can read
        // dungeonFile.
        Object.DontDestroyOnLoad(settings);

        // Site types other than dungeon and village load no scene, even though the game has
        // already been saved.
        if (s.data.siteType == "dungeon") {
            UnityEngine.Application.LoadLevel("995_urverden_dungeon");
        }

        if (s.data.siteType == "village") {
            UnityEngine.Application.LoadLevel("992_urverden_village");
        }
    }
}
