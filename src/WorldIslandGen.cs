/*
 * Builds a jagged island outline from eight perturbed corners by repeated midpoint displacement
 * along each edge, and spawns a prefab instance under this object for each resulting point or grid
 * cell. Start calls Generate, then places the points produced by an RMDMap through the PlacePoints
 * coroutine; in debug mode, pressing Fire1_1 destroys the children and reruns Start. Generate and
 * createChildRegion each join eight GenerateCoast segments, and createChildRegion splices one
 * quarter of a parent outline into a neighbouring island so the two share a border. Gridify, Fill,
 * GridLine and PlaceLine turn points into a bool grid or into lines of placed cells, and the bool
 * overload of PlacePoints turns a grid back into objects. The corners field is filled by Generate
 * and read by the debug pass of PlacePoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class WorldIslandGen : MonoBehaviour {
	public bool debug;
	public GameObject vertexprefab;
	public Transform sizeIndicator;
	public int islandRadius = 20;
	public int bordersize = 5;
	public int variation = 15;
	public int iterations = 5;
	/// <summary>
	/// Displacement used by the current subdivision pass; GenerateCoast resets it to variation and
	/// halves it after each pass.
	/// </summary>
	int currentVariation;
	/// <summary>
	/// Perturbed corner points from the last Generate call, read by the debug markers in
	/// PlacePoints.
	/// </summary>
	Array corners = new Array();
	Array placed = new Array();

	public WorldIslandGen() {
		currentVariation = variation;
	}

	public void Start () {	
		// The outline this returns is not placed, but the call still fills corners for the debug
		// markers.
		Generate();
		RMDMap map = new RMDMap(32f, 0.5f, true);
		Vector3[] points = map.generateMap();
		StartCoroutine(PlacePoints(points));
	}
	
	public void Update () {
		if (debug && Input.GetButtonDown("Fire1_1")) {
			foreach (Transform child in transform) {
				// Place parents every spawned object to this transform, so this clears the
				// previous result before Start builds a new one.
				Destroy(child.gameObject);
			}
			Start();
		}
	}

	public virtual ArrayList Generate() {
		corners.Clear();
		Vector3[] cornerList = LibProcgen.MakeCorners(Vector3.zero,islandRadius,bordersize);
		corners = LibProcgen.PerturbPoints(cornerList,bordersize);
		ArrayList actualCoast = new ArrayList();
		// Each segment joins corner k to corner k+1 and the last closes back to corner 0, so eight
		// corners are expected. Both end corners are kept in every segment, so each corner appears
		// twice; with iterations 5 a segment has 33 points and the outline 264.
		actualCoast.AddRange(GenerateCoast((Vector3)corners[0],(Vector3)corners[1]));
		actualCoast.AddRange(GenerateCoast((Vector3)corners[1],(Vector3)corners[2]));
		actualCoast.AddRange(GenerateCoast((Vector3)corners[2],(Vector3)corners[3]));
		actualCoast.AddRange(GenerateCoast((Vector3)corners[3],(Vector3)corners[4]));
		actualCoast.AddRange(GenerateCoast((Vector3)corners[4],(Vector3)corners[5]));
		actualCoast.AddRange(GenerateCoast((Vector3)corners[5],(Vector3)corners[6]));
		actualCoast.AddRange(GenerateCoast((Vector3)corners[6],(Vector3)corners[7]));
		actualCoast.AddRange(GenerateCoast((Vector3)corners[7],(Vector3)corners[0]));

		return actualCoast;
	}
	
	public virtual ArrayList createChildRegion(ArrayList parentIsland, int parentSide) {
		int newCornerIndex = 0;
		Vector3 newCornerPos = Vector3.zero;
		// Sides 0 to 3 pick the offset and which quarter of the new outline is replaced; any other
		// value leaves index 0 and an island centred on the origin.
		if (parentSide == 0) {
			newCornerIndex = 2;
			newCornerPos = new Vector3(0,0,islandRadius*2);
		}
		if (parentSide == 1) {
			newCornerIndex = 3;
			newCornerPos = new Vector3(islandRadius*2, 0, 0);
		}
		if (parentSide == 2) {
			newCornerIndex = 0;
			newCornerPos = new Vector3(0,0,-islandRadius*2);
		}
		if (parentSide == 3) {
			newCornerIndex = 1;
			newCornerPos = new Vector3(-islandRadius*2, 0, 0);
		}
		Vector3[] cornerList = LibProcgen.MakeCorners(newCornerPos,islandRadius,bordersize);
		cornerList = LibProcgen.PerturbPoints(cornerList, bordersize);
		// The parent is treated as four equal quarters: with 264 points a quarter is 66, so side 1
		// covers indices 66 to 131 and lastPoint is 65.
		int parentPointCount = parentIsland.Count/4;
		int parentPointIndex1 = parentPointCount*parentSide;
		int parentPointIndex2 = parentPointCount*(parentSide+1)-1;
		int lastPoint = parentPointIndex2 - parentPointIndex1;
		// Three consecutive child corners are pinned to the ends and middle of the parent quarter
		// in reverse order, e.g. side 1 gives index 3, so corners 6, 7 and 0 take parent[131],
		// parent[98] and parent[66].
		int corner2 = newCornerIndex*2;
		int corner1 = newCornerIndex*2+1;
		int corner0 = newCornerIndex*2+2;
		// newCornerIndex 3 gives 8 here, so it wraps to corner 0.
		if (corner0 >= 8) {
			corner0 = 0;
		}
		cornerList[corner0] = (Vector3)parentIsland[parentPointIndex1];
		cornerList[corner1] = (Vector3)parentIsland[parentPointIndex1 + lastPoint/2];
		cornerList[corner2] = (Vector3)parentIsland[parentPointIndex2];
		ArrayList actualCoast = new ArrayList();
		actualCoast.AddRange(GenerateCoast(cornerList[0],cornerList[1]));
		actualCoast.AddRange(GenerateCoast(cornerList[1],cornerList[2]));
		actualCoast.AddRange(GenerateCoast(cornerList[2],cornerList[3]));
		actualCoast.AddRange(GenerateCoast(cornerList[3],cornerList[4]));
		actualCoast.AddRange(GenerateCoast(cornerList[4],cornerList[5]));
		actualCoast.AddRange(GenerateCoast(cornerList[5],cornerList[6]));
		actualCoast.AddRange(GenerateCoast(cornerList[6],cornerList[7]));
		actualCoast.AddRange(GenerateCoast(cornerList[7],cornerList[0]));
		int infoPointCount = actualCoast.Count/4;
		int newInfo1 = infoPointCount*newCornerIndex;
		int newInfo2 = infoPointCount*(newCornerIndex+1)-1;

		// Removes newInfo2 - newInfo1 points at newInfo1 (65 with the numbers above), keeping the
		// final point of that quarter.
		for (int i = newInfo1;i<newInfo2;i++) {
			actualCoast.RemoveAt(newInfo1);
		}
		
		// Each insert at the same index pushes the earlier ones forward, so the parent points end
		// up reversed, matching the reversed pinned corners; 65 are removed and 65 inserted, so
		// the count is unchanged.
		for (int i = parentPointIndex1; i<parentPointIndex2; i++) {
			actualCoast.Insert(newInfo1,parentIsland[i]);
		}
		return actualCoast;
	}
	/// <summary>
	/// Each pass puts a displaced midpoint between every neighbouring pair, so n points become
	/// 2n-1: 2, 3, 5, 9, 17, 33 over five passes. Integer halving takes a variation of 15 through
	/// 15, 7, 3, 1, 0.
	/// </summary>
	public virtual Array GenerateCoast(Vector3 corner1, Vector3 corner2) {
		Array points = new Array();

	
		points.Add(corner1);
		points.Add(corner2);
		
		currentVariation = variation;
		for (int j = 0; j<iterations; j++) {
			Array middlePoints = new Array();
			for (int i = 0; i<points.length; i++) {
				int i2 = i+1;
				if (i2 >= points.length) {
					continue;
				}
				Vector3 p1 = (Vector3)points[i];
				Vector3 p2 = (Vector3)points[i2];
				middlePoints.Add(LibProcgen.Bisect(p1,p2,currentVariation));
			}
			Array newCoast = new Array();
			int loops = points.length*2;
			// Shift takes from the front of both arrays: even steps take an original point, odd
			// steps a midpoint, and 2n-1 steps use up both.
			for (int i = 0; i<loops-1; i++) {
				Vector3 arr;
				if (i % 2 == 0) {
					arr = (Vector3)points.Shift();
				} else {
					arr = (Vector3)middlePoints.Shift();
				}
				
				newCoast.Add(arr);
			}
			points = newCoast;
			currentVariation /= 2;
		}
		return points;
	}

	
	public virtual bool[,] Gridify(Vector3[] points) {
		// Bounds are padded by one and truncated to int; x from 2.3 to 10.7 gives minx 1 and maxx
		// 11, so 11 columns, and 10.7 lands in column 9.
		int minx = 9999;
		int maxx = -9999;
		int minz = 9999;
		int maxz = -9999;
		foreach (Vector3 po in points) {
			if (po.x < minx) {
				minx = (int)(po.x - 1);
			}
			if (po.x > maxx) {
				maxx = (int)(po.x + 1);
			}
			if (po.z < minz) {
				minz = (int)(po.z - 1);
			}
			if (po.z > maxz) {
				maxz = (int)(po.z + 1);
			}
		}
		Vector3 pos = new Vector3(Mathf.Floor(minx), 0, Mathf.Floor(minz));
		Vector3 size = new Vector3(maxx-minx, 0, maxz-minz);
		print("origin is "+pos+"   size is "+size);
		bool[,] grid = new bool[(int)(size.x+1), (int)(size.z+1)];
		foreach (Vector3 po in points) {
			Vector3 gridLoc = po - pos;
			gridLoc.x = Mathf.Floor(gridLoc.x);
			gridLoc.z = Mathf.Floor(gridLoc.z);
			grid[(int)gridLoc.x, (int)gridLoc.z] = true;
		}
		return grid;
		
	}
	
	/// <summary>
	/// Recursive four-neighbour flood fill. Neighbours are not bounds checked, so the region must
	/// be closed off by true cells inside the grid, and recursion depth grows with the filled area.
	/// </summary>
	public virtual void Fill(bool[,] grid, Vector3 origin) {
		grid[(int)origin.x, (int)origin.z] = true;
		Vector3[] adjacent = new Vector3[] { new Vector3(origin.x, 0, origin.z-1), new Vector3(origin.x-1,0,origin.z), new Vector3(origin.x+1,0,origin.z), new Vector3(origin.x, 0, origin.z+1) };
		foreach (Vector3 ad in adjacent) {
			if (!grid[(int)ad.x,(int)ad.z]) {
				Fill(grid, ad);
			} else {
				grid[(int)ad.x, (int)ad.z] = true;
			}
		}
	}
	
	public virtual void GridLine(bool[,] grid, Vector2 start, Vector2 end) {
		float distance = (start - end).magnitude;
		// A step of 1/distance gives about one sample per unit of length; if start equals end the
		// step is infinite and only the start cell is marked.
		float step = 1/distance;
		for (float i = 0; i<=1; i += step) {
			Vector2 point = Vector2.Lerp(start, end, i);
			grid[(int)point.x,(int)point.y] = true;
		}
	}
	
	/// <summary>
	/// Bresenham stepping on rounded x/z. The loop ends once both coordinates match the end, and
	/// the end cell itself is not placed.
	/// </summary>
	public virtual void PlaceLine(Vector3 startPoint, Vector3 endPoint) {
		float dx = Mathf.Abs(Mathf.Round(endPoint.x)-Mathf.Round(startPoint.x));
		float dz = Mathf.Abs(Mathf.Round(endPoint.z)-Mathf.Round(startPoint.z));
		int sx = -1;
		int sz = -1;
		if (startPoint.x < endPoint.x) sx = 1;
		if (startPoint.z < endPoint.z) sz = 1;
		// Trace from (0,0) to (3,1): dx 3, dz 1, err 2; it places (0,0), (1,0), (2,1) and stops at
		// (3,1). Directions come from the unrounded coordinates; if both ends round to the same
		// cell nothing is placed.
		float err = dx-dz;
		Vector3 start = new Vector3(Mathf.Round(startPoint.x),0,Mathf.Round(startPoint.z));
		Vector3 end = new Vector3(Mathf.Round(endPoint.x),0,Mathf.Round(endPoint.z));
		Vector3 point = start;
		while (point.x != end.x || point.z != end.z) {
			Place(point);
			
			float err2 = 2*err;
			if (err2 > -dz) {
				err -= dz;
				point.x = point.x+sx;
			}
			if (err2 < dx) {
				err += dx;
				point.z = point.z+sz;
			}
		}
	}
	
		public virtual GameObject Place(Vector3 point) {
		// Parenting to this transform lets Update's child loop remove the object on regeneration.
		GameObject newVertex = (GameObject)GameObject.Instantiate(vertexprefab, point, Quaternion.identity);
		newVertex.transform.parent = transform;
		return newVertex;
	}
	
	
	public virtual void PlacePoints(ArrayList points) {
		StartCoroutine(PlacePoints(points.ToArray(typeof(Vector3)) as Vector3[]));
	}
	
	public virtual IEnumerator PlacePoints(Vector3[] points) {
		int i = 1;
		if (debug) {
			foreach (object c in corners) {
				// Raises each marker 0.1 above the coast points so it stays visible.
				Vector3 offset = new Vector3(0, 0.1f, 0);
				GameObject marker = (GameObject)Instantiate(vertexprefab, (Vector3)c+offset, Quaternion.identity);
				Color color = marker.renderer.material.color;
				color.r = 255;
				marker.renderer.material.color = color;
				marker.transform.parent = transform;
			}
		}
		i = 0;
		foreach (Vector3 point in points) {		
			Place(point);
			if (debug) {
				// In debug mode each point waits 0.01 s so the outline appears step by step;
				// otherwise every point is placed in the first step.
				yield return new WaitForSeconds(0.01f);
			}
			i++;
		}
	}
	
	public virtual void PlacePoints(bool[,] points) {
		print("size is "+new Vector2(points.GetLength(0),points.GetLength(1)));
		// The first index is used as x and the second as z, so every cell is visited.
		for (int y = 0; y<points.GetLength(1); y++) {
			for (int x = 0; x<points.GetLength(0); x++) {
				print("placing "+new Vector2(x,y));
				// An exception from any cell is swallowed and the loop goes on with the next cell.
				try {
					if (points[x,y]) {
						Place(new Vector3(x,0,y));
					}
				} catch (Exception) {
				}
					
			}
		}
	}
}
