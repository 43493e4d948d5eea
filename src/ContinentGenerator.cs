/*
 * Builds or loads a continent's height, temperature and moisture grids, draws each into a
 * greyscale texture, places village and dungeon sites, and writes everything back to disk. Start
 * chooses the path. With no world file it generates the height grid, derives temperature from that
 * height, makes moisture from fractal noise and scatters sites on suitable heights. With a world
 * file it only loads the three maps. The grids are public fields that other components read after
 * Start. SaveToFile stores the textures made in Start, so it must run after Start.
 */
using UnityEngine;
using System.Collections.Generic;
using Urverden.Data;

public class ContinentGenerator : MonoBehaviour {

	public Generator_dungeon dungeonGen;
	
	public string worldfile;
	public bool debug;
	public int width = 64;
	public int height = 64;
	public float seaLevel = 0.2f;
	public int numSites = 20;
	
	public Texture2D texture;
	
	/// <summary>
	/// Predicate on a single height value that decides whether a grid cell may hold a site;
	/// generateValidSpots calls it once per cell.
	/// </summary>
	public delegate bool SpotFitness(float height);
	
	/// <summary>
	/// Height grid indexed [x, y]; after generation its values lie in 0..1 and every former sea
	/// cell is 0.
	/// </summary>
	public float[,] grid;
	public float[,] temperatureGrid;
	public float[,] moistureGrid;
	
	public List<SiteData> sites;
	public List<DungeonData> dungeons;
	
	public ContinentData data;
	
	// Use this for initialization
	void Start () {
		if (string.IsNullOrEmpty(worldfile)) {
			data = new ContinentData();
			
			// The int overload of Random.Range excludes its maximum, so this always asks for 2
			// inner seas.
			grid = generate(width, height, seaLevel, Random.Range(2, 3));
			// With seaLevel 0.2 and 12 elevations, a height of 0.5 becomes 0.3 and then
			// ceil(3.6)/12 ≈ 0.33. Normalize then stretches the terraces back to fill 0..1.
			grid = applySeaLevel(grid, seaLevel, 12);
			grid = Normalize(grid);
			
			// Temperature is derived from the normalized heights, so this must follow the height
			// steps. Cells above height 0.4 are made colder.
			temperatureGrid = generateTemperature(grid, width, height, 0.5f, 0.4f, 1);
			temperatureGrid = Normalize(temperatureGrid);
			
			moistureGrid = generateMoisture(width, height);
			
			sites = generateSites(numSites);
		} else {
			// Site placement does not run on this path; the site file list stays in data for other
			// components to load.
			data = SerializedData.BaseData.LoadFromFile<ContinentData>(worldfile);
			grid = data.heightMap.LoadMap();
			temperatureGrid = data.temperatureMap.LoadMap();
			moistureGrid = data.moistureMap.LoadMap();
		}
			
		texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.filterMode = FilterMode.Point;
		texture = DrawGridOnTexture(grid);
		tempTex = DrawGridOnTexture(temperatureGrid);
		moistTex = DrawGridOnTexture(moistureGrid);
		
		// In debug mode the three maps are shown on this object's renderer and on children named
		// "temperature" and "moisture", which must exist.
		if (debug) {
			renderer.material.mainTexture = texture;
			transform.Find("temperature").renderer.material.mainTexture = tempTex;
			transform.Find("moisture").renderer.material.mainTexture = moistTex;
		}
		
		
		
	}
	
	Texture2D tempTex;
	Texture2D moistTex;
	
