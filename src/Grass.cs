/*
 * Scatters BladesCount grass blades at random ground points over the active terrain and builds
 * them into one mesh at Start. Each blade is four vertices that share one point and differ only by
 * their uv corners, plus a random uv2 x value common to the blade. Each frame, the camera's right
 * and up axes are sent to the material.
 */
using UnityEngine;

public class Grass : MonoBehaviour {

	public Material material;
	public int BladesCount;
	public Vector2 size;

	// Use this for initialization
	void Start () {
		GenerateGrass (BladesCount);
		material.SetVector ("Size", size);
	}
	
	void CreateMesh(Vector3[] vertices, int[] indices, Vector2[] uv1, Vector2[] uv2)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv1;
		mesh.uv2 = uv2;
		mesh.triangles = indices;
		MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		GetComponent<Renderer>().material = material;

		// Bounds cover the whole terrain, centered at half its size, instead of being computed
		// from the vertices; a 500x100x500 terrain gives center (250,50,250).
		Bounds bound = new Bounds (Terrain.activeTerrain.terrainData.size / 2, Terrain.activeTerrain.terrainData.size);
		mesh.bounds = bound;
		mesh.RecalculateNormals();
		meshFilter.mesh = mesh;
	}
	
	// Update is called once per frame
	void Update () {
		if (material != null) {
						material.SetVector ("Right", (Vector3.Normalize (Camera.main.transform.right)));
						material.SetVector ("Up", (Vector3.Normalize (Camera.main.transform.up)));
				}
	}
	
	void GenerateGrass(int bladeCount)
	{
		// Without an active terrain, no mesh, filter or renderer is added.
		if (Terrain.activeTerrain != null) {
				Vector3[] vertices = new Vector3[bladeCount*4];
				Vector2[] uv1 = new Vector2[bladeCount*4];
				Vector2[] uv2 = new Vector2[bladeCount*4];
				int[] indexes = new int[bladeCount*6];
				
				int numIndex = 0;
				
				for(int i = 0; i < (bladeCount * 4); i+= 4)
				{
					Vector3 randomPos = new Vector3(Random.Range(0, Terrain.activeTerrain.terrainData.size.x), 0, 
	                                     Random.Range(0, Terrain.activeTerrain.terrainData.size.z));
					randomPos.y = Terrain.activeTerrain.SampleHeight(randomPos);
			
					vertices[i] = randomPos;
					vertices[i+1] = randomPos;
					vertices[i+2] = randomPos;
					vertices[i+3] = randomPos;
	
					uv1[i] = new Vector2(1,1);
					uv1[i+1] = new Vector2(1,0);
					uv1[i+2] = new Vector2(0,1);
					uv1[i+3] = new Vector2(0,0);
					
					Vector2 dir = new Vector2(Random.Range(-1.0f, 1.0f),0);
					
					uv2[i] = dir;
					uv2[i+1] = dir;
					uv2[i+2] = dir;
					uv2[i+3] = dir;
					
					// Two triangles per blade, (i,i+1,i+2) and (i+2,i+1,i+3), so numIndex grows by
					// six while i grows by four.
					indexes[numIndex++] = i;
					indexes[numIndex++] = i+1;
					indexes[numIndex++] = i+2;
					indexes[numIndex++] = i+2;
					indexes[numIndex++] = i+1;
					indexes[numIndex++] = i+3;
				}
				CreateMesh(vertices, indexes, uv1, uv2);
		}
	}
}
