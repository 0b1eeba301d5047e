/*
 * Draws a room in the 3D view: the floor polygon is triangulated and textured in the horizontal
 * plane at the floor level, each wall outline is bent onto its floor edge, and the inherited
 * objects are drawn last. Floor and wall bitmaps are uploaded lazily during OnPaint, where a GL
 * context is current. Setting a bitmap clears m_bTexturesLoaded so the next paint re-uploads them,
 * and ClearGL frees them. The floor vertices serve both the floor and, by index, the base edge of
 * every wall.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MelmeNia.Components;
using MelmeNia.Core;
using MelmeNia.OpenGL;

namespace MelmeNia.Controls
{
    /// <summary>
    /// Vue 3D d'une pièce : le sol texturé à son niveau, chaque mur le long de son arête du sol,
    /// puis les objets. Wall j stands on the floor edge from vertex j to vertex j + 1; its outline
    /// gives (distance along that edge, height above the floor), as RoomView3DForm places the wall
    /// objects.
    /// </summary>
    public class RoomView3D : ObjectView3D
    {
        #region Attributs privés

        private int m_nTextureSize = 256;
        /// <summary>
        /// Points are (X, Z) on the floor; wall j uses vertex j and vertex j + 1, wrapping to the
        /// first.
        /// </summary>
        private PointF[] m_arrFloorVertices = new PointF[0];
        private float m_fFloorLevel = 0f;
        private Bitmap m_bmpFloorTexture = null;
        private SizeF m_szFloorTextureSize = new SizeF(1f, 1f);
        private float m_fWallHeight = 0f;
        /// <summary>
        /// One outline per wall, in (distance along its floor edge, height above the floor).
        /// </summary>
        private List<PointF[]> m_liWallsVertices = new List<PointF[]>();
        private Bitmap[] m_arrWallTextures = new Bitmap[0];
        /// <summary>
        /// Missing or short entries make a wall use its whole texture (1 × 1).
        /// </summary>
        private SizeF[] m_arrWallTextureSizes = new SizeF[0];

        // Textures OpenGL du sol et des murs, chargées au premier affichage
        private uint m_uiFloorTexture = 0;
        /// <summary>
        /// Parallel to m_arrWallTextures; 0 marks a wall with no texture.
        /// </summary>
        private uint[] m_arrWallTextureIds = new uint[0];
        private bool m_bTexturesLoaded = false;

        /// <summary>
        /// A white material with no specular part lets the texture colours show under the light
        /// without highlights.
        /// </summary>
        private static readonly float[] s_arrRoomAmbient = new float[] { 1f, 1f, 1f, 1f };
        private static readonly float[] s_arrRoomDiffuse = new float[] { 1f, 1f, 1f, 1f };
        private static readonly float[] s_arrRoomSpecular = new float[] { 0f, 0f, 0f, 1f };

        private static bool s_bDisplayFloor = true;
        private static bool s_bDisplayWalls = true;

        #endregion

        #region Propriétés publiques

        /// <summary>Taille des textures (côté, en pixels) choisie pour le rendu.</summary>
        [Browsable(false)]
        public int p_nTextureSize { get { return m_nTextureSize; } set { m_nTextureSize = value; } }

        /// <summary>
        /// A null array becomes empty, which makes DisplayRoom skip the floor and every wall.
        /// </summary>
        [Browsable(false)]
        public PointF[] p_arrFloorVertices { get { return m_arrFloorVertices; } set { m_arrFloorVertices = value ?? new PointF[0]; Invalidate(); } }

        [Browsable(false)]
        public float p_fFloorLevel { get { return m_fFloorLevel; } set { m_fFloorLevel = value; Invalidate(); } }

        /// <summary>
        /// The bitmap is only read at the next paint, so it must still be usable then.
        /// </summary>
        [Browsable(false)]
        public Bitmap p_bmpFloorTexture { get { return m_bmpFloorTexture; } set { m_bmpFloorTexture = value; m_bTexturesLoaded = false; Invalidate(); } }

        /// <summary>Part of the floor texture that the drawing fills (1 = all of it).</summary>
        [Browsable(false)]
        public SizeF p_szFloorTextureSize { get { return m_szFloorTextureSize; } set { m_szFloorTextureSize = value; Invalidate(); } }

        [Browsable(false)]
        public float p_fWallHeight { get { return m_fWallHeight; } set { m_fWallHeight = value; Invalidate(); } }

        [Browsable(false)]
        public List<PointF[]> p_liWallsVertices { get { return m_liWallsVertices; } set { m_liWallsVertices = value ?? new List<PointF[]>(); Invalidate(); } }

        [Browsable(false)]
        public Bitmap[] p_arrWallTextures { get { return m_arrWallTextures; } set { m_arrWallTextures = value ?? new Bitmap[0]; m_bTexturesLoaded = false; Invalidate(); } }

        /// <summary>Part of each wall texture that its drawing fills.</summary>
        [Browsable(false)]
        public SizeF[] p_arrWallTextureSizes { get { return m_arrWallTextureSizes; } set { m_arrWallTextureSizes = value ?? new SizeF[0]; Invalidate(); } }

        [Browsable(false)]
        public static bool sp_aux_bDisplayFloor { get { return s_bDisplayFloor; } set { s_bDisplayFloor = value; } }

        [Browsable(false)]
        public static bool sp_aux_bDisplayWalls { get { return s_bDisplayWalls; } set { s_bDisplayWalls = value; } }

        #endregion

        #region Méthodes protégées

        /// <summary>
        /// The room's textures are deleted while the context still exists, before the base class
        /// clears it.
        /// </summary>
        protected override void ClearGL()
        {
            DeleteRoomTextures();
            base.ClearGL();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn without a device context, a rendering context and a context made
            // current.
            if (p_hDC == 0 || p_hRC == 0 || !MakeCurrentGL())
            {
                return;
            }

            GL.glClearColor(m_fBackgroundColorR, m_fBackgroundColorG, m_fBackgroundColorB, 0.0f);
            GL.glClear(GL.GL_COLOR_BUFFER_BIT | GL.GL_DEPTH_BUFFER_BIT);

            // Same camera as ObjectView3D
            GL.glLoadIdentity();
            // Translating first and rotating after turns the room about its own origin, then moves
            // it in front of the camera.
            GL.glTranslatef(m_fPosX, m_fPosY, m_fPosZ);
            GL.glRotatef(m_fRotX, 1.0f, 0.0f, 0.0f);
            GL.glRotatef(m_fRotY, 0.0f, 1.0f, 0.0f);
            GL.glRotatef(m_fRotZ, 0.0f, 0.0f, 1.0f);

            DisplayRoom();
            DisplayObjects();

            GL.glFlush();
            SwapBuffersGL();
        }

        #endregion

        #region Méthodes privées

        /// <summary>
        /// Draws the floor and the walls, facing the inside of the room.
        /// </summary>
        private void DisplayRoom()
        {
            // The upload happens here because it needs the context made current by OnPaint.
            if (!m_bTexturesLoaded)
            {
                LoadRoomTextures();
            }

            GL.glDisable(GL.GL_BLEND);
            // Face culling is on, so only triangles wound counter-clockwise as seen are drawn; the
            // room's triangles are wound to face the inside.
            GL.glFrontFace(GL.GL_CCW);
            GL.glColor3f(1f, 1f, 1f);
            GL.glMaterialfv(GL.GL_FRONT, GL.GL_AMBIENT, s_arrRoomAmbient);
            GL.glMaterialfv(GL.GL_FRONT, GL.GL_DIFFUSE, s_arrRoomDiffuse);
            GL.glMaterialfv(GL.GL_FRONT, GL.GL_SPECULAR, s_arrRoomSpecular);

            // With fewer than three floor vertices there is no floor and no edge for any wall.
            // Texturing is turned off so the objects drawn next are not textured by the room.
            if (m_arrFloorVertices.Length < 3)
            {
                GL.glDisable(GL.GL_TEXTURE_2D);
                return;
            }

            // Floor in the plane (X, Z) at the floor level; its drawing's Y grows along Z.
            float fFloorArea = MathUtils.GetPolygonArea(m_arrFloorVertices, false);
            // The floor's signed area is computed even when the floor is hidden, because its sign
            // orients the walls.
            if (s_bDisplayFloor)
            {
                BindRoomTexture(m_uiFloorTexture);
                GL.glNormal3f(0f, 1f, 0f);
                // The bounding box maps the floor onto its texture.
                RectangleF rcFloor = MathUtils.GetBoundingBox(m_arrFloorVertices);
                // Counter-clockwise in (X, Z) faces down: the triangles are drawn the other way.
                List<PointF> liTriangles = Triangulate(m_arrFloorVertices, true);
                GL.glBegin(GL.GL_TRIANGLES);
                foreach (PointF ptVertex in liTriangles)
                {
                    // For example, with a bounding box from X 2 to 6, a vertex at X 4 and half the
                    // texture used, s = (4 − 2) / 4 × 0.5 = 0.25. The t coordinate is reversed so
                    // the top of the drawing (smallest Y) takes the texture's top row.
                    GL.glTexCoord2f(GetTexCoord(ptVertex.X - rcFloor.Left, rcFloor.Width, m_szFloorTextureSize.Width),
                        1f - GetTexCoord(ptVertex.Y - rcFloor.Top, rcFloor.Height, m_szFloorTextureSize.Height));
                    GL.glVertex3f(ptVertex.X, m_fFloorLevel, ptVertex.Y);
                }
                GL.glEnd();
            }

            if (s_bDisplayWalls)
            {
                for (int j = 0; j < m_liWallsVertices.Count; j++)
                {
                    PointF[] arrWall = m_liWallsVertices[j];
                    if (arrWall == null || arrWall.Length < 3)
                    {
                        continue;
                    }

                    // The modulo wraps the last edge back to the first vertex; with more walls
                    // than floor vertices, the extra walls reuse edges.
                    PointF ptStart = m_arrFloorVertices[j % m_arrFloorVertices.Length];
                    PointF ptEnd = m_arrFloorVertices[(j + 1) % m_arrFloorVertices.Length];
                    float fLength = MathUtils.GetSegmentLength(ptStart, ptEnd, false);
                    // A zero-length edge has no direction, and dividing by its length would fail.
                    if (fLength == 0f)
                    {
                        continue;
                    }
                    float fDirX = (ptEnd.X - ptStart.X) / fLength;
                    float fDirZ = (ptEnd.Y - ptStart.Y) / fLength;

                    // The inside of the room is on the left of the edge when the floor turns
                    // counter-clockwise in (X, Z); a wall drawn counter-clockwise faces its left.
                    float fInside = fFloorArea >= 0f ? 1f : -1f;
                    // A wall past the end of the texture ids is drawn untextured.
                    BindRoomTexture(j < m_arrWallTextureIds.Length ? m_arrWallTextureIds[j] : 0);
                    // The normal is the edge direction turned a quarter turn, flipped for a
                    // clockwise floor. For example, direction (1, 0) with fInside 1 gives (0, 0,
                    // 1).
                    GL.glNormal3f(-fDirZ * fInside, 0f, fDirX * fInside);

                    SizeF szUsed = j < m_arrWallTextureSizes.Length ? m_arrWallTextureSizes[j] : new SizeF(1f, 1f);
                    RectangleF rcWall = MathUtils.GetBoundingBox(arrWall);
                    // For a clockwise floor the winding is reversed, so the front face stays on
                    // the room's side.
                    List<PointF> liTriangles = Triangulate(arrWall, fInside < 0f);
                    GL.glBegin(GL.GL_TRIANGLES);
                    foreach (PointF ptVertex in liTriangles)
                    {
                        // The texture's top row is the top of the wall.
                        GL.glTexCoord2f(GetTexCoord(ptVertex.X - rcWall.Left, rcWall.Width, szUsed.Width),
                            1f - GetTexCoord(rcWall.Bottom - ptVertex.Y, rcWall.Height, szUsed.Height));
                        // A wall point (along, up) is moved along the edge from its start. For
                        // example, start (1, 2), direction (0, 1) and point (3, 2.5) give (1,
                        // floor + 2.5, 5).
                        GL.glVertex3f(ptStart.X + ptVertex.X * fDirX, m_fFloorLevel + ptVertex.Y, ptStart.Y + ptVertex.X * fDirZ);
                    }
                    GL.glEnd();
                }
            }

            GL.glDisable(GL.GL_TEXTURE_2D);
        }

        /// <summary>
        /// The polygon's triangles, three points each, counter-clockwise or clockwise when asked.
        /// </summary>
        private static List<PointF> Triangulate(PointF[] i_arrPolygon, bool i_bClockwise)
        {
            List<Triangulator.CVertex2D> liVertices = new List<Triangulator.CVertex2D>();
            foreach (PointF ptVertex in i_arrPolygon)
            {
                liVertices.Add(new Triangulator.CVertex2D(ptVertex.X, ptVertex.Y));
            }

            List<Triangulator.CVertex2D> liTriangles;
            // The output is read as consecutive triples; any leftover points are ignored by the
            // loop condition below.
            Triangulator.Process(liVertices, 0.0001f, out liTriangles);

            List<PointF> liPoints = new List<PointF>();
            for (int i = 0; i + 2 < liTriangles.Count; i += 3)
            {
                liPoints.Add(liTriangles[i].p_ptVertex);
                // Swapping the second and third points of each triangle reverses its winding.
                liPoints.Add(liTriangles[i_bClockwise ? i + 2 : i + 1].p_ptVertex);
                liPoints.Add(liTriangles[i_bClockwise ? i + 1 : i + 2].p_ptVertex);
            }

            return liPoints;
        }

        /// <summary>
        /// Position within the drawing (0..size) to texture coordinate (0..used part).
        /// </summary>
        private static float GetTexCoord(float i_fOffset, float i_fSize, float i_fUsed)
        {
            // A zero-width or zero-height bounding box maps every point to 0 instead of dividing
            // by zero.
            return i_fSize > 0f ? i_fOffset / i_fSize * i_fUsed : 0f;
        }

        private void BindRoomTexture(uint i_uiTexture)
        {
            // OpenGL never generates texture name 0, so here it stands for "no texture".
            if (i_uiTexture == 0)
            {
                GL.glDisable(GL.GL_TEXTURE_2D);
                return;
            }
            GL.glEnable(GL.GL_TEXTURE_2D);
            GL.glBindTexture(GL.GL_TEXTURE_2D, i_uiTexture);
        }

        private void LoadRoomTextures()
        {
            // Earlier ids are freed first, so re-uploading after each bitmap change does not pile
            // up textures.
            DeleteRoomTextures();

            m_uiFloorTexture = m_bmpFloorTexture != null ? LoadTexture(m_bmpFloorTexture) : 0;
            // One id per bitmap slot; a null bitmap keeps 0 and its wall is drawn untextured.
            m_arrWallTextureIds = new uint[m_arrWallTextures.Length];
            for (int j = 0; j < m_arrWallTextures.Length; j++)
            {
                m_arrWallTextureIds[j] = m_arrWallTextures[j] != null ? LoadTexture(m_arrWallTextures[j]) : 0;
            }
            m_bTexturesLoaded = true;
        }

        private void DeleteRoomTextures()
        {
            if (m_uiFloorTexture != 0)
            {
                DeleteTexture(m_uiFloorTexture);
                m_uiFloorTexture = 0;
            }
            foreach (uint uiTexture in m_arrWallTextureIds)
            {
                if (uiTexture != 0)
                {
                    DeleteTexture(uiTexture);
                }
            }
            m_arrWallTextureIds = new uint[0];
            // With the flag cleared, the next DisplayRoom uploads the textures again.
            m_bTexturesLoaded = false;
        }

        #endregion
    }
}