	/// <summary>
	/// Replaces data with a new record holding the seed and the three maps, which are stored from
	/// the textures built in Start rather than from the float grids. It then saves each site to its
	/// own JSON file, records those paths, and finally writes the record to filename.
	/// </summary>
	public void SaveToFile(string filename) {
		data = new ContinentData();
		data.seed = Random.seed;
		MapData hData = new MapData();
		hData.width = width; hData.height = height;
		hData.heightPixels = hData.StoreMap(texture);
		MapData tData = new MapData();
		tData.width = width; tData.height = height;
		tData.heightPixels = tData.StoreMap(tempTex);
		MapData mData = new MapData();
		mData.width = width; mData.height = height;
		mData.heightPixels = mData.StoreMap(moistTex);
		
		List<string> siteFileNames = new List<string>();
		foreach (SiteData s in sites) {
			// Site files go under a folder named after the current Random.seed, one per site id;
			// seed 42 and id 3 give ./world_42/Sites/site_3.json.
			string sitefile = "./world_"+Random.seed+"/Sites/site_"+s.id+".json";
			siteFileNames.Add(sitefile);
			s.SaveToFile(sitefile);
		}
		
		
		data.heightMap = hData;
		data.temperatureMap = tData;
		data.moistureMap = mData;
		data.siteFiles = siteFileNames;
		
		data.SaveToFile(filename);
	}
	
	
	public void SaveTextureToFile(Texture2D tex, string path) {
		byte[] bytes = tex.EncodeToPNG();
	}
	
	
	/// <summary>
	/// Copies each cell into the pixel with the same coordinates as a grey value clamped above at
	/// 1. The texture is sized from the width and height fields, not from the grid. Apply uploads
	/// the pixels before the texture is returned.
	/// </summary>
	public Texture2D DrawGridOnTexture(float[,] grid) {
		
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.filterMode = FilterMode.Point;
		
		for (int x=0;x<grid.GetLength(1);x++)
		{
			for (int y=0;y<grid.GetLength(0);y++)
			{
				float cval = Mathf.Min(grid[y, x], 1f);
				texture.SetPixel(y, x, new Color(cval, cval, cval, cval));
			}
		}
		
		texture.Apply();
		
		return texture;
	}
	
	
	
	#region terrain generation
	
	/// <summary>
	/// Makes a land mask from each cell's distance to the nearest point on random lines that start
	/// at the map edges and near the centre. It fades the mask to zero at the borders, multiplies
	/// it by hybrid multifractal noise and normalizes the result to 0..1. Cells near a line point
	/// come out low, so the lines carve coasts and inner seas.
	/// </summary>
	float[,] generate(int sizex, int sizey, float seaLevel, int innerSeas)
	{
		float[,] grid = new float[sizex, sizey];
		
		int i, x, y;
		
		//-----------
		// FBM landmass noise //
		float coarseness = 3; float fineness = 0.6f; float octaves = 5;
		float offset = 0; float exp = 10; // offset - pushes landmass out, exp - peakiness of noise
		FractalNoise noise = new FractalNoise(fineness, coarseness, octaves, new Perlin());
		//-----------
		// Rand midpoint displacement //
		RMDMap rmd = new RMDMap(width, height, false);
		//-----------
		
		// Circular falloff (kind of) //
		List<Vector2> points = new List<Vector2>();
		int numInnerSeas = innerSeas;
		// Int Random.Range gives 12 to 19 edge lines. The first half start on the left or right
		// border, the rest on the top or bottom.
		int num = Random.Range(12,20); // number of land masses
		
		int[] numSegments = new int[]{5, 10};
		// Segment lengths run from 5 to 10 percent of the width, e.g. 3.2 to 6.4 cells for a
		// 64-wide map; each line has 5 to 9 segments.
		float[] length = new float[]{sizex*0.05f, sizex*0.1f};
		
		for (i=0;i<num;i++)
		{
			Vector2 source;
			
			if (i < num/2)
			{
				float rx = 0;
				if (Random.value < 0.5f)
					rx = sizex;
				source = new Vector2(rx, Random.value*sizey);
			} else {
				float ry = 0;
				if (Random.value < 0.5f)
					ry = sizey;
				source = new Vector2(Random.value*sizex, ry);
			}
			
			Vector2[] points2 = DrawRandomLine(source, Random.Range(numSegments[0], numSegments[1]), length[0], length[1]);
			points.AddRange(points2);
		}
		
		for (i=0;i<numInnerSeas;i++)
		{
			// Inner-sea lines start in the middle 60 percent of each axis, e.g. 12.8 to 51.2 on a
			// 64-cell side.
			Vector2 source = new Vector2( (Random.value*0.6f + 0.2f) *sizex, (Random.value*0.6f + 0.2f)*sizey );
			Vector2[] points2 = DrawRandomLine(source, Random.Range(numSegments[0], numSegments[1]), length[0], length[1]);
			
			points.AddRange(points2);
		}
		
		if (debug)
		{
			Texture2D tex2 = new Texture2D(width, height, TextureFormat.RGB24, false);
			tex2.filterMode = FilterMode.Point;
			
			tex2.SetPixels(new Color[width*height]); // default to black
			
			foreach (Vector2 s in points) {
				tex2.SetPixel((int)s.x, (int)s.y, Color.white);
			}
			
			tex2.Apply();
			transform.Find("lines").renderer.material.mainTexture = tex2;
		}
		
		//-----------
		// Worley noise //
		float maxNeighbourDist = -1;
		float minNeighbourDist = Mathf.Infinity;
		
		for (y=0;y<sizey;y++) {
			for (x=0;x<sizex;x++) {
				float minDist = Mathf.Infinity;
				
				// Brute-force nearest-point search: every cell is checked against every line
				// point, so the cost grows with cells times points.
				foreach (Vector2 r in points) {
					float dist = Vector2.Distance(new Vector2(x, y), r);
					
					if (dist < minDist) {
						minDist = dist;
					}
						
				}
				
				grid[x, y] = minDist;
				if (minDist > maxNeighbourDist) {
					maxNeighbourDist = minDist;
				} else if (minDist < minNeighbourDist) {
					minNeighbourDist = minDist;
				}
			}
		}
		// After this step the cell farthest from any line is 1 and the nearest is 0, before the
		// edge fade is applied.
		grid = Normalize(grid);
		
		// Circular falloff (for real) //
		float radiusTenth = sizex*0.1f;
		// Within 10 percent of each border the value is multiplied by a linear ramp down to 0. For
		// width 64 the ramp is 6.4 cells, so x = 3 keeps 3/6.4 ≈ 0.47, x = 0 becomes 0 and x = 60
		// keeps 4/6.4 = 0.625.
		float radiusTen = sizex - radiusTenth;
		float radiusY = sizey*0.1f;
		float radiusYTen = sizey - radiusY;
		
		for (x=0;x<sizex;x++) {
			for (y=0;y<sizey;y++) {
				if (x <= radiusTenth) {
					grid[x, y] *= (float)x/(float)radiusTenth;
				}
				if (x >= radiusTen) {
					grid[x, y] *= (float)(sizex-x)/(float)radiusTenth;
				}
				
				if (y <= radiusY) {
					grid[x, y] *= (float)y/(float)radiusY;
				}
				if (y >= radiusYTen) {
					grid[x, y] *= (float)(sizey-y)/(float)radiusY;
				}
				
			}
		}
		
		
		
		if (debug) {
			transform.Find("worley").renderer.material.mainTexture = DrawGridOnTexture(grid);
		}
		
		//-----------
		// FBM noise //
		float[,] fbm = new float[sizex, sizey];
		PerlinNoise  p = new PerlinNoise(Random.seed);
		for (y=0;y<sizey;y++)
		{
			for (x=0;x<sizex;x++)
			{
				float xv = (float)x/(float)sizex;
				float yv = (float)y/(float)sizey;
				// Samples the noise at (x/sizex, y/sizey) scaled by exp, so the map spans 10 noise
				// units per axis. The 0.6 shift lifts the noise before it multiplies the mask.
				fbm[x, y] = noise.HybridMultifractal(xv*exp,yv*exp, offset) + 0.6f;
			}
		}
		
		//-----------
		// Rand midpoint displacement //
		Vector3[] map = rmd.generateMap();
		
		float[,] rmdMap = Utils.Gridify(map);
		rmdMap = Normalize(rmdMap);
		
		if (debug)
		{
			transform.Find("fbm").renderer.material.mainTexture = DrawGridOnTexture(fbm);
		}
		
		//-----------
		// Combine noise //
		grid = Multiply(grid, fbm);
		grid = Normalize(grid);
		
		return grid;
	}
	
