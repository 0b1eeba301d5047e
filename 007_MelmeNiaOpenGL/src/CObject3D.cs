/*
 * Holds a mesh as pools of geometric vertices, texture vertices, normals and named materials, plus
 * faces whose corners point into the pools by 1-based index. Once the pools and faces are filled,
 * BuildObject resolves each corner's indices into object references, computes the bounding box and
 * shifts every vertex so the box is centred on the origin. Rotate, Scale and Translate change the
 * pooled objects in place, so every corner referencing them moves too. The bounding box is
 * refreshed only when a caller asks for it.
 */
using System;
using System.Collections.Generic;

using MelmeNia.Core;

namespace MelmeNia.OpenGL;

public class CObject3D
{

	/// <summary>
	/// Pools that face corners refer into by 1-based index.
	/// </summary>
	internal List<CVertex3D> itGeometricVertices  = new List<CVertex3D>(0x8000);
	internal List<CTextureVertex> itTextureVertices    = new List<CTextureVertex>(0x8000);
	internal List<CVector3D> itNormalVectors     = new List<CVector3D>(0x8000);
	
	/// <summary>
	/// Materials are keyed by name; clone uses that name to reattach each copied face to its copied
	/// material.
	/// </summary>
	internal Dictionary<string, CMaterial> itMaterials = new Dictionary<string, CMaterial>(0x20);
	
	internal List<CFace> itFaces = new List<CFace>(0x8000);

	/// <summary>
	/// Sentinels: the first point compared replaces them. While no point has been seen, min exceeds
	/// max, so the size properties come out negative.
	/// </summary>
	private float fMinX = float.MaxValue;
	private float fMinY = float.MaxValue;
	private float fMinZ = float.MaxValue;
	private float fMaxX = float.MinValue;
	private float fMaxY = float.MinValue;
	private float fMaxZ = float.MinValue;
	
	/// <summary>
	/// The centre of the bounding box, computed by build.
	/// </summary>
	private float fShiftX;
	private float fShiftY;
	private float fShiftZ;

	private bool bOrderCW = false;
	
	public List<CFace> p_liFaces
	{
		get { return itFaces; }
	}

	public Dictionary<string, CMaterial> p_diMaterials
	{
		get { return itMaterials; }
	}

	public float p_fMinX
	{
		get { return fMinX; }
	}

	public float p_fMinY
	{
		get { return fMinY; }
	}

	public float p_fMinZ
	{
		get { return fMinZ; }
	}

	public float p_fMaxX
	{
		get { return fMaxX; }
	}

	public float p_fMaxY
	{
		get { return fMaxY; }
	}

	public float p_fMaxZ
	{
		get { return fMaxZ; }
	}

	public float p_fSizeX
	{
		get { return fMaxX - fMinX; }
	}

	public float p_fSizeY
	{
		get { return fMaxY - fMinY; }
	}

	public float p_fSizeZ
	{
		get { return fMaxZ - fMinZ; }
	}

	public bool p_bOrderCW
	{
		get { return bOrderCW; }
		set { this.bOrderCW = value; }
	}

	/// <summary>
	/// Registers the shared default material under its own name; it is the same object that a new
	/// CFace starts with.
	/// </summary>
	public CObject3D()
	{
		itMaterials[CMaterial.def_oDefaultMaterial.m_sName] = CMaterial.def_oDefaultMaterial;
	}

	public void BuildObject()
	{
		build();
	}

	public void Clear()
	{
		clear();
	}

	public void Rotate(float i_fRotAngleX, float i_fRotAngleY, float i_fRotAngleZ, bool i_bUpdateMinMax)
	{
		rotate(i_fRotAngleX, i_fRotAngleY, i_fRotAngleZ, i_bUpdateMinMax);
	}
	
	public void Scale(float i_fScaleX, float i_fScaleY, float i_fScaleZ, bool i_bUpdateMinMax)
	{
		scale(i_fScaleX, i_fScaleY, i_fScaleZ, i_bUpdateMinMax);
	}
	
