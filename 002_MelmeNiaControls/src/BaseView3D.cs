using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MelmeNia.Core;
using MelmeNia.OpenGL;
using MelmeNia.Resources;

namespace MelmeNia.Controls
{
    /// <summary>
    /// Base of the 3D views: camera, projection, lighting, background colour, object textures and
    /// screenshots. The derived view draws the frame in OnPaint.
    /// </summary>
    public class BaseView3D : BaseGLControl
    {
        #region Types

        /// <summary>
        /// Where SaveScreenshot puts the image (the stored setting's 0 and 1).
        /// </summary>
        public enum ESaveImageMode
        {
            FILE = 0,
            CLIPBOARD = 1
        }

        /// <summary>
        /// Lets the caller draw on the screenshot (for example a caption) before it is saved.
        /// </summary>
        public delegate void DScreenshotCustomizer(Graphics i_oGraphics, Size i_szFinalImageSize);

        /// <summary>
        /// Opaque faces are drawn first, transparent ones over them.
        /// </summary>
        protected enum ERenderingPhase
        {
            NOT_TRANSPARENT,
            TRANSPARENT
        }

        #endregion

        #region Constants

        private const float def_fCameraPosZ = -5f;     // Distance de la caméra par défaut
        private const float def_fZoomStep = 0.5f;      // Pas du zoom
        private const float def_fRotationStep = 5f;    // Pas de rotation, en degrés
        private const double def_dFieldOfViewY = 45.0; // Angle de vue vertical, en degrés

        #endregion

        #region Attributs protégés

        protected float m_fBackgroundColorR = 1f;
        protected float m_fBackgroundColorG = 1f;
        protected float m_fBackgroundColorB = 1f;

        protected float m_fPosX = 0f;
        protected float m_fPosY = 0f;
        protected float m_fPosZ = def_fCameraPosZ;
        protected float m_fRotX = 0f;
        protected float m_fRotY = 0f;
        protected float m_fRotZ = 0f;

        #endregion

        #region Attributs privés

        private bool m_bLightning = true;
        private ESaveImageMode m_eSaveImageMode = ESaveImageMode.FILE;

        // Textures des matériaux : chemin du fichier -> identifiant OpenGL
        private Dictionary<string, uint> m_dicTextures = new Dictionary<string, uint>();

        // Capture de l'image lors du prochain échange des buffers
        private bool m_bCaptureFrame = false;
        private Bitmap m_bmpCapturedFrame = null;

        // Light from above the camera, fixed to it, with some ambient light for the faces it misses.
        private static readonly float[] s_arrLightPosition = new float[] { 0f, 0.5f, 1f, 0f };
        private static readonly float[] s_arrLightAmbient = new float[] { 0.4f, 0.4f, 0.4f, 1f };

        private static bool s_bUseAlpha = false;
        private static bool s_bWireframeMode = false;

        #endregion

        #region Propriétés publiques

        [Browsable(false)]
        public ESaveImageMode p_eSaveImageMode { get { return m_eSaveImageMode; } set { m_eSaveImageMode = value; } }

        [Browsable(false)]
        public float p_fCameraPosX { get { return m_fPosX; } set { m_fPosX = value; Invalidate(); } }
        [Browsable(false)]
        public float p_fCameraPosY { get { return m_fPosY; } set { m_fPosY = value; Invalidate(); } }
        [Browsable(false)]
        public float p_fCameraPosZ { get { return m_fPosZ; } set { m_fPosZ = value; Invalidate(); } }
        [Browsable(false)]
        public float p_fCameraRotX { get { return m_fRotX; } set { m_fRotX = value; Invalidate(); } }
        [Browsable(false)]
        public float p_fCameraRotY { get { return m_fRotY; } set { m_fRotY = value; Invalidate(); } }
        [Browsable(false)]
        public float p_fCameraRotZ { get { return m_fRotZ; } set { m_fRotZ = value; Invalidate(); } }

        /// <summary>
        /// Auxiliaire : les textures sont découpées selon leur canal alpha.
        /// </summary>
        [Browsable(false)]
        public static bool sp_aux_bUseAlpha { get { return s_bUseAlpha; } set { s_bUseAlpha = value; } }

        /// <summary>
        /// Auxiliaire : affichage en fil de fer.
        /// </summary>
        [Browsable(false)]
        public static bool sp_aux_bWireframeMode { get { return s_bWireframeMode; } set { s_bWireframeMode = value; } }