	/// <summary>
	/// Zeroes cells below seaLevel and shifts the rest down by seaLevel, then rounds them up to the
	/// next multiple of 1/elevations to form terraces; a height of 0.1 becomes 0. The grid is
	/// changed in place and also returned.
	/// </summary>
	float[,] applySeaLevel(float[,] grid, float seaLevel, float elevations) 
	{
		int x = grid.GetLength(0);
		int y = grid.GetLength(1);
		
		int i,j;
		for (j=0;j<y;j++) {
			for (i=0;i<x;i++) {
				if (grid[i,j] < seaLevel) {
					grid[i,j] = 0;
				} else {
					grid[i,j] = grid[i,j] - seaLevel;
					grid[i,j] = Mathf.Ceil(grid[i,j] * elevations)/elevations;
				}
			}
		}
		return grid;
	}
	
	/// <summary>
	/// Starts from a north-south gradient running from 1 at row 0 to 1/sizey at the last row,
	/// capped at maxTemp. It subtracts how far a cell's height exceeds highAltitude, adds 0.3 times
	/// fractal noise and normalizes. For example, row 32 of 64 gives 0.5, and a height of 0.9 with
	/// highAltitude 0.4 takes another 0.5 off.
	/// </summary>
	float[,] generateTemperature(float[,] heightMap, int sizex, int sizey, float equatorOffset, float highAltitude, float maxTemp) 
	{
		float[,] grid = new float[sizex, sizey];
		
		int i,j;
		
		float [,] fbm = generateFBM(sizex, sizey, 9, 16);
		
		int equator = (int)(sizey*equatorOffset);
		for (j=0;j<sizey;j++) {
			float temp = 1f - ((float)j/(float)sizey);
			temp = Mathf.Min(temp, maxTemp);
			
			for (i=0;i<sizex;i++) {
				grid[i, j] = temp;
				
				if (heightMap[i, j] >= highAltitude) {
					grid[i,j] -= (heightMap[i,j] - highAltitude);
				}
				
				grid[i, j] += fbm[i, j]*0.3f;
			}
		}
		
		return Normalize(grid);
	}
	
