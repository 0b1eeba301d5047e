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
	}
}
