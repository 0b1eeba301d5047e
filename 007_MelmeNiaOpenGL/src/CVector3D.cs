/*
 * A three-part vector that CObject3D uses for normals; Clone returns an independent copy.
 */
namespace MelmeNia.OpenGL;

public class CVector3D
{

	public float m_fI;
	public float m_fJ;
	public float m_fK;

	public CVector3D(float i_fI, float i_fJ, float i_fK)
	{
		m_fI = i_fI;
		m_fJ = i_fJ;
		m_fK = i_fK;
	}

	public CVector3D Clone()
	{
		return new CVector3D(m_fI, m_fJ, m_fK);
	}

}