        #endregion

        #region Méthodes publiques

        public void ResetCamera()
        {
            m_fPosX = 0f;
            m_fPosY = 0f;
            m_fPosZ = def_fCameraPosZ;
            m_fRotX = 0f;
            m_fRotY = 0f;
            m_fRotZ = 0f;
            Invalidate();
        }

        public void ZoomIn()
        {
            m_fPosZ += def_fZoomStep;
            Invalidate();
        }

        public void ZoomOut()
        {
            m_fPosZ -= def_fZoomStep;
            Invalidate();
        }

        public void RotateLeft()
        {
            m_fRotY -= def_fRotationStep;
            Invalidate();
        }

        public void RotateRight()
        {
            m_fRotY += def_fRotationStep;
            Invalidate();
        }

        public void RotateUp()
        {
            m_fRotX -= def_fRotationStep;
            Invalidate();
        }

        public void RotateDown()
        {
            m_fRotX += def_fRotationStep;
            Invalidate();
        }

        /// <summary>
        /// Active ou désactive l'éclairage.
        /// </summary>
        public void SetLightning(bool i_bLightning)
        {
            m_bLightning = i_bLightning;
            if (p_bOpenGLInitialized && MakeCurrentGL())
            {
                ApplyLightning();
            }
            Invalidate();
        }

        public void SetBackgroundColor(Color i_colBackground)
        {
            m_fBackgroundColorR = i_colBackground.R / 255f;
            m_fBackgroundColorG = i_colBackground.G / 255f;
            m_fBackgroundColorB = i_colBackground.B / 255f;
            Invalidate();
        }

        /// <summary>
        /// Draws the view once more, reads the frame back, lets the customizer draw on it, then
        /// saves it to a file the user picks or puts it on the clipboard (p_eSaveImageMode).
        /// </summary>
        public void SaveScreenshot(DScreenshotCustomizer i_delCustomizer)
        {
            Bitmap bmpFrame = CaptureFrame();
            if (bmpFrame == null)
            {
                return;
            }

            if (i_delCustomizer != null)
            {
                using (Graphics oGraphics = Graphics.FromImage(bmpFrame))
                {
                    i_delCustomizer(oGraphics, bmpFrame.Size);
                }
            }

            if (m_eSaveImageMode == ESaveImageMode.CLIPBOARD)
            {
                Clipboard.SetImage(bmpFrame);
                return;
            }

            using (SaveFileDialog dlgSave = new SaveFileDialog())
            {
                dlgSave.Title = ResourceManagerEx.GetString("Resources_Image_Save_Title");
                dlgSave.Filter = ResourceManagerEx.GetString("Resources_Image_Save_Filter");
                if (dlgSave.ShowDialog() == DialogResult.OK && dlgSave.FileName.Length > 0)
                {
                    try
                    {
                        string sExt = Path.GetExtension(dlgSave.FileName);
                        ImageFormat oFormat = ImageFormat.Png;
                        if (string.Compare(sExt, ".bmp", true) == 0)
                            oFormat = ImageFormat.Bmp;
                        else if (string.Compare(sExt, ".jpg", true) == 0 || string.Compare(sExt, ".jpeg", true) == 0)
                            oFormat = ImageFormat.Jpeg;
                        bmpFrame.Save(dlgSave.FileName, oFormat);
                    }
                    catch (Exception ex)
                    {
                        LogEx.Log(ex.ToString());
                    }
                }
            }
            bmpFrame.Dispose();
        }

        #endregion

        #region Méthodes protégées

        protected override void InitGL()
        {
            base.InitGL();

            GL.glShadeModel(GL.GL_SMOOTH);
            GL.glEnable(GL.GL_DEPTH_TEST);
            // Faces turned away are not drawn (their orientation: glFrontFace per object).
            GL.glEnable(GL.GL_CULL_FACE);
            GL.glAlphaFunc(GL.GL_GREATER, 0.5f);
            GL.glPixelStorei(GL.GL_PACK_ALIGNMENT, 4);
            GL.glPixelStorei(GL.GL_UNPACK_ALIGNMENT, 4);

            // The light is set with an identity model-view, so it stays fixed to the camera.
            GL.glMatrixMode(GL.GL_MODELVIEW);
            GL.glLoadIdentity();
            GL.glLightfv(GL.GL_LIGHT0, GL.GL_POSITION, s_arrLightPosition);
            GL.glLightfv(GL.GL_LIGHT0, GL.GL_AMBIENT, s_arrLightAmbient);
            GL.glEnable(GL.GL_LIGHT0);
            ApplyLightning();

            SetProjection();
        }

