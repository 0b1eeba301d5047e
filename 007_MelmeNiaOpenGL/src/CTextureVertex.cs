/*
 * A texture coordinate with U, V and W parts; Clone returns an independent copy.
 */
namespace MelmeNia.OpenGL;

public class CTextureVertex
{

	public float m_fU;
	public float m_fV;
	public float m_fW;
	
	public CTextureVertex(float i_fU, float i_fV, float i_fW)
	{
		m_fU = i_fU;
		m_fV = i_fV;
		m_fW = i_fW;
	}

	public CTextureVertex Clone()
	{
		return new CTextureVertex(m_fU, m_fV, m_fW);
	}

}
