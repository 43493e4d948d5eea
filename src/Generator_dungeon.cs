/*
 * Builds dungeon floors in two steps: GenerateFloor steers a temporary turtle object one roomSize
 * step per room and records each chunk's prefab name, position and yaw as RoomData, and
 * RenderFloor later instantiates those records from Resources/Chunks/dungeon and surrounds them
 * with empty filler chunks. createName separately composes a random dungeon title from word lists.
 * Both floor methods depend on roomSize, and each recorded name must match a prefab under that
 * Resources folder.
 */
using UnityEngine;
using System.Collections.Generic;
using SerializedData;
using Urverden.Data;

public class Generator_dungeon : MonoBehaviour {
	
	public string dungeonName;
	public GameObject turtlePrefab;
	public Transform endChunk;
	public GameObject endChunkPrefab;
	public GameObject[] chunkPrefabs;
	public GameObject[] turnChunkPrefabs;
	public GameObject[] junctionChunkPrefabs;
	public GameObject[] sideChunkPrefabs;
	public GameObject emptyChunkPrefab;
	
	public int mainRooms;
	public int bigRooms;
	
	public float roomSize = 15.0f;
	public float turnChance = 0.6f;
	public float sideroomChance = 0.4f;
	
	public Urverden.Data.DungeonData data;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public static string createName()
	{
		string[] patterns =
		{
			"{6}: the {1}of {4}",
			"{6}: the {0}{1}of {4}",
			"{6}: the {1}of {0}{4}",
			"{6}: the {0}{1}",
			"The {0}{1} of {6}",
			"{2}{3}'s {0}{1}",
			"{2}{3}'s {1}of {4}",
			"{2}{3}'s {0}{1}of {4}",
			"The {0}{1}of {2}{3}"
			
		};
		
		string[] adjectives;
		string[] nouns;
		string[] titles;
		string[] pronouns;
		string[] abstracts;
		string[] placenames;
		
		// Any failure reading the six word lists returns a message string in place of a name.
		try {
			adjectives = CSVReader.read("Data/adjectives");
			nouns = CSVReader.read("Data/nouns");
			titles = CSVReader.read("Data/titles");
			pronouns = CSVReader.read("Data/pronouns");
			abstracts = CSVReader.read("Data/abstracts");
			placenames = CSVReader.read("Data/placenames");
		} catch {
			return "can't find Resources/Data/*.txt";
		}
		
		// Each word carries a trailing space so patterns can place words side by side; Trim then
		// drops the space left at the end.
		string adj = adjectives[Random.Range(0, adjectives.Length)] + " ";
		string noun = nouns[Random.Range(0, nouns.Length)] + " ";
		string title = titles[Random.Range(0, titles.Length)] + " ";
		string pronoun = pronouns[Random.Range(0, pronouns.Length)] + " ";
		string abstract_ = abstracts[Random.Range(0, abstracts.Length)] + " ";
		string adj2 = adjectives[Random.Range(0, adjectives.Length)] + " ";
		string placename = placenames[Random.Range(0, placenames.Length)] + " ";
		
		int patIndex = Random.Range(0,patterns.Length);
		string pattern = patterns[patIndex];

		string name = string.Format(pattern, adj, noun, title, pronoun, abstract_, adj2, placename);
		
		name = name.Trim();
		
		return name;
		
	}
	
