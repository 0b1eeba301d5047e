using System.IO;
using MelmeNia.OpenGL;
using Xunit;

namespace MelmeNia.Tests
{
	public class OpenGLTests
	{
		/// <summary>
		/// Writes a 2-unit cube centred on (10, 0, 0), counter-clockwise faces, material "red" with a
		/// texture, and returns the .obj path.
		/// </summary>
		internal static string WriteCube()
		{
			string sFolder = Path.Combine(Path.GetTempPath(), "melmenia-obj-" + Path.GetRandomFileName());
			Directory.CreateDirectory(sFolder);
			File.WriteAllText(Path.Combine(sFolder, "cube.mtl"), "newmtl red\nKa 0.2 0 0\nKd 0.5 0 0\nillum 1\nmap_Kd c:\\maps\\red.png\n");
			File.WriteAllText(Path.Combine(sFolder, "cube.obj"), "mtllib cube.mtl\n"
				+ "v 9 -1 1\nv 11 -1 1\nv 11 1 1\nv 9 1 1\nv 9 -1 -1\nv 11 -1 -1\nv 11 1 -1\nv 9 1 -1\n"
				+ "vn 0 0 1\nvn 0 0 -1\nvn 1 0 0\nvn -1 0 0\nvn 0 1 0\nvn 0 -1 0\nusemtl red\n"
				+ "f 1//1 2//1 3//1 4//1\nf 6//2 5//2 8//2 7//2\nf 2//3 6//3 7//3 3//3\nf 5//4 1//4 4//4 8//4\nf 4//5 3//5 7//5 8//5\nf 5//6 6//6 2//6 1//6\n");
			return Path.Combine(sFolder, "cube.obj");
		}

		[Fact]
		public void WavefrontObjLoader_LoadsFacesAndMaterials_AndTheObjectTransforms()
		{
			string sObjFile = WriteCube();
			CObject3D oObject = new CWavefrontObjLoader().Load(sObjFile, false);

			Assert.Equal(6, oObject.p_liFaces.Count);
			CMaterial oRed = oObject.p_diMaterials["red"];
			Assert.Same(oRed, oObject.p_liFaces[5].m_oMaterial);
			Assert.Equal(new float[] { 0.5f, 0f, 0f, 1f }, oRed.m_arrDiffusion);
			Assert.Equal(Path.Combine(Path.GetDirectoryName(sObjFile), "red.png"), oRed.m_sTexturePath);
			Assert.Equal(1f, oObject.p_liFaces[0].m_liFaceVertices[0].m_oNormalVector.m_fK);
			// Built centred on the origin
			Assert.Equal(-1f, oObject.p_fMinX);
			Assert.Equal(2f, oObject.p_fSizeX);

			oObject.Scale(2f, 1f, 1f, true);
			Assert.Equal(4f, oObject.p_fSizeX);
			oObject.Rotate(0f, 90f, 0f, true);
			Assert.Equal(2f, oObject.p_fSizeX, 3);
			Assert.Equal(4f, oObject.p_fSizeZ, 3);
			oObject.ScaleToUnit(1f, true);
			Assert.Equal(1f, oObject.p_fSizeZ, 3);
			oObject.Translate(3f, 0f, 0f, true);
			Assert.Equal(2.75f, oObject.p_fMinX, 3);
		}
	}
}
