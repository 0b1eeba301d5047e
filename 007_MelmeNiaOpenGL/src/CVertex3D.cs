/*
 * A point with X, Y, Z and a W that defaults to 1. Clone copies X, Y and Z, so the copy's W is 1.
 */
namespace MelmeNia.OpenGL;

public class CVertex3D
{

	public float m_fX;
	public float m_fY;
	public float m_fZ;
	public float m_fW = 1.0f;

	public CVertex3D() { }

	public CVertex3D(float i_fX, float i_fY, float i_fZ)
	{
		m_fX = i_fX;
		m_fY = i_fY;
		m_fZ = i_fZ;
	}

	public CVertex3D Clone()
	{
		return new CVertex3D(m_fX, m_fY, m_fZ);
	}

}
