using System.Collections.Generic;

using System.Windows.Forms;
using System.ComponentModel;

using MelmeNia.OpenGL;

namespace MelmeNia.Controls
{
    /// <summary>
    /// Visionneuse d'objets à afficher en 3 dimensions.
    /// </summary>
    public class ObjectView3D : BaseView3D
    {
        #region Attributs privés

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.Container m_oComponents = null;

        /// <summary>
        /// Never null. SetObjects replaces it only with a non-null list.
        /// </summary>
        private List<CObject3D> m_liObjects = new List<CObject3D>();  // Liste d'objets à afficher

        /// <summary>
        /// uint.MaxValue means no display list exists.
        /// </summary>
        private uint m_uiObjectsDisplayList = uint.MaxValue;           // Liste d'affichage des objets

        private bool m_bObjectsVisible = true;                         // L'affichage des objets est-il actif ?

        #endregion

        #region Propriétés publiques

        /// <summary>
        /// Objets à afficher.
        /// </summary>
        [Browsable(false)]
        public List<CObject3D> p_liObjects { get { return m_liObjects; } }

        /// <summary>
        /// Affichage des objets actif ou non.
        /// </summary>
        [Browsable(false)]
        public bool p_bObjectsVisible { get { return m_bObjectsVisible; } }

        #endregion

        #region Attributs privés statiques

        /// <summary>
        /// Used as a zero specular RGBA value for materials without specular highlights.
        /// </summary>
        private static readonly float[] s_arrNoSpecular = new float[] { 0f, 0f, 0f, 0f };

        // Affichage auxiliaire des normales
        private static bool s_bDisplayNormalVectors = false;

        #endregion

        #region Propriétés publiques statiques

        /// <summary>
        /// Affichage auxiliaire des normales.
        /// </summary>
        [Browsable(false)]
        public static bool sp_aux_bDisplayNormalVectors { get { return s_bDisplayNormalVectors; } set { s_bDisplayNormalVectors = value; } }

        #endregion

        #region Constructeur

        /// <summary>
        /// Constructeur.
        /// </summary>
        public ObjectView3D()
            : base()
        {
            // Creates m_oComponents, which Dispose releases.
            InitializeComponent();
        }

        #endregion

        #region Méthodes publiques

        /// <summary>
        /// Définit les objets à afficher.
        /// </summary>
        public void SetObjects(List<CObject3D> i_liObjects)
        {
            // Purge des objets
            ClearObjects();

            // Définition des nouveaux objets
            if (i_liObjects != null)
            {
                // A null argument leaves the list that ClearObjects has just emptied, so the view
                // then shows nothing. The previous list has already been emptied and each of its
                // objects cleared before the new list is adopted.
                m_liObjects = i_liObjects;
            }

            // Préparation de la liste d'affichage des objets
            if (p_bOpenGLInitialized)
            {
                // Only done once a context exists. Otherwise InitGL builds the display list from
                // m_liObjects later.
                PrepareObjectsDisplayList();
                // The camera is reset for each new set of objects.
                ResetCamera();
                Invalidate();
            }
        }

        /// <summary>
        /// Active (true) ou désactive (false) l'affichage des objets.
        /// </summary>
        /// <param name="i_bObjectsVisible">Active (si vrai) ou désactive (si faux) l'affichage des objets.</param>
        public void SetObjectsVisibility(bool i_bObjectsVisible)
        {
            // Only the flag changes. The display list is kept and is simply skipped in
            // DisplayObjects.
            m_bObjectsVisible = i_bObjectsVisible;

            // Redraws with the new visibility.
            Invalidate();
        }

        #endregion

        #region Méthodes protégées

        /// <summary>
        /// Définit les paramètres OpenGL et charge les objets.
        /// </summary>
        protected override void InitGL()
        {
            // Initialisations de base
            base.InitGL();

            // Préparation de la liste d'affichage des objets
            PrepareObjectsDisplayList();
        }

        /// <summary>
        /// Nettoie les objets.
        /// </summary>
        protected override void ClearGL()
        {
            // Nettoyage de base
            base.ClearGL();

            // Purge des objets
            ClearObjects();

            // Suppression de la liste d'affichage des objets
            ClearObjectsDisplayList();
        }