	public void ScaleToUnit(float i_fUnitSize, bool i_bUpdateMinMax)
	{
		scaleToUnit(i_fUnitSize, i_bUpdateMinMax);
	}
	
	public void Translate(float i_fMoveX, float i_fMoveY, float i_fMoveZ, bool i_bUpdateMinMax)
	{
		translate(i_fMoveX, i_fMoveY, i_fMoveZ, i_bUpdateMinMax);
	}

	public void UpdateMinMax()
	{
		updateMinMax();
	}

	public CObject3D Clone()
	{
		return clone();
	}

	private void build()
	{
		// List CopyTo copies references, so each array entry is the same object as its pool entry.
		// A resolved corner and its pool vertex are therefore one object, and the later shift of
		// the pool moves both.
		CVertex3D[] itGeometricVerticesCopy = new CVertex3D[this.itGeometricVertices.Count];
		CTextureVertex[] itTextureVerticesCopy = new CTextureVertex[this.itTextureVertices.Count];
		CVector3D[]  itNormalVectorsCopy = new CVector3D[this.itNormalVectors.Count];

		this.itGeometricVertices.CopyTo(itGeometricVerticesCopy);
		this.itTextureVertices.CopyTo(itTextureVerticesCopy);
		this.itNormalVectors.CopyTo(itNormalVectorsCopy);

		fMinX = float.MaxValue;
		fMinY = float.MaxValue;
		fMinZ = float.MaxValue;
		fMaxX = float.MinValue;
		fMaxY = float.MinValue;
		fMaxZ = float.MinValue;

		foreach (CFace face in itFaces)
		{
			foreach (CFaceVertex faceVertex in face.m_liFaceVertices)
			{
				int idxGeometricVertex  = faceVertex.m_nIdxGeometricVertex;
				int idxTextureVertex    = faceVertex.m_nIdxTextureVertex;
				int idxNormalVector     = faceVertex.m_nIdxNormalVector;

				// An index of -1 marks a missing part. Any other index must lie between 1 and the
				// pool size; 0 or a larger value throws when the array is read.
				if (idxGeometricVertex != -1)
				{
					faceVertex.m_oGeometricVertex = itGeometricVerticesCopy[idxGeometricVertex - 1];

					// The bounds cover only vertices that some face uses, not pool entries that no
					// face refers to.
					fMinX = Math.Min(faceVertex.m_oGeometricVertex.m_fX, this.fMinX);
					fMinY = Math.Min(faceVertex.m_oGeometricVertex.m_fY, this.fMinY);
					fMinZ = Math.Min(faceVertex.m_oGeometricVertex.m_fZ, this.fMinZ);
					fMaxX = Math.Max(faceVertex.m_oGeometricVertex.m_fX, this.fMaxX);
					fMaxY = Math.Max(faceVertex.m_oGeometricVertex.m_fY, this.fMaxY);
					fMaxZ = Math.Max(faceVertex.m_oGeometricVertex.m_fZ, this.fMaxZ);
				}
				else
					faceVertex.m_oGeometricVertex = null;

				faceVertex.m_oTextureVertex  = idxTextureVertex != -1 ? itTextureVerticesCopy[idxTextureVertex - 1] : null;
				faceVertex.m_oNormalVector   = idxNormalVector  != -1 ? itNormalVectorsCopy[idxNormalVector - 1]   : null;
			}
		}

		// Example: x from 2 to 6 gives a shift of 4. With no resolved vertex, the sentinels sum to
		// zero, so every shift is zero and nothing moves.
		this.fShiftX = (this.fMinX + this.fMaxX) / 2.0f;
		this.fShiftY = (this.fMinY + this.fMaxY) / 2.0f;
		this.fShiftZ = (this.fMinZ + this.fMaxZ) / 2.0f;

		if (this.fShiftX != 0.0f || this.fShiftY != 0.0f || this.fShiftZ != 0.0f)
		{
			// In the example, subtracting the centre moves the x range 2..6 to -2..2; corners see
			// this through their shared references.
			foreach (CVertex3D vertex in itGeometricVertices)
			{
				if (this.fShiftX != 0.0f)
					vertex.m_fX -= this.fShiftX;

				if (this.fShiftY != 0.0f)
					vertex.m_fY -= this.fShiftY;

				if (this.fShiftZ != 0.0f)
					vertex.m_fZ -= this.fShiftZ;
			}

			this.fMinX -= this.fShiftX;
			this.fMinY -= this.fShiftY;
			this.fMinZ -= this.fShiftZ;
			this.fMaxX -= this.fShiftX;
			this.fMaxY -= this.fShiftY;
			this.fMaxZ -= this.fShiftZ;

			// Recomputed from the shifted bounds, so these values hold the new centre, which is
			// zero up to rounding.
			this.fShiftX = (this.fMinX + this.fMaxX) / 2.0f;
			this.fShiftY = (this.fMinY + this.fMaxY) / 2.0f;
			this.fShiftZ = (this.fMinZ + this.fMaxZ) / 2.0f;
		}
	}