        protected override void ClearGL()
        {
            DeleteTextures();
            base.ClearGL();
        }

        /// <summary>
        /// Also applies the debug flags, so they hold for every frame drawn.
        /// </summary>
        protected override bool MakeCurrentGL()
        {
            if (!base.MakeCurrentGL())
            {
                return false;
            }

            GL.glPolygonMode(GL.GL_FRONT_AND_BACK, s_bWireframeMode ? GL.GL_LINE : GL.GL_FILL);
            if (s_bUseAlpha)
            {
                GL.glEnable(GL.GL_ALPHA_TEST);
            }
            else
            {
                GL.glDisable(GL.GL_ALPHA_TEST);
            }
            return true;
        }

        protected override void SwapBuffersGL()
        {
            if (m_bCaptureFrame)
            {
                m_bCaptureFrame = false;
                m_bmpCapturedFrame = ReadFrame();
            }
            base.SwapBuffersGL();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (p_bOpenGLInitialized && MakeCurrentGL())
            {
                SetProjection();
            }
            Invalidate();
        }

        /// <summary>
        /// Draws the view at once and returns the frame drawn (null without a GL context).
        /// </summary>
        protected Bitmap CaptureFrame()
        {
            if (!p_bOpenGLInitialized)
            {
                return null;
            }

            m_bCaptureFrame = true;
            m_bmpCapturedFrame = null;
            using (Graphics oGraphics = CreateGraphics())
            {
                OnPaint(new PaintEventArgs(oGraphics, ClientRectangle));
            }
            m_bCaptureFrame = false;
            return m_bmpCapturedFrame;
        }

        /// <summary>
        /// Loads the texture of every material of the objects (files that cannot be read are
        /// left untextured).
        /// </summary>
        protected void LoadObjectsTextures(List<CObject3D> i_liObjects)
        {
            if (!MakeCurrentGL())
            {
                return;
            }

            DeleteTextures();
            foreach (CObject3D oObject3D in i_liObjects)
            {
                foreach (CMaterial oMaterial in oObject3D.p_diMaterials.Values)
                {
                    string sPath = oMaterial.m_sTexturePath;
                    if (string.IsNullOrEmpty(sPath) || m_dicTextures.ContainsKey(sPath) || !File.Exists(sPath))
                    {
                        continue;
                    }

                    try
                    {
                        using (Bitmap bmpTexture = new Bitmap(sPath))
                        {
                            m_dicTextures[sPath] = LoadTexture(bmpTexture);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogEx.Log(ex.ToString());
                    }
                }
            }
        }

        protected bool IsTextureAvailable(string i_sTexturePath)
        {
            return !string.IsNullOrEmpty(i_sTexturePath) && m_dicTextures.ContainsKey(i_sTexturePath);
        }

        /// <summary>
        /// Binds the texture of the file, or with null draws untextured.
        /// </summary>
        protected void BindTexture(string i_sTexturePath)
        {
            if (i_sTexturePath == null || !m_dicTextures.ContainsKey(i_sTexturePath))
            {
                GL.glDisable(GL.GL_TEXTURE_2D);
                return;
            }

            GL.glEnable(GL.GL_TEXTURE_2D);
            GL.glBindTexture(GL.GL_TEXTURE_2D, m_dicTextures[i_sTexturePath]);
        }

        /// <summary>
        /// Uploads a bitmap as a texture, its bottom row at t = 0, scaled to power-of-two sides
        /// within the driver's limit. Returns the texture id.
        /// </summary>
        protected uint LoadTexture(Bitmap i_bmpTexture)
        {
            int nWidth = GetTextureSide(i_bmpTexture.Width);
            int nHeight = GetTextureSide(i_bmpTexture.Height);

            uint[] arrTexture = new uint[1];
            GL.glGenTextures(1, arrTexture);
            GL.glBindTexture(GL.GL_TEXTURE_2D, arrTexture[0]);
            GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MIN_FILTER, GL.GL_LINEAR);
            GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MAG_FILTER, GL.GL_LINEAR);