	/// <summary>
	/// Fills a grid with hybrid multifractal noise plus 0.5, sampled at cell coordinates divided by
	/// the size and multiplied by scale, so scale sets how many noise units the map spans. Callers
	/// normalize either this result or the sum it feeds.
	/// </summary>
	float[,] generateFBM(int sizex, int sizey, float octaves, float scale)
	{
		float coarseness = 2; 
		float fineness = 0.8f; 
		float offset = 0;
		FractalNoise noise = new FractalNoise(fineness, coarseness, octaves, new Perlin());
		
		float[,] grid = new float[sizex, sizey];
		
		PerlinNoise p = new PerlinNoise(Random.seed);
		for (int y=0;y<sizey;y++)
		{
			for (int x=0;x<sizex;x++)
			{
				float xv = (float)x/(float)sizex;
				float yv = (float)y/(float)sizey;
				grid[x, y] = noise.HybridMultifractal(xv*scale,yv*scale, offset) + 0.5f;
			}
		}
		
		return grid;
	}
	
	float[,] generateMoisture(int sizex, int sizey) {
		float octaves = 12;
		float scale = 12;
		float[,] grid = generateFBM(sizex, sizey, octaves, scale);
		return Normalize(grid);
	}
	
	#endregion terrain generation
	
	#region maths stuff
	/// <summary>
	/// Returns segments+1 points: the origin, then each point at a random offset from the previous
	/// one, inside a circle whose radius is drawn between lengthMin and lengthMax. A candidate is
	/// redrawn until it lies strictly inside the map, and the zero start value forces at least one
	/// draw. The origin itself may lie on the border.
	/// </summary>
	Vector2[] DrawRandomLine(Vector2 origin, int segments, float lengthMin, float lengthMax)
	{
		Vector2[] line = new Vector2[segments+1];
		
		line[0] = origin;
		for (int i=0;i<segments;i++) {
			Vector2 random = Vector2.zero;
				
			while( (random.x <= 0 || random.x >= width)
				||(random.y <= 0 || random.y >= height) )
			{
				float length = Random.Range(lengthMin, lengthMax);
				random = line[i] + Random.insideUnitCircle*length;
			}
			
			line[i+1] = random;
		}
		
		return line;
	}
	