	/// <summary>
	/// Empties every pool, the face list and the material dictionary, including the default entry
	/// the constructor added. Each corner's resolved references are nulled before its face is
	/// emptied.
	/// </summary>
	private void clear()
	{
		itGeometricVertices.Clear();
		itTextureVertices.Clear();
		itNormalVectors.Clear();
		itMaterials.Clear();

		foreach (CFace face in itFaces)
		{
			foreach (CFaceVertex faceVertex in face.m_liFaceVertices)
			{
				faceVertex.m_oGeometricVertex = null;
				faceVertex.m_oTextureVertex   = null;
				faceVertex.m_oNormalVector    = null;
			}

			face.m_liFaceVertices.Clear();
			face.m_oMaterial = null;
		}

		itFaces.Clear();
	}

	/// <summary>
	/// Rotates pooled vertices and normals about X, then Y, then Z, and skips each step whose angle
	/// is zero. The order matters because rotations do not commute. The angles go straight to
	/// MathUtils.Sin and Cos.
	/// </summary>
	private void rotate(float i_fRotAngleX, float i_fRotAngleY, float i_fRotAngleZ, bool i_bUpdateMinMax)
	{
		bool bRotated = false;

		CVertex3D pVertex;
		float fAux, fX, fY, fZ;

		if (i_fRotAngleX != 0.0f)
		{
			float fSinX = MathUtils.Sin(i_fRotAngleX);
			float fCosX = MathUtils.Cos(i_fRotAngleX);

			foreach (CVertex3D vertex in itGeometricVertices)
			{
				pVertex = vertex;

				// New values go to temporaries first because both outputs read the old y and z.
				fY = (pVertex.m_fY *   fCosX) + (pVertex.m_fZ *  -fSinX);
				fZ = (pVertex.m_fY *   fSinX) + (pVertex.m_fZ *   fCosX);

				pVertex.m_fY = fY;
				pVertex.m_fZ = fZ;
			}

			foreach (CVector3D normalVector in itNormalVectors)
			{
				fX = (normalVector.m_fJ *   fCosX) + (normalVector.m_fK *  -fSinX);
				fY = (normalVector.m_fJ *   fSinX) + (normalVector.m_fK *   fCosX);

				normalVector.m_fJ = fX;
				normalVector.m_fK = fY;
			}

			bRotated = true;
		}
	
		if (i_fRotAngleY != 0.0f)
		{
			float fSinY = MathUtils.Sin(i_fRotAngleY);
			float fCosY = MathUtils.Cos(i_fRotAngleY);

			foreach (CVertex3D vertex in itGeometricVertices)
			{
				// About Y, x' = z·sin + x·cos and z' = z·cos − x·sin. With sine 1 and cosine 0,
				// the point (1, 0, 0) goes to (0, 0, −1).
				fX = (vertex.m_fZ *   fSinY) + (vertex.m_fX *   fCosY);
				fZ = (vertex.m_fZ *   fCosY) + (vertex.m_fX *  -fSinY);

				vertex.m_fX = fX;
				vertex.m_fZ = fZ;
			}

			foreach (CVector3D normalVector in itNormalVectors)
			{
				fY = (normalVector.m_fK *   fSinY) + (normalVector.m_fI *   fCosY);
				fZ = (normalVector.m_fK *   fCosY) + (normalVector.m_fI *  -fSinY);

				normalVector.m_fI = fY;
				normalVector.m_fK = fZ;
			}

			bRotated = true;
		}
	
		if (i_fRotAngleZ != 0.0f)
		{
			float fSinZ = MathUtils.Sin(i_fRotAngleZ);
			float fCosZ = MathUtils.Cos(i_fRotAngleZ);

			foreach (CVertex3D vertex in itGeometricVertices)
			{
				// About Z, with sine 1 and cosine 0, the point (1, 0, 0) goes to (0, 1, 0).
				fX = (vertex.m_fX *   fCosZ) + (vertex.m_fY *  -fSinZ);
				fY = (vertex.m_fX *   fSinZ) + (vertex.m_fY *   fCosZ);

				vertex.m_fX = fX;
				vertex.m_fY = fY;
			}

			foreach (CVector3D normalVector in itNormalVectors)
			{
				fAux = (normalVector.m_fI *   fCosZ) + (normalVector.m_fJ *  -fSinZ);
				fY = (normalVector.m_fI *   fSinZ) + (normalVector.m_fJ *   fCosZ);

				normalVector.m_fI = fAux;
				normalVector.m_fJ = fY;
			}

			bRotated = true;
		}
		
		// Bounds are rescanned only when requested and some axis actually turned; otherwise the
		// cached box keeps its old values.
		if (i_bUpdateMinMax && bRotated)
			updateMinMax();
	}