            using (Bitmap bmpScaled = new Bitmap(nWidth, nHeight, PixelFormat.Format32bppArgb))
            {
                using (Graphics oGraphics = Graphics.FromImage(bmpScaled))
                {
                    oGraphics.DrawImage(i_bmpTexture, 0, 0, nWidth, nHeight);
                }
                BitmapData oData = bmpScaled.LockBits(new Rectangle(0, 0, nWidth, nHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] arrPixels = new byte[nWidth * nHeight * 4];
                Marshal.Copy(oData.Scan0, arrPixels, 0, arrPixels.Length);
                arrPixels = FlipRows(arrPixels, nWidth * 4);
                GCHandle hPixels = GCHandle.Alloc(arrPixels, GCHandleType.Pinned);
                GL.glTexImage2D(GL.GL_TEXTURE_2D, 0, GL.GL_RGBA, nWidth, nHeight, 0, GL.GL_BGRA, GL.GL_UNSIGNED_BYTE, hPixels.AddrOfPinnedObject());
                hPixels.Free();
                bmpScaled.UnlockBits(oData);
            }
            return arrTexture[0];
        }

        protected void DeleteTexture(uint i_uiTexture)
        {
            GL.glDeleteTextures(1, new uint[] { i_uiTexture });
        }

        #endregion

        #region Méthodes privées

        private void ApplyLightning()
        {
            if (m_bLightning)
            {
                GL.glEnable(GL.GL_LIGHTING);
            }
            else
            {
                GL.glDisable(GL.GL_LIGHTING);
            }
        }

        private void SetProjection()
        {
            int nWidth = Math.Max(ClientSize.Width, 1);
            int nHeight = Math.Max(ClientSize.Height, 1);

            GL.glViewport(0, 0, nWidth, nHeight);
            GL.glMatrixMode(GL.GL_PROJECTION);
            GL.glLoadIdentity();
            double dNear = 0.1;
            double dTop = dNear * Math.Tan(def_dFieldOfViewY * Math.PI / 360.0);
            double dRight = dTop * nWidth / nHeight;
            GL.glFrustum(-dRight, dRight, -dTop, dTop, dNear, 100.0);
            GL.glMatrixMode(GL.GL_MODELVIEW);
        }

        private void DeleteTextures()
        {
            foreach (uint uiTexture in m_dicTextures.Values)
            {
                DeleteTexture(uiTexture);
            }
            m_dicTextures.Clear();
        }

        /// <summary>
        /// The smallest power of two that holds the side, at most the driver's limit.
        /// </summary>
        private static int GetTextureSide(int i_nSide)
        {
            int nSide = 1;
            while (nSide < i_nSide && nSide < sp_nMaxTextureSize)
            {
                nSide *= 2;
            }
            return nSide;
        }

        /// <summary>
        /// Reads the back buffer into an opaque bitmap, top row first.
        /// </summary>
        private Bitmap ReadFrame()
        {
            int nWidth = Math.Max(ClientSize.Width, 1);
            int nHeight = Math.Max(ClientSize.Height, 1);

            byte[] arrPixels = new byte[nWidth * nHeight * 4];
            GCHandle hPixels = GCHandle.Alloc(arrPixels, GCHandleType.Pinned);
            GL.glReadPixels(0, 0, nWidth, nHeight, GL.GL_BGRA, GL.GL_UNSIGNED_BYTE, hPixels.AddrOfPinnedObject());
            hPixels.Free();

            // The background is cleared with alpha 0: the picture is made opaque.
            for (int i = 3; i < arrPixels.Length; i += 4)
            {
                arrPixels[i] = 255;
            }

            Bitmap bmpFrame = new Bitmap(nWidth, nHeight, PixelFormat.Format32bppArgb);
            BitmapData oData = bmpFrame.LockBits(new Rectangle(0, 0, nWidth, nHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(FlipRows(arrPixels, nWidth * 4), 0, oData.Scan0, arrPixels.Length);
            bmpFrame.UnlockBits(oData);
            return bmpFrame;
        }

        /// <summary>
        /// The rows in reverse order: OpenGL's first row is the bottom one, a bitmap's the top one.
        /// </summary>
        private static byte[] FlipRows(byte[] i_arrPixels, int i_nStride)
        {
            byte[] arrFlipped = new byte[i_arrPixels.Length];
            int nRows = i_arrPixels.Length / i_nStride;
            for (int nRow = 0; nRow < nRows; nRow++)
            {
                Buffer.BlockCopy(i_arrPixels, nRow * i_nStride, arrFlipped, (nRows - 1 - nRow) * i_nStride, i_nStride);
            }
            return arrFlipped;
        }

        #endregion
    }
}
