/*
 * Holds a material's name, its four-element ambient, diffuse and specular colours, transparency,
 * shininess and texture path. One shared default instance is what new faces start with and what
 * CObject3D registers under its name. Clone writes the colour values into the copy's own arrays,
 * so changing the copy's colours leaves the original unchanged.
 */
using System;

using MelmeNia.Core;

namespace MelmeNia.OpenGL;

public class CMaterial
{

	public static readonly CMaterial def_oDefaultMaterial = new CMaterial();
	
	public string  m_sName = string.Empty;

	public float[] m_arrAmbient    = { 0.2f, 0.2f, 0.2f, 1.0f };
	public float[] m_arrDiffusion  = { 0.8f, 0.8f, 0.8f, 1.0f };
	public float[] m_arrSpecular   = { 1.0f, 1.0f, 1.0f, 1.0f };

	public float m_fTransparency = 1.0f;
	public float m_fShininess    = 128.0f;
	
	public bool m_bSpecularHighlights = false;
	
	public string  m_sTexturePath  = string.Empty;

	public CMaterial Clone()
	{
		CMaterial clone;

		clone = new CMaterial();
		clone.m_sName = CoreUtils.CloneString(m_sName);

		m_arrAmbient.CopyTo(clone.m_arrAmbient, 0);
		m_arrDiffusion.CopyTo(clone.m_arrDiffusion, 0);
		m_arrSpecular.CopyTo(clone.m_arrSpecular, 0);

		clone.m_fTransparency = m_fTransparency;
		clone.m_fShininess    = m_fShininess;
		clone.m_bSpecularHighlights = m_bSpecularHighlights;
		clone.m_sTexturePath = CoreUtils.CloneString(m_sTexturePath);

		return clone;
	}
	
}