	private void scale(float i_fScaleX, float i_fScaleY, float i_fScaleZ, bool i_bUpdateMinMax)
	{
		// Only vertices are scaled, not normals. Both the pass and the bounds refresh are skipped
		// when every factor is 1.
		if (i_fScaleX != 1.0f || i_fScaleY != 1.0f || i_fScaleZ != 1.0f)
		{
			foreach (CVertex3D vertex in itGeometricVertices)
			{
				vertex.m_fX *= i_fScaleX;
				vertex.m_fY *= i_fScaleY;
				vertex.m_fZ *= i_fScaleZ;
			}

			if (i_bUpdateMinMax)
				updateMinMax();
		}	
	}

	private void scaleToUnit(float i_fUnitSize, bool i_bUpdateMinMax)
	{
		// Uses the cached bounds, so build or updateMinMax must have run after the last change.
		// Example: sizes 4, 2 and 1 with unit size 2 give fMaxSize 4 and a factor of 0.5, so the
		// longest side becomes 2.
		float fMaxSize = Math.Max(this.p_fSizeX, this.p_fSizeY);
		fMaxSize = Math.Max(fMaxSize, this.p_fSizeZ);
		
		// A mesh collapsed to a single point would divide by zero here; using 1 instead makes the
		// factor equal the unit size.
		if (fMaxSize == 0.0f)
			fMaxSize = 1.0f;
		
		float fScaleFactor = i_fUnitSize * (1.0f / fMaxSize);
		
		this.Scale(fScaleFactor, fScaleFactor, fScaleFactor, i_bUpdateMinMax);
	}

	private void translate(float i_fMoveX, float i_fMoveY, float i_fMoveZ, bool i_bUpdateMinMax)
	{
		if (i_fMoveX != 0.0f || i_fMoveY != 0.0f || i_fMoveZ != 0.0f)
		{
			foreach (CVertex3D vertex in itGeometricVertices)
			{
				vertex.m_fX += i_fMoveX;
				vertex.m_fY += i_fMoveY;
				vertex.m_fZ += i_fMoveZ;
			}

			if (i_bUpdateMinMax)
				updateMinMax();
		}
	}
	