	/// <summary>
	/// Cell-by-cell product written into a new grid sized from a; b must be at least as large.
	/// </summary>
	float[,] Multiply(float[,] a, float[,] b) {
		int x = a.GetLength(0);
		int y = a.GetLength(1);
		
		float[,] ret = new float[x, y];
		int i, j;
		for (j=0;j<y;j++) {
			for (i=0;i<x;i++) {
				ret[i, j] = a[i, j] * b[i, j];
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Adds factor times b into a in place and returns a.
	/// </summary>
	float[,] Add(float[,] a, float[,] b, float factor) {
		int x = a.GetLength(0);
		int y = a.GetLength(1);
		
		int i, j;
		for (j=0;j<y;j++) {
			for (i=0;i<x;i++) {
				a[i, j] += b[i, j] * factor;
			}
		}
		
		return a;
	}
	
	/// <summary>
	/// Rescales linearly into a new grid, mapping the minimum to 0 and the maximum to 1; values 2,
	/// 4, 6 become 0, 0.5, 1. Results outside 0..1 are only logged.
	/// </summary>
	float[,] Normalize(float[,] grid) {
		int gridX = grid.GetLength(0);
		int gridY = grid.GetLength(1);
		
		float[,] res = new float[gridX, gridY];
		
		float _minvals = float.PositiveInfinity;
		float _maxvals = -1;
		int j,i;
		for (j=0;j<gridY;j++) {
			for (i=0;i<gridX;i++) {
				float val = grid[i,j];
				if (val > _maxvals) {
					_maxvals = val;
				}
				if (val < _minvals) {
					_minvals = val;
				}
			}
		}
		for (j=0;j<gridY;j++) {
			for (i=0;i<gridX;i++) {
				res[i,j] = (grid[i,j]-_minvals) / (_maxvals - _minvals);
				if (res[i, j] > 1 || res[i, j] < 0) {
					Debug.Log("ERROR: normalized to "+res[i, j]);
				}
			}
		}
		
		return res;
	}
	#endregion maths stuff
	
	#region misc functions
	
	/// <summary>
	/// Lists every cell of the height grid field whose height passes fitness, as (x, height, y), so
	/// the vector's y holds the height and z holds the row.
	/// </summary>
	public List<Vector3> generateValidSpots(float[,] mapGrid, SpotFitness fitness) 
	{
		List<Vector3> valids = new List<Vector3>();
		for (int j=0;j<grid.GetLength(1);j++)
		{
			for (int i=0;i<grid.GetLength(0);i++)
			{
				float h = grid[i, j];
				if (fitness(h))
				{
					valids.Add(new Vector3(i, grid[i, j], j));
				}
			}
		}
		return valids;
	}
	
	bool isValidVillageSpot(float h) {
		// Rejects sea and low coast up to 0.15, and heights of 0.9 and above.
		return (h > 0.15f) && (h < 0.9f);
	}
	
	#endregion misc functions
	
	#region generation
	
	/// <param name='numVillages'>
	/// Number of villages to place.
	/// </param>
	List<SiteData> generateSites(int numVillages) {
		// find valid spots in the grid
		
		int minSeparation = 5;
		
		float minSeparationSqr = Mathf.Pow(minSeparation, 2); // sqrmagnitude is faster
		
		List<Vector3> validspots = new List<Vector3>();
		List<Vector3> spots = generateValidSpots (grid, new SpotFitness(isValidVillageSpot));
		
		// For each site, up to 11 random candidates are tried. A candidate is rejected if it was
		// already chosen or lies within 5 cells (squared distance 25) of an earlier site, with
		// height counted in the distance. If every try fails, the last candidate is still added.
		for (int i=0;i<numVillages;i++) {
			// pick a random spot
			Vector3 s = new Vector3(-1, -1, -1);
			bool picked = false;
			
			int j = 0;
			while (!picked) {
				if (j > 10) break;
				j++;
				
				// The int overload of Random.Range excludes its maximum, so any spot in the list can
				// be picked. An empty spot list makes this throw.
				s = spots[Random.Range(0, spots.Count)];
				
				if (validspots.Contains(s)) {
					continue;
				}
				
				picked = true;
				
				foreach (Vector3 v in validspots) {
					float distSqr = (v-s).sqrMagnitude;
					
					if (distSqr < minSeparationSqr) {
						picked = false;
						break;
					}
				}
			}
			
			
			validspots.Add(s);
		}
		
		List<SiteData> sd = new List<SiteData>();
		// Village names come from this culture file, which is read once for all sites.
		Culture base_culture = Culture.fromFile("cultures_base.json.txt");
		uint counter = 1;
		
		// create a village at each spot
		foreach (Vector3 s in validspots) {
			SiteData site = new SiteData();
			// Ids count up from 1 in placement order. The position keeps x and takes the row from
			// z.
			site.id = counter++;
			site.position = new int[]{(int)s.x, (int)s.z};
			
			// About one site in five becomes a dungeon with a generated name and floors; the rest
			// become villages.
			if (Random.value < 0.2f) {
				site.name = Generator_dungeon.createName();
				site.siteType = "dungeon";
				site.dungeon = createDungeon(site);
			} else {
				
				site.name = base_culture.createVillageName();
				site.siteType = "village";
			}
			
			sd.Add(site);
		}
		
		return sd;
	}
	
	/// <summary>
	/// Builds 2 to 4 floors, numbered from 1, through dungeonGen, which must be assigned; the int
	/// Random.Range excludes 5. The lastFloor value equals the floor count.
	/// </summary>
	DungeonData createDungeon(SiteData site) {
		DungeonData dungeon = new DungeonData();
		dungeon.siteId = site.id;
		dungeon.name = site.name;
		dungeon.floors = new List<FloorData>();
		dungeon.lastFloor = Random.Range(2, 5);
		for (int i = 0; i < dungeon.lastFloor; i++) {
			dungeon.floors.Add(dungeonGen.GenerateFloor(i+1));
		}
		return dungeon;
	}
	
	#endregion generation
	
}
