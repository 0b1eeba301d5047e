/*
 * One face corner: 1-based indices into the geometric, texture and normal pools of a CObject3D,
 * with -1 meaning absent, plus the objects that CObject3D's build resolves from those indices.
 * Clone copies only the indices, so a copy's references stay null until it is built again.
 */
namespace MelmeNia.OpenGL;

public class CFaceVertex
{

	public int m_nIdxGeometricVertex  = -1;
	public int m_nIdxTextureVertex    = -1;
	public int m_nIdxNormalVector     = -1;

	public CVertex3D m_oGeometricVertex;
	public CTextureVertex m_oTextureVertex;
	public CVector3D m_oNormalVector;

	public CFaceVertex() { }

	public CFaceVertex(int i_nIdxGeometricVertex, int i_nIdxTextureVertex, int i_nIdxNormalVector)
	{
		m_nIdxGeometricVertex  = i_nIdxGeometricVertex;
		m_nIdxTextureVertex    = i_nIdxTextureVertex;
		m_nIdxNormalVector     = i_nIdxNormalVector;
	}

	public CFaceVertex Clone()
	{
		return new CFaceVertex(m_nIdxGeometricVertex, m_nIdxTextureVertex, m_nIdxNormalVector);
	}

}