	public FloorData GenerateFloor(int floorNum)
	{
		List<Vector3> usedPositions = new List<Vector3>();
		List<RoomData> floorRooms = new List<RoomData>();
		
		GameObject turtleObj = Instantiate(turtlePrefab, 
			Vector3.zero, Quaternion.identity) as GameObject;
		Transform turtle = turtleObj.transform;
		
		int turnLeftCount = 0, turnRightCount = 0, straightCount = 0;
		usedPositions.Add(turtle.position);
		
		// Float division before Ceil: 10 main rooms and 3 big rooms give 4. bigRooms of zero gives
		// infinity, so no room is a junction.
		float divisions = Mathf.Ceil((float)mainRooms/bigRooms);
		
		for (int i = 0; i < mainRooms; i++)
		{
			float turn = 0.0f;
			bool hasJunction = false;
			// With divisions 4, the junction rooms are i = 3 and 7, the 4th and 8th rooms; the
			// first two rooms never qualify.
			hasJunction = (i > 1) && ((i+1) % divisions == 0);
			bool hasBig = (i > 1) && ((i+1) % divisions == 0);
			
			GameObject roomPrefab;
			// A turn needs at least one straight room before it, so the first room is never a turn
			// and turns never come back to back; junction rooms are always straight.
			if (!hasJunction && Random.value <= turnChance && straightCount >= 1)
			{
				turn = 90.0f;
				// && binds before ||, so this reads (coin flip and fewer than two lefts) or two
				// rights: after two turns one way with no opposite turn between, the next turn
				// goes the other way.
				if (Random.value < 0.5f && turnLeftCount < 2 || turnRightCount >= 2) {
					turn *= -1.0f;
					
					turnLeftCount++;
					turnRightCount = 0;
				} else {
					turnRightCount++;
					turnLeftCount = 0;
				}
					
				int chunkIndex = Random.Range(0, turnChunkPrefabs.Length);
				roomPrefab = turnChunkPrefabs[chunkIndex];
					
				straightCount = 0;
			}
			else {
				if (hasJunction) {
					int chunkIndex = Random.Range(0, junctionChunkPrefabs.Length);
					roomPrefab = junctionChunkPrefabs[chunkIndex];
				} else {
					int chunkIndex = Random.Range(0, chunkPrefabs.Length);
					roomPrefab = chunkPrefabs[chunkIndex];
				}
				straightCount++;
			}
			
			// finagle the rotation (probably breaks for large turn amounts)
			Quaternion rotation = turtle.rotation;
			if (turn < 0.0f) {
				rotation.eulerAngles = new Vector3(0,rotation.eulerAngles.y + 90,0); 
			}
			
			// The turtle steps forward before recording, so the first room sits at roomSize along
			// z and the origin stays the start cell.
			turtle.Translate(0,0,roomSize);
			
			RoomData data = new RoomData();
			data.roomTypeName = roomPrefab.name;
			data.position = BaseData.StoreFakeVector2(turtle.position);
			data.yRotation = (int) rotation.eulerAngles.y;
			
			usedPositions.Add(turtle.position);
			
			// Turning only after recording leaves the turn chunk with the yaw it was entered at,
			// plus 90 for left turns.
			turtle.Rotate(0,turn,0);
			
			// handle junctions
			if (hasJunction)
			{
				float extraTurn = -90;
				if (Random.value < 0.5f) {
					extraTurn = 90.0f;
				}
				
				turtle.Rotate(0,extraTurn,0);
				turtle.Translate(0,0,roomSize);
				
				GameObject sideroomPrefab = sideChunkPrefabs[Random.Range(0, sideChunkPrefabs.Length)];
				RoomData sideData = new RoomData
				{
					roomTypeName = sideroomPrefab.name,
					position = BaseData.StoreFakeVector2(turtle.position),
					yRotation = (int) turtle.rotation.eulerAngles.y
				};
				
				data.sideRoomRot = (int) extraTurn;
				floorRooms.Add(sideData);
				
				usedPositions.Add(turtle.position);
				turtle.position -= turtle.forward * roomSize;
				turtle.Rotate(0,-extraTurn,0);
			}
			
			floorRooms.Add(data);
		}
		
		turtle.Translate(0,0,roomSize);
		
		// end
		RoomData endData = new RoomData
		{
			roomTypeName = endChunkPrefab.name,
			position = BaseData.StoreFakeVector2(turtle.position),
			yRotation = (int) turtle.rotation.eulerAngles.y
		};
		floorRooms.Add(endData);
		usedPositions.Add(turtle.position);
		
		// The turtle only serves as a moving transform and is removed once positions are recorded.
		Destroy(turtleObj);
		return new FloorData
		{
			rooms = floorRooms
		};
	}
	
	public void RenderFloor(List<RoomData> floorRooms, int floor)
	{
		List<Vector3> usedPositions = new List<Vector3>();
		List<Vector3> emptyPositions = new List<Vector3>();
		usedPositions.Add(Vector3.zero);
		
		float divisions = Mathf.Ceil((float)mainRooms/bigRooms);

		foreach (RoomData room in floorRooms)
		{
			Vector3 position = BaseData.ConvertFakeVector2(room.position);
			GameObject prefab = Resources.Load("Chunks/dungeon/" + room.roomTypeName) as GameObject;
			Quaternion rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3(0,room.yRotation,0);
			
			GameObject useMe = Instantiate(prefab, position, rotation) as GameObject;
			// Removing the "(Clone)" suffix restores the recorded name that the "empty" check
			// below reads.
			useMe.name = useMe.name.Replace("(Clone)", string.Empty);
			usedPositions.Add(useMe.transform.position);
			if (useMe.name.Contains("empty")) {
				emptyPositions.Add(useMe.transform.position);
			}
			
			
			// A nonzero rotation marks a junction; every receiver under the chunk gets it as a
			// float, -90 or 90.
			if (room.sideRoomRot != 0) {
				useMe.BroadcastMessage("OnAddSideRoom", (float)room.sideRoomRot, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		
		
		// The loop adds to usedPositions, and changing a List during foreach throws, so it walks a
		// snapshot; only neighbours of rooms, not of new filler, get filled.
		List<Vector3> evenEmpties = new List<Vector3>(usedPositions);
		foreach (Vector3 spot in evenEmpties)
		{
			// The eight cells around the spot, one roomSize apart, form the ring of a 3x3 grid.
			Vector3[] directions = new Vector3[] {
				spot + new Vector3(-1*roomSize, 0, -1*roomSize),
				spot + new Vector3(0, 0, -1*roomSize),
				spot + new Vector3(1*roomSize, 0, -1*roomSize),
				spot + new Vector3(-1*roomSize, 0, 0),
				spot + new Vector3(1*roomSize, 0, 0),
				spot + new Vector3(-1*roomSize, 0, 1*roomSize),
				spot + new Vector3(0, 0, 1*roomSize),
				spot + new Vector3(1*roomSize, 0, 1*roomSize)
			};
			
			foreach (Vector3 direction in directions)
			{
				// == compares vectors approximately, so positions from repeated float steps still
				// match.
				if (!usedPositions.Exists(used => used == direction))
				{
					Object useMe = Instantiate(emptyChunkPrefab, direction, Quaternion.identity);
					usedPositions.Add(direction);
				}
			}
		}
		
		// make sure we have walls on dead ends
		foreach (Vector3 spot in emptyPositions) {
			Object useMe = Instantiate(emptyChunkPrefab, spot, Quaternion.identity);
		}
	}
}