	/// <summary>
	/// Rescans from the resolved corner references, so before build has run every reference is null
	/// and the bounds stay at their sentinels.
	/// </summary>
	private void updateMinMax()
	{
		fMinX = float.MaxValue;
		fMinY = float.MaxValue;
		fMinZ = float.MaxValue;
		fMaxX = float.MinValue;
		fMaxY = float.MinValue;
		fMaxZ = float.MinValue;

		foreach (CFace face in itFaces)
		{
			foreach (CFaceVertex faceVertex in face.m_liFaceVertices)
			{
				if (faceVertex.m_oGeometricVertex != null)
				{
					fMinX = Math.Min(faceVertex.m_oGeometricVertex.m_fX, this.fMinX);
					fMinY = Math.Min(faceVertex.m_oGeometricVertex.m_fY, this.fMinY);
					fMinZ = Math.Min(faceVertex.m_oGeometricVertex.m_fZ, this.fMinZ);
					fMaxX = Math.Max(faceVertex.m_oGeometricVertex.m_fX, this.fMaxX);
					fMaxY = Math.Max(faceVertex.m_oGeometricVertex.m_fY, this.fMaxY);
					fMaxZ = Math.Max(faceVertex.m_oGeometricVertex.m_fZ, this.fMaxZ);
				}
			}
		}
	}

	/// <summary>
	/// Deep copy: new pools, materials and faces are created, then a build resolves the copy's
	/// corners against its own pools.
	/// </summary>
	private CObject3D clone()
	{
		CObject3D clone = new CObject3D();

		clone.itGeometricVertices = new List<CVertex3D>(this.itGeometricVertices.Count);

		foreach (CVertex3D vertex in itGeometricVertices)
		{
			clone.itGeometricVertices.Add(vertex.Clone());
		}

		clone.itTextureVertices = new List<CTextureVertex>(this.itTextureVertices.Count);

		foreach (CTextureVertex textureVertex in itTextureVertices)
		{
			clone.itTextureVertices.Add(textureVertex.Clone());
		}

		clone.itNormalVectors = new List<CVector3D>(this.itNormalVectors.Count);

		foreach (CVector3D normalVector in itNormalVectors)
		{
			clone.itNormalVectors.Add(normalVector.Clone());
		}

		// Replaces the dictionary the constructor made; each material copy is keyed by its own
		// name.
		clone.itMaterials = new Dictionary<string, CMaterial>(this.itMaterials.Count);

		foreach (CMaterial material in itMaterials.Values)
		{
			clone.itMaterials[material.m_sName] = material.Clone();
		}

		clone.itFaces = new List<CFace>(this.itFaces.Count);

		foreach (CFace face in this.itFaces)
		{
			CFace faceclone = face.Clone();

			clone.itFaces.Add(faceclone);

			// The face's material is looked up in the copy by name; if it is absent, the copied
			// face keeps the default material from CFace.Clone.
			if (clone.itMaterials.ContainsKey(face.m_oMaterial.m_sName))
			{
				CMaterial materialclone = clone.itMaterials[face.m_oMaterial.m_sName];
				faceclone.m_oMaterial = materialclone;
			}
		}

		clone.bOrderCW = this.bOrderCW;

		clone.BuildObject();

		// Building centres the copy, so its points take the original positions back.
		for (int i = 0; i < clone.itGeometricVertices.Count; i++)
		{
			clone.itGeometricVertices[i].m_fX = this.itGeometricVertices[i].m_fX;
			clone.itGeometricVertices[i].m_fY = this.itGeometricVertices[i].m_fY;
			clone.itGeometricVertices[i].m_fZ = this.itGeometricVertices[i].m_fZ;
		}

		// Bounds are rescanned from the restored positions, so they match the original's
		// coordinates rather than the centred ones.
		clone.updateMinMax();

		return clone;
	}

}