        /// <summary>
        /// Evénement de demande de peinture.
        /// </summary>
        /// <param name="e">Arguments de l'événement de demande de dessin.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Si les gestionnaires de contexte d'affichage sont nuls,
            if (p_hDC == 0 || p_hRC == 0)
            {
                // On sort de la méthode
                return;
            }

            // Vers le contexte d'affichage courant
            MakeCurrentGL();

            // On utilise la couleur d'arrière-plan de l'affichage
            GL.glClearColor(m_fBackgroundColorR, m_fBackgroundColorG, m_fBackgroundColorB, 0.0f);

            // On efface les buffers de couleur et de profondeur d'affichage
            GL.glClear(GL.GL_COLOR_BUFFER_BIT | GL.GL_DEPTH_BUFFER_BIT);

            // On réinitialise la matrice Modèle-Vue
            GL.glLoadIdentity();

            // On positionne les objets
            GL.glTranslatef(m_fPosX, m_fPosY, m_fPosZ);
            // The rotations are applied in the order X, then Y, then Z, after the translation.
            // Changing this order changes how the objects are oriented.
            GL.glRotatef(m_fRotX, 1.0f, 0.0f, 0.0f);
            GL.glRotatef(m_fRotY, 0.0f, 1.0f, 0.0f);
            GL.glRotatef(m_fRotZ, 0.0f, 0.0f, 1.0f);

            // On affiche les objets
            DisplayObjects();

            // On vide les buffers OpenGL
            GL.glFlush();

            // On inverse les buffers avant / arrière
            SwapBuffersGL();
        }

        /// <summary>
        /// Affiche la liste d'affichage des objets.
        /// </summary>
        protected void DisplayObjects()
        {
            // uint.MaxValue means no display list has been generated yet, or it has been deleted.
            // Hiding the objects skips the call without rebuilding the list.
            if (this.m_bObjectsVisible && this.m_uiObjectsDisplayList != uint.MaxValue)
            {
                // Appel à la liste d'affichage des objets
                GL.glCallList(this.m_uiObjectsDisplayList);
            }
        }

