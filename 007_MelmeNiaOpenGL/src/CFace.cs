/*
 * Holds one polygon: its corners in order and its material. Clone copies the corners, and the copy
 * starts with the default material, not this face's.
 */
using System.Collections.Generic;

namespace MelmeNia.OpenGL;

public class CFace
{

	public List<CFaceVertex> m_liFaceVertices = new List<CFaceVertex>(8);
	public CMaterial m_oMaterial = CMaterial.def_oDefaultMaterial;

	public CFace Clone()
	{
		CFace clone = new CFace();

		foreach (CFaceVertex faceVertex in m_liFaceVertices)
		{
			clone.m_liFaceVertices.Add(faceVertex.Clone());
		}

		return clone;
	}

}
