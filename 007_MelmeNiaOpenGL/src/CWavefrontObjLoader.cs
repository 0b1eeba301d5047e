/*
 * Loads Wavefront OBJ models, together with the MTL material libraries they reference, into
 * CObject3D instances, and keeps a static cache of loaded models keyed by file path. Load resets
 * the per-call state and goes through load_object, which serves a clone from the cache or parses
 * the file line by line. Keyword lines go to small readers that append vertices, texture vertices,
 * normals and faces to the object. mtllib reads a whole material file into the object's material
 * table, and usemtl selects the material given to later faces through m_oLastMtl. Parsing problems
 * throw and are caught and logged per file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MelmeNia.Core;


namespace MelmeNia.OpenGL
{
  public class CWavefrontObjLoader
  {
    //##############################################################################
    private static readonly char[] WhiteSpace = {' '};
    private static readonly char[] ForwardSlash = {'/'};
    //#################################################################

    private string      m_sObjFile  = string.Empty;
    private string      m_sObjDir   = string.Empty;
    /// <summary>
    /// Material named by the most recent usemtl line; every face read after it gets this material,
    /// and null means faces fall back to the default material.
    /// </summary>
    private CMaterial   m_oLastMtl  = null;

    //#################################################################
    // cache for 3d objects loaded
    private static Dictionary<string, CObject3D>  m_dicObjectsCache;

    //##############################################################################
    public CWavefrontObjLoader()
    {}


    //##############################################################################
    static CWavefrontObjLoader()
    {
      // 64 is only the initial capacity; the dictionary grows past it.
      m_dicObjectsCache  = new Dictionary<string, CObject3D>(64);
    }


    //##############################################################################
    public CObject3D Load(string i_sObjFile, bool i_bAddToCache)
    {
      m_sObjFile  = i_sObjFile;
      // The directory is kept so that material libraries and texture files named in the model are
      // looked up beside the .obj file.
      m_sObjDir   = System.IO.Path.GetDirectoryName(i_sObjFile); // no slash at end

      // Reset so a material chosen while loading a previous model does not leak onto the first
      // faces of this one.
      m_oLastMtl  = null;
      return load_object(m_sObjFile, i_bAddToCache);
    }


    //##############################################################################
    public static void  ClearObjectsCache()
    {
      foreach (CObject3D obj in m_dicObjectsCache.Values)
      {
        // Each cached object is a clone owned only by the cache, so clearing it here does not
        // touch objects already handed out to callers.
        obj.Clear();
      }
      m_dicObjectsCache.Clear();
    }


    //##############################################################################
    private CObject3D load_object(string i_sObjFilePath, bool i_bAddToCache)
    {
      // already loaded ?
      CObject3D cachedObject  = get_object_from_cache(i_sObjFilePath);
      if (cachedObject != null)
      {
        return cachedObject;
      }

      // read it
      CObject3D read_object  = read_object_from_file(i_sObjFilePath);
      // A null result means reading or parsing failed and was logged; nothing is cached in that
      // case.
      if (read_object == null)
      {
        return null;
      }

      if (i_bAddToCache)
      {
        // The cache keeps its own clone, so the caller may modify or clear the returned object
        // without altering what later loads receive.
        CObject3D newObj          = read_object.Clone();
        m_dicObjectsCache[i_sObjFilePath]  = newObj;
      }
      return read_object;
    }


    //##############################################################################
    private CObject3D get_object_from_cache(string i_sObjFilePath)
    {
      // return a copy because otherwise it's our reference the deconstructor is going to set null
      return m_dicObjectsCache.ContainsKey(i_sObjFilePath) ? 
        m_dicObjectsCache[i_sObjFilePath].Clone() : null;
    }


    //##############################################################################
    private CObject3D read_object_from_file(string i_sObjFilePath)
    {
      // Any exception thrown while reading, including parse errors from the line readers, aborts
      // the whole model, is logged, and makes the method return null.
      try
      {
        CObject3D   newObj    = new CObject3D();
        using (StreamReader    sr    = new StreamReader(i_sObjFilePath))
        {
          string sStreamLine;
          while ((sStreamLine = sr.ReadLine()) != null)
          {
            // Trim the line
            string sTrimmedRight = sStreamLine.Trim();
            sStreamLine = sTrimmedRight;

            // Remove double spaces
            sStreamLine = CoreUtils.TrimDoubleSpaces(sStreamLine);

            // If a line is empty string, go to next iteration
            if (sStreamLine.Length == 0)
              continue;

            // If a line is a comment, go to next iteration
            if (sStreamLine.StartsWith("#"))
              continue;

            // Split the line in type of line and remaining part,
            // returning if there is no remaining part
            int nFirstSpaceIndex  = sStreamLine.IndexOf(' ');
            // A line made of a single word, such as a bare keyword with no data, carries nothing
            // to read and is skipped.
            if (nFirstSpaceIndex == -1) 
              continue;

            // Lowercasing makes keywords case-insensitive; keywords not matched below (for example
            // g, o or s) are ignored.
            string sTypeOfLine    = sStreamLine.Substring(0, nFirstSpaceIndex).ToLower();
            
            // Lines are handled in file order, so usemtl only finds materials from an mtllib line
            // that appeared earlier in the file.
            if      (sTypeOfLine == "v")        read_geom_vertex          (newObj, sStreamLine);
            else if (sTypeOfLine == "vt")       read_texture_vertex       (newObj, sStreamLine);
            else if (sTypeOfLine == "vn")       read_normal_vector        (newObj, sStreamLine);
            else if (sTypeOfLine == "f")        read_polygonal_face       (newObj, sStreamLine);
            else if (sTypeOfLine == "mtllib")   read_external_mat_library (newObj, sStreamLine);
            else if (sTypeOfLine == "usemtl")   read_material_name        (newObj, sStreamLine);
          }
        }

        // Runs only after every line has been read, so it sees all vertices, faces and materials
        // together.
        newObj.BuildObject();
        return newObj;
      }
      catch (Exception e)
      {
        LogEx.Log(e.ToString());
      }
      return null;
    }


    //##############################################################################
    //##############################################################################
    private void read_geom_vertex(CObject3D i_oOut3DObj, string i_sLine)
    {
      CVertex3D   newVertex = new CVertex3D();
        // Requires at least x, y and z; a fourth value such as w is ignored because get_floats
        // reads at most three.
        get_floats(i_sLine, 3, ref newVertex.m_fX, ref newVertex.m_fY, ref newVertex.m_fZ);

      i_oOut3DObj.itGeometricVertices.Add(newVertex);
    }


    //##############################################################################
    private void read_texture_vertex(CObject3D i_oOut3DObj, string i_sLine)
    {
      CTextureVertex  texVertex = new CTextureVertex(0f, 0f, 0f);
        // Only u is required; "vt 0.5 0.25" sets u and v and leaves w at the 0 it was constructed
        // with.
        get_floats(i_sLine, 1, ref texVertex.m_fU, ref texVertex.m_fV, ref texVertex.m_fW);

      i_oOut3DObj.itTextureVertices.Add(texVertex);
    }


    //##############################################################################
    private void read_normal_vector(CObject3D i_oOut3DObj, string i_sLine)
    {
      CVector3D   normalVec = new CVector3D(0f, 0f, 0f);
        // Needs all three components; a line with fewer throws and aborts the load of the model.
        get_floats(i_sLine, 3, ref normalVec.m_fI, ref normalVec.m_fJ, ref normalVec.m_fK);

      i_oOut3DObj.itNormalVectors.Add(normalVec);
    }


    //##############################################################################
    private void read_polygonal_face(CObject3D i_oOut3DObj, string i_sLine)
    {
      // sample:
      //http://www.fileformat.info/format/wavefrontobj/egff.htm
      //example #5 - polygonal faces

      string[]  arrFaceVertices               = split_string(i_sLine, WhiteSpace);

      // <first value> = " "<second value> / <~texture value> / <~normal value>
      string    sFirstFaceVertexWithType    = arrFaceVertices[1];
      // Token 0 is the "f" keyword, so token 1 is the first vertex; "1//3" splits into "1", "" and
      // "3", giving geometry and normal indices but no texture index.
      string[]  arrOutwardValues            = split_string(sFirstFaceVertexWithType, ForwardSlash);

      // These three flags come from the first vertex only and are applied to every vertex of the
      // face.
      bool  bGeomVertex               = arrOutwardValues.Length >= 1 && arrOutwardValues[0] != string.Empty;
      bool  bTextureVertex            = arrOutwardValues.Length >= 2 && arrOutwardValues[1] != string.Empty;
      bool  bNormalVector             = arrOutwardValues.Length >= 3 && arrOutwardValues[2] != string.Empty;

      CFace   newFace                 = new CFace();
        // Faces read before any usemtl, or after a usemtl naming an unknown material, get the
        // shared default material.
        newFace.m_oMaterial           = m_oLastMtl != null ? m_oLastMtl : CMaterial.def_oDefaultMaterial; // from last usemtl
      // The face is added before its vertices are filled in; the list holds a reference, so later
      // additions still show up in the object.
      i_oOut3DObj.itFaces.Add(newFace);

      CFaceVertex faceVertex                    = new CFaceVertex();
        // Indices are stored as written in the file, with no change of base or sign; a missing
        // part keeps the CFaceVertex default.
        faceVertex.m_nIdxGeometricVertex        = bGeomVertex ? int.Parse(arrOutwardValues[0]) : faceVertex.m_nIdxGeometricVertex;
        faceVertex.m_nIdxTextureVertex          = bTextureVertex ? int.Parse(arrOutwardValues[1]) : faceVertex.m_nIdxTextureVertex;
        faceVertex.m_nIdxNormalVector           = bNormalVector ? int.Parse(arrOutwardValues[2]) : faceVertex.m_nIdxNormalVector;
      newFace.m_liFaceVertices.Add(faceVertex);

      // read the other face vertices and skip the first one
      for (int nV = 2; nV < arrFaceVertices.Length; nV++)
      {
        string  faceVertexWithType  = arrFaceVertices[nV];
        arrOutwardValues            = split_string(faceVertexWithType, ForwardSlash);
        faceVertex                  = new CFaceVertex();
          // A later vertex with fewer slash parts than the first one throws here (index out of
          // range or parse error), and that aborts the load of the whole model.
          faceVertex.m_nIdxGeometricVertex        = bGeomVertex ? int.Parse(arrOutwardValues[0]) : faceVertex.m_nIdxGeometricVertex;
          faceVertex.m_nIdxTextureVertex          = bTextureVertex ? int.Parse(arrOutwardValues[1]) : faceVertex.m_nIdxTextureVertex;
          faceVertex.m_nIdxNormalVector           = bNormalVector ? int.Parse(arrOutwardValues[2]) : faceVertex.m_nIdxNormalVector;
        newFace.m_liFaceVertices.Add(faceVertex);
      }
    }


    //##############################################################################
    private void read_external_mat_library(CObject3D i_oOut3DObj, string i_sLine)
    {
      // Everything after the first space is taken, so a library name containing spaces stays
      // whole.
      string  sMtlFilePath  = get_file_path_from_line(i_sLine);

      // important: build absolute path because i_sObjFilePath could be a relative path
      string  sAbsoluteMatFilePath  = Path.GetFileName(sMtlFilePath);
      string  sAbsoluteMatDir       = Path.Combine(m_sObjDir, sAbsoluteMatFilePath);

      read_file_of_mat_defs(i_oOut3DObj, sAbsoluteMatDir);
    }


    //##############################################################################
    private void read_file_of_mat_defs(CObject3D i_oOut3DObj, string i_sMaterialLibFile)
    {
      // Errors in the material file are logged here and do not stop the model from loading; faces
      // then just fall back to the default material.
      try
      {
        using (StreamReader    sr    = new StreamReader(i_sMaterialLibFile))
        {
          CMaterial   curMaterial          = null;
          string      sTypeOfLineToRead    = string.Empty;

          string sStreamLine;
          while ((sStreamLine = sr.ReadLine()) != null)
          {
            // Trim the line
            string sTrimmedRight = sStreamLine.Trim();
            sStreamLine = sTrimmedRight;

            // Remove double spaces
            string sTrimmedLeft = CoreUtils.TrimDoubleSpaces(sStreamLine);
            sStreamLine = sTrimmedLeft;

            // If a line is empty string, go to next iteration
            if (sStreamLine.Length == 0)
              continue;

            // If a line is a comment, go to next iteration
            if (sStreamLine.StartsWith("#"))
              continue;

            // Split the line in type of line and remaining part,
            // returning if there is no remaining part
            int nFirstSpaceIndex = sStreamLine.IndexOf(' ');
            if (nFirstSpaceIndex == -1)
              continue;

            sTypeOfLineToRead = sStreamLine.Substring(0, nFirstSpaceIndex).ToLower();

            //###########################################
            // starting processing
            if (sTypeOfLineToRead == "newmtl")
            {
              curMaterial       = new CMaterial();
              curMaterial.m_sName   = get_file_path_from_line(sStreamLine);
              // A second newmtl with the same name replaces the earlier entry in the object's
              // material table.
              i_oOut3DObj.itMaterials[curMaterial.m_sName]   = curMaterial;
              continue;
            }

            // dismiss the material declarations occuring before one "newmtl"
            if (curMaterial == null)
              continue;

            // get Ambient Color components, if declared
            if (sTypeOfLineToRead == "ka")  get_floats(sStreamLine, 3, ref curMaterial.m_arrAmbient[0], ref curMaterial.m_arrAmbient[1], ref curMaterial.m_arrAmbient[2]);

            // get Diffuse Color components, if declared
            if (sTypeOfLineToRead == "kd")  get_floats(sStreamLine, 3, ref curMaterial.m_arrDiffusion[0], ref curMaterial.m_arrDiffusion[1], ref curMaterial.m_arrDiffusion[2]);

            // get Specular Color components, if declared
            if (sTypeOfLineToRead == "ks")  get_floats(sStreamLine, 3, ref curMaterial.m_arrSpecular[0], ref curMaterial.m_arrSpecular[1], ref curMaterial.m_arrSpecular[2]);

            // get "d" value for Transparency, if declared
            if (sTypeOfLineToRead == "d")
            {
              // The value multiplies the current transparency rather than replacing it, so a
              // material with both d and tr ends up with the product of the two.
              curMaterial.m_fTransparency *= get_float_values(sStreamLine);
              curMaterial.m_arrAmbient[3] *= curMaterial.m_fTransparency;
              curMaterial.m_arrDiffusion[3] *= curMaterial.m_fTransparency;
              curMaterial.m_arrSpecular[3] *= curMaterial.m_fTransparency;
            }

            // get "tr" value for Transparency, if declared
            if (sTypeOfLineToRead == "tr")
            {
              curMaterial.m_fTransparency *= get_float_values(sStreamLine);
              curMaterial.m_arrAmbient[3] *= curMaterial.m_fTransparency;
              curMaterial.m_arrDiffusion[3] *= curMaterial.m_fTransparency;
              curMaterial.m_arrSpecular[3] *= curMaterial.m_fTransparency;
            }

            // get "ns" (specular highlight) values if declared
            if (sTypeOfLineToRead == "ns")
            {
              float fShininess = get_float_values(sStreamLine);
              // The value is capped at 100 and a 0 is treated as 100, then scaled to 0 to 128: Ns
              // 50 gives 64, while Ns 0 and Ns 250 both give 128.
              fShininess = Math.Min(fShininess, 100.0F);
              if (fShininess == 0.0F)
              {
                fShininess = 100.0F;
              }
              curMaterial.m_fShininess = 128.0F * (fShininess / 100.0F);
            }

            // specular highlights flag if declared
            if (sTypeOfLineToRead == "illum")
              curMaterial.m_bSpecularHighlights = get_int_value(sStreamLine) == 2;

            // the images to be used for textures
            if (sTypeOfLineToRead == "map_ka" || // not supported by openGL (treat ambient as diffuse color)
                sTypeOfLineToRead == "map_kd" || // diffuse texture map
                sTypeOfLineToRead == "map_ks")   // map_specular, not supported by openGL
            {
              string  sTextureFilePath  = get_file_path_from_line(sStreamLine);
              string  sJustFileName     = Path.GetFileName(sTextureFilePath);
              
              // important: build absolute path because i_sObjFilePath could be a relative path
              string  sTextureSrcDir    = Path.Combine(m_sObjDir, sJustFileName);
              // All three map kinds write the same field, so whichever map line comes last in the
              // material wins; like mtllib, only the file name is kept and joined to the model's
              // directory.
              curMaterial.m_sTexturePath = sTextureSrcDir;
            }
          }
        }
      }
      catch (Exception e)
      {
        LogEx.Log(e.ToString());
      }
    }


    //##############################################################################
    private void read_material_name(CObject3D i_oOut3DObj, string i_sLine)
    {
      string sMatName = get_file_path_from_line(i_sLine);
      if (i_oOut3DObj.itMaterials.ContainsKey(sMatName))
      {
        // A name seen twice resolves to whatever newmtl stored last for it.
        m_oLastMtl  = i_oOut3DObj.itMaterials[sMatName];
      }
      else
      {
        m_oLastMtl  = CMaterial.def_oDefaultMaterial;
      }
    }


    //##############################################################################
    private string[] split_string(string i_sString, char[] i_chCharsDelimiters)
    {
      return i_sString.Split(i_chCharsDelimiters);
    }


    //##############################################################################
    private void get_floats(string i_sLine, int i_nExpectedArgCount, 
      ref float i_fF1, ref float i_fF2, ref float i_fF3)
    {
      string[]  arrFloats = split_string(i_sLine, WhiteSpace);

      // The count includes the keyword token, so an expected count of 3 needs at least 4 tokens;
      // "v 1 2" yields 3 tokens and throws.
      if (arrFloats == null || arrFloats.Length < (i_nExpectedArgCount + 1))
        throw new ArgumentException(string.Format(
          "Currently this loader does not support reading vertices {0} with more than 3-1 coordinates!", i_sLine));

      // Modified so it also takes in consideration W if present
      if (arrFloats.Length >= 4)
      {
        i_fF1   = CoreUtils.StringToFloat(arrFloats[1]);
        i_fF2   = CoreUtils.StringToFloat(arrFloats[2]);
        i_fF3   = CoreUtils.StringToFloat(arrFloats[3]);
      }
      else if (arrFloats.Length == 3)
      {
        i_fF1   = CoreUtils.StringToFloat(arrFloats[1]);
        i_fF2   = CoreUtils.StringToFloat(arrFloats[2]); // v al posto di w
      }
      else if (arrFloats.Length == 2)
      {
        i_fF1   = CoreUtils.StringToFloat(arrFloats[1]);
      }
    }


    //##############################################################################
    private float get_float_values(string i_sLine)
    {
      // split returns an array of all substrings delimited by the characters whiteSpace
      string[] arrFloats = split_string(i_sLine, WhiteSpace);

      // Exactly one value must follow the keyword; "d 0.5 extra" throws as well as "d" alone.
      if (arrFloats == null || arrFloats.Length != 2) // there's not that float?
        throw new ArgumentException(string.Format(
          "Cannot parse float from line {0}!", i_sLine));

      return CoreUtils.StringToFloat(arrFloats[1]);
    }


    //##############################################################################
    private int get_int_value(string i_sLine)
    {
      // split returns an array of all substrings delimited by the characters whiteSpace
      string[] arrInts  = split_string(i_sLine, WhiteSpace);

      if (arrInts == null || arrInts.Length != 2) // there's not that int?
        throw new ArgumentException(string.Format(
          "Cannot parse int from line {0}!", i_sLine));

      return int.Parse(arrInts[1]);
    }


    //##############################################################################
    // gets file path from a line that's like: " c:\a\b\file.ext"
    private string  get_file_path_from_line(string i_sLine)
    {
      // get the first space
      int nFirstSpaceIndex  = i_sLine.IndexOf(' ');
      if (nFirstSpaceIndex == -1)
        throw new ArgumentException(string.Format(
          "Cannot parse file path from line {0}!", i_sLine));

      // Everything after the first space, trimmed: "newmtl red metal" gives "red metal".
      return i_sLine.Substring(nFirstSpaceIndex).Trim();
    }
  }
}