        /// <summary>
        /// Libère les ressources utilisées par le contrôle.
        /// </summary>
        /// <param name="disposing">Vrai si les ressources gérées doivent être libérées ; faux sinon.</param> 
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (m_oComponents != null)
                {
                    m_oComponents.Dispose();
                }
            }

            // Nettoyage de base
            base.Dispose(disposing);
        }

        /// <summary>
        /// Prépare la liste d'affichage des objets.
        /// </summary>
        protected void PrepareObjectsDisplayList()
        {
            // Mise en place des textures des objets
            LoadObjectsTextures(m_liObjects);

            // Purge de la liste d'affichage des objets
            ClearObjectsDisplayList();

            // Génération d'une liste d'affichage
            m_uiObjectsDisplayList = GL.glGenLists(1);

            // Démarrage de la compilation des commandes
            GL.glNewList(m_uiObjectsDisplayList, GL.GL_COMPILE);

            bool bTransparency = false;
            // Opaque faces are compiled first and transparent ones after, so blended faces are
            // drawn over depth already written by opaque geometry. The second pass runs only if
            // the first pass met at least one face with transparency below 1.
            foreach (ERenderingPhase eRenderingPhase in new ERenderingPhase[] { ERenderingPhase.NOT_TRANSPARENT, ERenderingPhase.TRANSPARENT })
            {
                if (eRenderingPhase == ERenderingPhase.NOT_TRANSPARENT || bTransparency)
                {
                    foreach (CObject3D oObject3D in m_liObjects)
                    {
                        // Reset for each object, so the first drawn face of every object always
                        // sets its material, blend state and texture, even when the previous
                        // object ended with the same material.
                        CMaterial oMaterial = null;

                        // L'orientation des faces n'est pas encore fixée
                        bool bClockWise = true;

                        // Pour toutes les faces du modèle
                        foreach (CFace oFace in oObject3D.p_liFaces)
                        {
                            // S'il s'agit d'une face transparente, et que l'on est dans la phase d'affichage des objets non transparents, on la reporte
                            if (eRenderingPhase == ERenderingPhase.NOT_TRANSPARENT && oFace.m_oMaterial != null && oFace.m_oMaterial.m_fTransparency < 1.0f)
                            {
                                // Marks that the transparent pass is needed. A face is skipped
                                // here and picked up in the second phase.
                                bTransparency = true;
                                continue;
                            }
                            // Sinon, s'il s'agit d'une face non transparente, et que l'on est dans la phase d'affichage des objets transparents
                            else if (eRenderingPhase == ERenderingPhase.TRANSPARENT && (oFace.m_oMaterial == null || oFace.m_oMaterial.m_fTransparency == 1.0f))
                            {
                                // Only a transparency of exactly 1 counts as opaque, so every face
                                // skipped in the first phase is drawn in the second.
                                continue;
                            }

                            // Si l'orientation n'est pas encore fixée,
                            if (bClockWise)
                            {
                                // Si les vertices d'une face sont fournis en sens horaire,
                                if (oObject3D.p_bOrderCW)
                                {
                                    // On utilise l'orientation horaire
                                    GL.glFrontFace(GL.GL_CW);
                                }
                                else
                                {
                                    // On utilise l'orientation trigonométrique directe
                                    GL.glFrontFace(GL.GL_CCW);
                                }

                                // On mémorise que l'orientation est désormais fixée
                                bClockWise = false;
                            }

                            // Si la matière de la face est différente de la précédente, ou qu'il s'agit de la première face, et qu'elle est renseignée,
                            if (oFace.m_oMaterial != null && oFace.m_oMaterial != oMaterial)
                            {
                                // Nouvelle mémoire de la matière
                                oMaterial = oFace.m_oMaterial;

                                // Si la matière contient des informations de transparence,
                                if (oMaterial.m_fTransparency < 1.0f)
                                {
                                    // On active le mélange des couleurs
                                    GL.glEnable(GL.GL_BLEND);
                                    // Standard alpha blending: the result is src * alpha + dst *
                                    // (1 - alpha).
                                    GL.glBlendFunc(GL.GL_SRC_ALPHA, GL.GL_ONE_MINUS_SRC_ALPHA);
                                }
                                else
                                {
                                    // On désactive le mélange des couleurs
                                    GL.glDisable(GL.GL_BLEND);
                                }

                                // Paramétrage du matériau
                                GL.glMaterialfv(GL.GL_FRONT, GL.GL_AMBIENT, oMaterial.m_arrAmbient);
                                GL.glMaterialfv(GL.GL_FRONT, GL.GL_DIFFUSE, oMaterial.m_arrDiffusion);
                                // The current colour is also set to the diffuse colour. This value
                                // is what applies wherever GL_COLOR_MATERIAL is enabled.
                                GL.glColor3fv(oMaterial.m_arrDiffusion);   // Requis au chargement
                                if (oMaterial.m_bSpecularHighlights)
                                {
                                    GL.glMaterialfv(GL.GL_FRONT, GL.GL_SPECULAR, oMaterial.m_arrSpecular);
                                }
                                else
                                {
                                    // An all-zero specular colour turns highlights off. Otherwise
                                    // the specular colour of the previous material would remain.
                                    GL.glMaterialfv(GL.GL_FRONT, GL.GL_SPECULAR, s_arrNoSpecular);
                                }
                                GL.glMaterialf(GL.GL_FRONT, GL.GL_SHININESS, oMaterial.m_fShininess);

                                // Si la texture est disponible,
                                if (IsTextureAvailable(oMaterial.m_sTexturePath))
                                {
                                    // On charge sa texture
                                    BindTexture(oMaterial.m_sTexturePath);
                                }
                                else
                                {
                                    // On retire les textures
                                    BindTexture(null);
                                }
                            }

                            // Si la face est un triangle,
                            if (oFace.m_liFaceVertices.Count == 3)
                            {
                                // The primitive type follows the vertex count: 3 gives a triangle,
                                // 4 gives a quad, and any other count gives a single convex
                                // polygon.
                                GL.glBegin(GL.GL_TRIANGLES);
                            }
                            // Si la face est un quadrilatère,
                            else if (oFace.m_liFaceVertices.Count == 4)
                            {
                                GL.glBegin(GL.GL_QUADS);
                            }
                            // Si la face est un polygone quelconque,
                            else
                            {
                                GL.glBegin(GL.GL_POLYGON);
                            }

                            // L'ordre est :
                            // - vecteur normal,
                            // - coordonnées de texture,
                            // - sommet.
                            foreach (CFaceVertex oFaceVertex in oFace.m_liFaceVertices)
                            {
                                // The normal and texture coordinate have to be set before
                                // glVertex3f, because the vertex takes whatever values are
                                // current. When a vertex has no normal or texture coordinate, the
                                // last one set, which may come from an earlier face, is used.
                                if (oFaceVertex.m_oNormalVector != null)
                                {
                                    GL.glNormal3f(oFaceVertex.m_oNormalVector.m_fI, oFaceVertex.m_oNormalVector.m_fJ, oFaceVertex.m_oNormalVector.m_fK);
                                }
                                if (oFaceVertex.m_oTextureVertex != null)
                                {
                                    GL.glTexCoord2f(oFaceVertex.m_oTextureVertex.m_fU, oFaceVertex.m_oTextureVertex.m_fV);
                                }
                                // A vertex without geometry emits nothing, so the face gets fewer
                                // vertices than the primitive type chosen above expects.
                                if (oFaceVertex.m_oGeometricVertex != null)
                                {
                                    GL.glVertex3f(oFaceVertex.m_oGeometricVertex.m_fX, oFaceVertex.m_oGeometricVertex.m_fY, oFaceVertex.m_oGeometricVertex.m_fZ);
                                }
                            }

                            // Fin de l'affichage du polygone
                            GL.glEnd();

                            // Si les normales doivent être affichées,
                            if (s_bDisplayNormalVectors)
                            {
                                // Activation de la couleur de matériau
                                GL.glEnable(GL.GL_COLOR_MATERIAL);
                                // GL_COLOR_MATERIAL is enabled first so that this red colour shows
                                // on the lines under lighting.
                                GL.glColor3f(1.0f, 0.0f, 0.0f);

                                // Dessin d'une ligne par normale
                                GL.glBegin(GL.GL_LINES);
                                foreach (CFaceVertex oFaceVertex in oFace.m_liFaceVertices)
                                {
                                    // Vertices that have no normal or no position get no line.
                                    if (oFaceVertex.m_oGeometricVertex != null && oFaceVertex.m_oNormalVector != null)
                                    {
                                        GL.glVertex3f(oFaceVertex.m_oGeometricVertex.m_fX, oFaceVertex.m_oGeometricVertex.m_fY, oFaceVertex.m_oGeometricVertex.m_fZ);
                                        // Each line runs from the vertex along its normal scaled
                                        // by 1/20. A unit normal (0, 0, 1) at (1, 2, 3) ends at
                                        // (1, 2, 3.05).
                                        GL.glVertex3f(oFaceVertex.m_oGeometricVertex.m_fX + oFaceVertex.m_oNormalVector.m_fI / 20.0f,
                                            oFaceVertex.m_oGeometricVertex.m_fY + oFaceVertex.m_oNormalVector.m_fJ / 20.0f,
                                            oFaceVertex.m_oGeometricVertex.m_fZ + oFaceVertex.m_oNormalVector.m_fK / 20.0f);
                                    }
                                }
                                // The normal lines are compiled into the same display list, so
                                // changing sp_aux_bDisplayNormalVectors has an effect only after
                                // the list is rebuilt.
                                GL.glEnd();

                                // Désactivation de la couleur de matériau
                                GL.glDisable(GL.GL_COLOR_MATERIAL);
                            }
                        }
                    }
                }
            }

            // Fin de la compilation
            GL.glEndList();
        }

        /// <summary>
        /// Nettoie la liste d'affichage des objets.
        /// </summary>
        protected void ClearObjectsDisplayList()
        {
            // Si la liste d'affichage des objets est initialisée, on la purge
            if (m_uiObjectsDisplayList != uint.MaxValue)
            {
                // Frees the GL list and restores the uint.MaxValue sentinel, so repeated calls,
                // such as the one in ClearGL after PrepareObjectsDisplayList, do nothing more.
                GL.glDeleteLists(m_uiObjectsDisplayList, 1);
                m_uiObjectsDisplayList = uint.MaxValue;
            }
        }

        /// <summary>
        /// Purge les objets.
        /// </summary>
        protected void ClearObjects()
        {
            // Each object is cleared before the list itself is emptied. Because SetObjects calls
            // this method first, passing it the list already held here empties that list.
            foreach (CObject3D oObject3D in m_liObjects)
            {
                oObject3D.Clear();
            }

            m_liObjects.Clear();
        }

        #endregion

        #region Composants Visual Studio

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_oComponents = new System.ComponentModel.Container();
        }

        #endregion
    }
}
