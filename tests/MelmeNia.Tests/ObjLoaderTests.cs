/*
 * Loads a small Wavefront model written to a temporary folder and checks what CWavefrontObjLoader
 * builds from it: faces, materials from the .mtl file, texture and normal vertices, and bounds
 * centred on the origin. The same CObject3D is then scaled, rotated, rescaled and moved, with each
 * size traced below. A second test shows the loader's cache serving a model whose file is gone,
 * until ClearObjectsCache empties it.
 */
using System.IO;
using MelmeNia.OpenGL;
using Xunit;

namespace MelmeNia.Tests
{
	public class ObjLoaderTests
	{
		private static string WriteModel()
		{
			string sDir = Path.Combine(Path.GetTempPath(), "melmenia-obj-" + Path.GetRandomFileName());
			Directory.CreateDirectory(sDir);
			File.WriteAllText(Path.Combine(sDir, "box.mtl"), "# material\nnewmtl red\nKd 1 0 0\nd 0.5\nNs 50\nillum 2\nmap_Kd red.png\n");
			// The double space in one vertex line and the face using the undefined material nosuch
			// test tolerant parsing; the 1//1 form leaves out texture vertices.
			File.WriteAllText(Path.Combine(sDir, "box.obj"), "mtllib box.mtl\nv 0 0 0\nv 2 0 0\nv  2 4 0\nv 0 4 6\nvt 0.5 0.25\nvn 0 0 1\n"
				+ "usemtl red\nf 1/1/1 2/1/1 3/1/1\nusemtl nosuch\nf 1//1 3//1 4//1\n");
			return Path.Combine(sDir, "box.obj");
		}

		[Fact]
		public void Load_ReadsFacesAndMaterials_AndTransforms()
		{
			string sObjFile = WriteModel();
			CObject3D oObject = new CWavefrontObjLoader().Load(sObjFile, false);

			Assert.Equal(2, oObject.p_liFaces.Count);
			CMaterial oRed = oObject.p_liFaces[0].m_oMaterial;
			Assert.Same(oObject.p_diMaterials["red"], oRed);
			Assert.Equal(new[] { 1f, 0f, 0f, 0.5f }, oRed.m_arrDiffusion);
			// Ns 50 in the material file comes out as a shininess of 64.
			Assert.Equal(64f, oRed.m_fShininess);
			Assert.True(oRed.m_bSpecularHighlights);
			Assert.Equal(Path.Combine(Path.GetDirectoryName(sObjFile), "red.png"), oRed.m_sTexturePath);
			Assert.Same(CMaterial.def_oDefaultMaterial, oObject.p_liFaces[1].m_oMaterial);
			CFaceVertex oCorner = oObject.p_liFaces[0].m_liFaceVertices[2];
			Assert.Equal(0.25f, oCorner.m_oTextureVertex.m_fV);
			Assert.Null(oObject.p_liFaces[1].m_liFaceVertices[0].m_oTextureVertex);

			// BuildObject centred the box: 2 x 4 x 6 around the origin.
			Assert.Equal(new[] { -1f, -2f, -3f, 1f, 2f, 3f }, new[] { oObject.p_fMinX, oObject.p_fMinY, oObject.p_fMinZ, oObject.p_fMaxX, oObject.p_fMaxY, oObject.p_fMaxZ });
			// The third corner of the first face is vertex (2, 4, 0), whose X of 2 becomes 1 after
			// centring.
			Assert.Equal(1f, oCorner.m_oGeometricVertex.m_fX);

			// The largest side, Z at 6, becomes 1, so every size is divided by 6: X goes from 2 to
			// 1/3.
			oObject.ScaleToUnit(1f, true);
			Assert.Equal(1f, oObject.p_fSizeZ, 5);
			Assert.Equal(1f / 3, oObject.p_fSizeX, 5);
			// Turning 90 degrees about X moves the old Z size 1 onto Y and the old Y size 2/3 onto
			// Z, and the normal (0, 0, 1) becomes (0, -1, 0).
			oObject.Rotate(90f, 0f, 0f, true);
			Assert.Equal(1f, oObject.p_fSizeY, 5);
			Assert.Equal(2f / 3, oObject.p_fSizeZ, 5);
			Assert.Equal(-1f, oCorner.m_oNormalVector.m_fJ, 5);
			// X doubles to span -1/3..1/3, then shifts by 1 to 2/3..4/3; Z spans -1/3..1/3 and
			// shifts by -1 so its maximum is -2/3.
			oObject.Scale(2f, 1f, 1f, true);
			oObject.Translate(1f, 0f, -1f, true);
			Assert.Equal(2f / 3, oObject.p_fMinX, 5);
			Assert.Equal(-2f / 3, oObject.p_fMaxZ, 5);
		}

		[Fact]
		public void Load_FromCacheOrFailing()
		{
			string sObjFile = WriteModel();
			CObject3D oFirst = new CWavefrontObjLoader().Load(sObjFile, true);
			File.Delete(sObjFile);
			// The deleted file still loads from the cache, as a separate object with the same
			// faces and material.
			CObject3D oCached = new CWavefrontObjLoader().Load(sObjFile, true);
			Assert.NotSame(oFirst, oCached);
			Assert.Equal(2, oCached.p_liFaces.Count);
			Assert.Equal("red", oCached.p_liFaces[0].m_oMaterial.m_sName);

			CWavefrontObjLoader.ClearObjectsCache();
			// With the cache emptied, the missing file loads as null.
			Assert.Null(new CWavefrontObjLoader().Load(sObjFile, true));
		}
	}
}
