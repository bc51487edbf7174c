/*
 * Checks two scene components in a scene started without booting the game. AddWireframe turns a
 * cube split into two submeshes into a mesh with one vertex per triangle corner, coloured per
 * corner. DecorProp is moved along by DecorPropTester between its start and end caps. Each test
 * builds its objects inside Engine.StartScene, advances simulated time with game.Run waits, then
 * reads the resulting mesh data or transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MeshAndDecorTests
{
	[Fact]
	public void AddWireframe_GivesEachTriangleItsOwnCornersColouredRedGreenBlue()
	{
		using (var game = new Game(boot: false))
		{
			// Assigned inside the scene callback, so it is declared out here to be read after the
			// wait.
			MeshFilter filter = null;
			Engine.StartScene(() =>
			{
				var cube = new GameObject("Cube");
				filter = cube.AddComponent<MeshFilter>();
				filter.sharedMesh = PrototypeScene.Cube();
				// Splitting the cube's 36 indices at 12 gives submesh 0 four triangles and submesh
				// 1 eight, so the rebuilt mesh must keep both index ranges apart.
				filter.sharedMesh.subMeshCount = 2;
				var tris = PrototypeScene.Cube().GetTriangles(0);
				filter.sharedMesh.SetTriangles(tris[..12], 0);
				filter.sharedMesh.SetTriangles(tris[12..], 1);
				cube.AddComponent<AddWireframe>();
			});
			game.Run("wait 0.1");

			Mesh mesh = filter.mesh;
			// 12 triangles times 3 corners gives 36 vertices. Normals and tangents must match that
			// count.
			Assert.Equal(36, mesh.vertices.Length);
			Assert.Equal(36, mesh.normals.Length);
			Assert.Equal(36, mesh.tangents.Length);
			Assert.Equal(2, mesh.subMeshCount);
			// Corner i now owns vertex i, so submesh 0 becomes the run 0 to 11 and submesh 1
			// starts at 12.
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, mesh.GetTriangles(0));
			Assert.Equal(12, mesh.GetTriangles(1)[0]);
			Color[] colors = mesh.colors;
			for (int i = 0; i < 36; i += 3)
			{
				Assert.Equal(Color.red, colors[i]);
				Assert.Equal(Color.green, colors[i + 1]);
				Assert.Equal(Color.blue, colors[i + 2]);
			}
			// New vertex 4 sits where the fifth index of the original first submesh pointed, so
			// vertices are laid out in index order.
			Assert.Equal(PrototypeScene.Cube().vertices[PrototypeScene.Cube().GetTriangles(0)[4]], mesh.vertices[4]);
			// Reading filter.mesh returns an instance copy, and Unity adds " Instance" to the name
			// of such a copy.
			Assert.Equal("Cube_Wireframe", mesh.name.Replace(" Instance", ""));
		}
	}

	[Fact]
	public void DecorPropTester_MovesAlongTheDecorationAndRecyclesItAtTheEndCap_AFlippablePropTurnsAndTurnsBack()
	{
		using (var game = new Game(boot: false))
		{
			DecorPropTester tester = null;
			DecorProp prop = null;
			Engine.StartScene(() =>
			{
				var deco = new GameObject("Arch");
				prop = deco.AddComponent<DecorProp>();
				prop._startCap = new GameObject("_startCap").transform;
				prop._startCap.SetParent(deco.transform);
				prop._endCap = new GameObject("_endCap").transform;
				prop._endCap.SetParent(deco.transform);
				// The end cap sits 100 units along local z from the start cap.
				prop._endCap.localPosition = new Vector3(0, 0, 100);
				prop.scaleMin = 2f; prop.scaleMax = 3f;
				tester = new GameObject("Tester").AddComponent<DecorPropTester>();
				tester._decorProp = prop;
			});
			game.Run("wait 0.05");
			// After 0.05 s the tester is 30 units along z, and the prop has not been rescaled yet.
			Assert.Equal(new Vector3(0, 0, 30), tester.transform.position);
			Assert.Equal(Vector3.one, prop.transform.localScale);

			game.Run("wait 0.15");
			float scale = prop.transform.localScale.x;
			// By 0.2 s the prop has been rescaled within scaleMin..scaleMax, and the tester is
			// back within the first 60 units.
			Assert.InRange(scale, 2f, 3f);
			Assert.InRange(tester.transform.position.z, 0f, 60f);

			// a flippable prop turns round with its caps swapped, and back again
			prop.canBeFlipped = true;
			var seen = new HashSet<bool>();
			for (int i = 0; i < 20; i++)
			{
				prop.RandomizeScale();
				// A yaw above 90 degrees counts as turned, and a turned prop must have its start
				// cap farther along z than its end cap.
				bool turned = prop.transform.eulerAngles.y > 90f;
				Assert.Equal(turned, prop._startCap.localPosition.z > prop._endCap.localPosition.z);
				seen.Add(turned);
			}
			// The set must hold both true and false, so across twenty draws some props turned and
			// some did not.
			Assert.Equal(2, seen.Count);
		}
	}
}
