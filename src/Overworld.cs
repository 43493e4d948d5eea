/*
 * Turns the continent generator's height grid into 3D terrain blocks around a moving focus and
 * places the saved village and dungeon sites. Start loads one material per biome name. The StartUp
 * coroutine then waits briefly so the generator has filled its grids, loads the sites, builds a
 * discovered mask and sets heightmapLoaded. From then on, Update restarts drawGrid whenever the
 * focus moves to a new whole cell. drawGrid spawns a block for each land cell not yet drawn, with
 * its material chosen by GetBiome from height, temperature and moisture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Urverden.Data;

public class Overworld : MonoBehaviour {
	

	public int numVillages = 0;
	
	bool heightmapLoaded;
	
	public ContinentGenerator continentGen;
	public DayNightCycle daynight;

	public float[,] grid;
	/// <summary>
	/// Marks cells that already have a block, so overlapping drawGrid passes never spawn a second
	/// one.
	/// </summary>
	public bool[,] discovered;
	public float chunksPerFrame = 60;
	
	public GameObject chunkPrefab;
	public GameObject villagePrefab;
	public GameObject dungeonPrefab;
	
	public Dictionary<string, Material> blockTypeMaterialMap;
	
	public int focusRadius = 32;
	
	public Texture2D mapTexture;
	
	public Transform scenery;
	public Transform focus;
	
	public float maxElevation = 10;
	
	Vector3 currentPos = Vector3.zero;
	float focusRadiusToCameraDistanceRatio = 2;
	
	Vector2 worldSize;
	
	public List<GameObject> sites = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
		string[] blocktypes = new string[]{"grass", "forest", "jungle", "desert", "mountain", "snow", "shrubland", "savannah", "tundra", "taiga", "swamp"};
		blockTypeMaterialMap = new Dictionary<string, Material>();
		foreach (string b in blocktypes) {
			// The lookup key is the biome name GetBiome returns; each name needs a matching
			// material under Resources/BlockMaterials.
			blockTypeMaterialMap[b] = (Resources.Load("BlockMaterials/block_"+b) as Material);
		}
		
		StartCoroutine("StartUp");
	}
	
	IEnumerator StartUp() {
		yield return new WaitForSeconds(0.001f); // delay to wait for continent generator
		
		grid = continentGen.grid;
		
		if (continentGen.data.siteFiles != null) {
			placeSites(continentGen.data.siteFiles);
		}
		
		mapTexture = Utils.DrawGridOnTexture(grid);
		
		worldSize = new Vector2(grid.GetLength(0), grid.GetLength(1));
		
		discovered = new bool[grid.GetLength(0), grid.GetLength(1)];
		for (int x = 0; x < discovered.GetLength(0); x++) {
			for (int y = 0; y < discovered.GetLength(1); y++) {
				discovered[x,y] = false;
			}
		}
		
		// map drawing happens in drawGrid coroutine
		
		heightmapLoaded = true;
	}
	

	
	void Update () {
		if (!heightmapLoaded) {
			return;
		}
		
		// The position is floored and flattened, so a new pass starts only when the focus crosses
		// into another whole cell.
		Vector3 pos =  scenery.TransformPoint(focus.position);
		pos.x = Mathf.Floor(pos.x);
		pos.y = 0;
		pos.z = Mathf.Floor(pos.z);
		
		if (pos != currentPos) {
			StartCoroutine("drawGrid", new int[] {(int)pos.x, (int)pos.z, focusRadius, focusRadius});
			currentPos = pos;
			
		}
		
		if (Input.GetButtonDown("Coin")) {
			// The Coin button saves the world under a folder named after the current seed.
			continentGen.SaveToFile("/world_"+Random.seed+"/world.json");
		}
	}
	
	public TileType[,] generateMap(int sizex, int sizez)
	{
		TileType[,] map = new TileType[sizex, sizez];
		
		for (int i=0;i<map.GetLength(0);i++)
		{
			for (int j=0;j<map.GetLength(1);j++)
			{
				map[i, j] = TileType.Grass;
			}
		}
		
		return map;
	}
	
	
	/// <summary>
	/// Args are centre x, centre z, and the width and depth of the square to scan. For centre 10
	/// and size 32 it covers -6 to 25 and skips cells outside the grid. Cells at 0.05 or below
	/// count as water and get no block. It waits 1/chunksPerFrame seconds after each row, so at 60
	/// a 32-row pass takes about half a second.
	/// </summary>
	IEnumerator drawGrid(int[] args) {
		if (grid == null) {
			yield return null;
		}
		
		int centerx = args[0];
		int centery = args[1];
		int sizex = args[2];
		int sizey = args[3];
		
		for (int y=centery-sizey/2;y<centery+sizey/2;y++)
		{
			for (int x=centerx-sizex/2;x<centerx+sizex/2;x++)
			{
				if (x < 0 || y < 0 || x >= grid.GetLength(0) || y >= grid.GetLength(1)) { // bounds checking
					continue;
				}
				
				if (grid[x, y] > 0.05f && !discovered[x, y]) {
					
					discovered[x, y] = true;
					
					// Block height is the grid value times maxElevation, so a cell of 0.5 sits 5
					// units up with the default of 10.
					Vector3 pos = new Vector3 (x, grid[x, y] * maxElevation, y);
					
					GameObject chunk = Instantiate(chunkPrefab, Vector3.zero, Quaternion.identity) as GameObject;
					chunk.transform.parent = scenery;
					chunk.transform.localPosition = pos;
					
					
					string blockType = "grass";
					
					blockType = GetBiome(grid[x,y], continentGen.temperatureGrid[x, y], continentGen.moistureGrid[x, y]);
					
					chunk.renderer.material = blockTypeMaterialMap[blockType];
				}
				
			}
			
			yield return new WaitForSeconds(1f/chunksPerFrame);
		}
	}
	
	/// <summary>
	/// Picks the prefab by siteType, falling back to the village prefab, and passes the data
	/// through SetData. It places the object one unit above the terrain at the site's cell. The
	/// prefab needs a TextMesh child for the label.
	/// </summary>
	GameObject placeSite(SiteData s) {
		GameObject v;
		
		// which prefab type?
		GameObject prefab = villagePrefab;
		if (s.siteType == "dungeon") {
			prefab = dungeonPrefab;
		} else if (s.siteType == "village") {
			prefab = villagePrefab;
		}
		
		v = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		// send details
		v.SendMessage("SetData", s);
		v.name = s.name;
		v.transform.parent = scenery;
		
		Vector3 pos = SerializedData.BaseData.ConvertFakeVector2(s.position);
		pos.y = grid[s.position[0], s.position[1]];
		pos.y *= maxElevation;
		pos.y += 1;
		
		v.transform.localPosition = pos;
		TextMesh t = v.transform.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
		t.text = v.name;
		
		return v;
	}
	
	void placeSites(List<string> siteFiles) {
		foreach (string f in siteFiles) {
			// Each site object also receives its file path through SetFilename.
			SiteData sd = SerializedData.BaseData.LoadFromFile<SiteData>(f);
			GameObject site = placeSite(sd);
			site.SendMessage("SetFilename", f);
			
			sites.Add(site);
		}
	}
	
	
	
	/// <summary>
	/// Checks run in order and later matches overwrite earlier ones, so the warmest band that
	/// applies wins. A height of 0.8 or more gives mountain, or snow below temperature 0.25.
	/// Temperature 0.6 with moisture 0.8 passes through taiga, grass and forest to end as swamp;
	/// temperature 0.3 with moisture 0.2 gives tundra.
	/// </summary>
	string GetBiome(float elevation, float temperature, float moisture)
	{
		string type = "grass";
		
		if (elevation >= 0.8f) {
			type = "mountain";
			
			if (temperature < 0.25f) {
				type = "snow";
			}
			return type;
		}
		
		if (temperature < 0.25f) { // cold
			if (moisture > 0.5f) {
				type = "taiga";
			}
			
			if (moisture <= 0.5f) {
				type = "tundra";
			}
		}
		
		if (temperature >= 0.25f) { // a bit warmer
			if (moisture < 0.3f) {
				type = "tundra";
			}
			
			if (moisture >= 0.3f) {
				type = "shrubland";
			}
			
			if (moisture > 0.6f) {
				type = "taiga";
			}
		}
		
		if (temperature >= 0.5f) { // warm
			if (moisture < 0.25f) {
				type = "savannah";
			}
			
			if (moisture >= 0.25f) {
				type = "grass";
			}
			
			if (moisture > 0.5f) {
				type = "forest";
			}
			
			if (moisture > 0.75f) {
				type = "swamp";
			}
		}
		
		return type;
	}
}
