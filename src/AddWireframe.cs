/*
 * Replaces an object's mesh with a copy in which no vertex is shared: every triangle gets its own
 * three vertices, coloured pure red, green and blue. Start finds the MeshFilter and swaps in the
 * result of Wireframe. Wireframe reads the source arrays and copies each triangle's corner
 * attributes into flat lists, submesh by submesh. It then rebuilds each submesh's index list as
 * consecutive triples and builds a new Mesh from those lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddWireframe : MonoBehaviour {
	// Use this for initialization
	void Start ()
	{
		MeshFilter mesh = GetComponent<MeshFilter>();
		if (mesh != null)
		{
			// Objects without a MeshFilter are left untouched.
			mesh.mesh = Wireframe(mesh.mesh);
		}
	}

	public Mesh Wireframe(Mesh mesh)
	{
		int subMeshCount = mesh.subMeshCount;
		Vector2[] uvs = mesh.uv;
		Vector2[] uv2s = mesh.uv2;
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		Vector4[] tangents = mesh.tangents;
		Color[] colors = mesh.colors;

		List<int> newTris = new List<int>();
		List<Vector3> newVerts = new List<Vector3>();
		List<Vector2> newUVs = new List<Vector2>();
		List<Vector2> newUV2s = new List<Vector2>();
		List<Vector3> newNormals = new List<Vector3>();
		List<Vector4> newTangents = new List<Vector4>();
		List<Color> newColors = new List<Color>();

		List<List<int>> newTriangles = new List<List<int>>();
		List<int[]> triangles = new List<int[]>();

		for (int i = 0; i < subMeshCount; i++)
		{
			triangles.Add(mesh.GetTriangles(i));
			newTriangles.Add(new List<int>());
		}

		// we'll clear too, in case of reusing old generated lists
		newTris.Clear();
		newVerts.Clear();
		newUVs.Clear();
		newUV2s.Clear();
		newNormals.Clear();
		newTangents.Clear();
		newColors.Clear();

		// Counts the vertices written so far across all submeshes, so indices stay unique in the
		// one shared vertex array; a two-triangle first submesh uses 0 to 5, and the next submesh
		// starts at 6.
		int tridex = 0;

		for (int n = 0; n < subMeshCount; n++)
		{
			newTriangles[n].Clear();

			// iterate all subMesh triangles
			for (int i = 0; i < triangles[n].Length/3; i++)
			{
				Vector3[] iVertices = new Vector3[]
				{
					vertices[triangles[n][i * 3 + 0]],
                    vertices[triangles[n][i * 3 + 1]],
                    vertices[triangles[n][i * 3 + 2]]
				};

				//Not all meshes have uv channels
				//---------------------------
				if (uvs != null && uvs.Length > 0)
				{
					// The UV lists only grow when the source has that channel; otherwise they stay
					// empty and the result gets empty UV arrays.
					Vector2[] iUVs = new Vector2[]
					{
						uvs[triangles[n][i * 3 + 0]],
                        uvs[triangles[n][i * 3 + 1]],
                        uvs[triangles[n][i * 3 + 2]]
					};
					newUVs.AddRange(new Vector2[] {
						iUVs[0], iUVs[1], iUVs[2]
					});
				}
				if (uv2s != null && uv2s.Length > 0)
				{
					Vector2[] iUV2s = new Vector2[]
					{
						uv2s[triangles[n][i * 3 + 0]],
                        uv2s[triangles[n][i * 3 + 1]],
                        uv2s[triangles[n][i * 3 + 2]]
					};
					newUV2s.AddRange(new Vector2[] {
						iUV2s[0], iUV2s[1], iUV2s[2]
					});
				}
				//--------------------------

				Vector3[] iNormals = new Vector3[]
				{
					normals[triangles[n][i * 3 + 0]],
                    normals[triangles[n][i * 3 + 1]],
                    normals[triangles[n][i * 3 + 2]]
				};

				Vector4[] iTangents = new Vector4[]
				{
					tangents[triangles[n][i * 3 + 0]],
					tangents[triangles[n][i * 3 + 1]],
					tangents[triangles[n][i * 3 + 2]]
				};

                // The source colors are not copied; corner 0 always gets (1,0,0), corner 1 (0,1,0)
                // and corner 2 (0,0,1), so each corner of a triangle has its own colour channel.
                Color[] iColors = new Color[]
                {
                    new Color(1, 0, 0, 1),
                    new Color(0, 1, 0, 1),
                    new Color(0, 0, 1, 1)
                };

				newVerts.AddRange(new Vector3[] {
					iVertices[0], iVertices[1], iVertices[2]
				});
				newNormals.AddRange(new Vector3[] {
					iNormals[0], iNormals[1], iNormals[2]
				});
				newTangents.AddRange(new Vector4[] {
					iTangents[0], iTangents[1], iTangents[2]
				});
				newColors.AddRange(new Color[] {
					iColors[0], iColors[1], iColors[2]
				});

				newTriangles[n].AddRange(new int[] {
					tridex, tridex + 1, tridex + 2
				});
				tridex += 3;
			}

            // The submesh's source indices are replaced by the new sequential ones, which the loop
            // below hands to SetTriangles.
            triangles[n] = newTriangles[n].ToArray();
		}

		vertices = newVerts.ToArray();
		uvs = newUVs.ToArray();
		uv2s = newUV2s.ToArray();
		normals = newNormals.ToArray();
        tangents = newTangents.ToArray();
		colors = newColors.ToArray();

		//------------------------------
		//Create empty the mesh object
		Mesh resultMesh = new Mesh();
        resultMesh.name = mesh.name + "_Wireframe";
        // The submesh count and the vertices are set before SetTriangles, because Unity checks
        // each index against the current vertex count.
        resultMesh.subMeshCount = subMeshCount;
        resultMesh.vertices = vertices;
        for (int i = 0; i < triangles.Count; i++)
        {
            resultMesh.SetTriangles(triangles[i], i);
        }
		resultMesh.uv = uvs;
        resultMesh.uv2 = uv2s;
		resultMesh.normals = normals;
		resultMesh.tangents = tangents;
		resultMesh.colors = colors;
        return resultMesh;

	}
}
