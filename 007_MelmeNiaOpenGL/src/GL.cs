/*
 * Declares, as static P/Invoke externs with no logic of their own, the OpenGL 1.x functions and
 * enum values that the 3D views call directly. Each call acts on whatever context is current on
 * the calling thread, so callers first make their context current (BaseGLControl.MakeCurrentGL).
 * The constants carry the values of the OpenGL headers. Array parameters such as data, param, v
 * and textures are marshalled as pointers to their first element, so they must already be as long
 * as the call needs.
 */
using System;
using System.Runtime.InteropServices;


namespace MelmeNia.OpenGL
{
  /// <summary>
  /// OpenGL 1.x entry points and constants used by the 3D views. Under Mono the library name
  /// "opengl32" is mapped to libGL.so.1 (MelmeNia.OpenGL.dll.config, App.config).
  /// </summary>
  public static class GL
  {
    #region Dllimports

    [DllImport("opengl32")] public static extern void   glClearColor(float red, float green, float blue, float alpha);
    /// <summary>
    /// mask is a bit set, so both buffers can be cleared in one call with GL_COLOR_BUFFER_BIT |
    /// GL_DEPTH_BUFFER_BIT (0x4000 | 0x0100 = 0x4100).
    /// </summary>
    [DllImport("opengl32")] public static extern void   glClear(uint mask);
    [DllImport("opengl32")] public static extern void   glFlush();
    [DllImport("opengl32")] public static extern void   glLoadIdentity();
    [DllImport("opengl32")] public static extern void   glTranslatef(float x, float y, float z);
    [DllImport("opengl32")] public static extern void   glRotatef(float angle, float x, float y, float z);
    [DllImport("opengl32")] public static extern void   glMatrixMode(uint mode);
    /// <summary>
    /// zNear and zFar must both be positive for a perspective frustum.
    /// </summary>
    [DllImport("opengl32")] public static extern void   glFrustum(double left, double right, double bottom, double top, double zNear, double zFar);
    [DllImport("opengl32")] public static extern void   glViewport(int x, int y, int width, int height);

    [DllImport("opengl32")] public static extern void   glCallList(uint list);
    /// <summary>
    /// Returns the first of range consecutive list names, or 0 if it cannot allocate them;
    /// glNewList with GL_COMPILE records the commands up to glEndList without running them.
    /// </summary>
    [DllImport("opengl32")] public static extern uint   glGenLists(int range);
    [DllImport("opengl32")] public static extern void   glNewList(uint list, uint mode);
    [DllImport("opengl32")] public static extern void   glEndList();
    [DllImport("opengl32")] public static extern void   glDeleteLists(uint list, int range);

    [DllImport("opengl32")] public static extern void   glEnable(uint cap);
    [DllImport("opengl32")] public static extern void   glDisable(uint cap);
    [DllImport("opengl32")] public static extern void   glFrontFace(uint mode);
    [DllImport("opengl32")] public static extern void   glBlendFunc(uint sfactor, uint dfactor);
    [DllImport("opengl32")] public static extern void   glAlphaFunc(uint func, float reference);
    [DllImport("opengl32")] public static extern void   glPolygonMode(uint face, uint mode);
    [DllImport("opengl32")] public static extern void   glShadeModel(uint mode);
    /// <summary>
    /// data must hold every value pname returns; BaseGLControl.QueryDriver passes a one-element
    /// array for GL_MAX_TEXTURE_SIZE.
    /// </summary>
    [DllImport("opengl32")] public static extern void   glGetIntegerv(uint pname, int[] data);
    /// <summary>
    /// GL_PACK_ALIGNMENT sets the row padding for glReadPixels and GL_UNPACK_ALIGNMENT sets it for
    /// glTexImage2D; both start at 4.
    /// </summary>
    [DllImport("opengl32")] public static extern void   glPixelStorei(uint pname, int param);

    [DllImport("opengl32")] public static extern void   glLightfv(uint light, uint pname, float[] param);
    [DllImport("opengl32")] public static extern void   glMaterialfv(uint face, uint pname, float[] param);
    [DllImport("opengl32")] public static extern void   glMaterialf(uint face, uint pname, float param);
    [DllImport("opengl32")] public static extern void   glColor3fv(float[] v);
    [DllImport("opengl32")] public static extern void   glColor3f(float red, float green, float blue);

    /// <summary>
    /// Only vertex-level calls belong between glBegin and glEnd. glNormal3f and glTexCoord2f set
    /// current values that the next glVertex3f takes, so they come before that vertex.
    /// </summary>
    [DllImport("opengl32")] public static extern void   glBegin(uint mode);
    [DllImport("opengl32")] public static extern void   glEnd();
    [DllImport("opengl32")] public static extern void   glNormal3f(float nx, float ny, float nz);
    [DllImport("opengl32")] public static extern void   glTexCoord2f(float s, float t);
    [DllImport("opengl32")] public static extern void   glVertex3f(float x, float y, float z);

    /// <summary>
    /// textures must have at least n elements; each one receives a new texture name.
    /// </summary>
    [DllImport("opengl32")] public static extern void   glGenTextures(int n, uint[] textures);
    [DllImport("opengl32")] public static extern void   glDeleteTextures(int n, uint[] textures);
    [DllImport("opengl32")] public static extern void   glBindTexture(uint target, uint texture);
    [DllImport("opengl32")] public static extern void   glTexParameteri(uint target, uint pname, int param);
    /// <summary>
    /// pixels points to unmanaged or pinned memory. Width and height must not exceed
    /// GL_MAX_TEXTURE_SIZE (BaseGLControl.sp_nMaxTextureSize).
    /// </summary>
    [DllImport("opengl32")] public static extern void   glTexImage2D(uint target, int level, int internalformat, int width, int height, int border, uint format, uint type, IntPtr pixels);
    /// <summary>
    /// Rows are written bottom-up from the lower-left corner. With GL_BGRA and GL_UNSIGNED_BYTE
    /// each pixel takes 4 bytes, so a 100x50 read needs 20000 bytes at pixels.
    /// </summary>
    [DllImport("opengl32")] public static extern void   glReadPixels(int x, int y, int width, int height, uint format, uint type, IntPtr pixels);

    #endregion

    #region Constants

    public const uint GL_COLOR_BUFFER_BIT     = 0x4000;
    public const uint GL_DEPTH_BUFFER_BIT     = 0x0100;
    public const uint GL_COMPILE              = 0x1300;

    public const uint GL_LINES                = 0x0001;
    public const uint GL_TRIANGLES            = 0x0004;
    public const uint GL_QUADS                = 0x0007;
    public const uint GL_POLYGON              = 0x0009;

    public const uint GL_CW                   = 0x0900;
    public const uint GL_CCW                  = 0x0901;
    public const uint GL_FRONT                = 0x0404;
    public const uint GL_FRONT_AND_BACK       = 0x0408;
    public const uint GL_LINE                 = 0x1B01;
    public const uint GL_FILL                 = 0x1B02;
    public const uint GL_SMOOTH               = 0x1D01;
    public const uint GL_GREATER              = 0x0204;

    public const uint GL_BLEND                = 0x0BE2;
    public const uint GL_SRC_ALPHA            = 0x0302;
    public const uint GL_ONE_MINUS_SRC_ALPHA  = 0x0303;
    public const uint GL_ALPHA_TEST           = 0x0BC0;
    public const uint GL_DEPTH_TEST           = 0x0B71;
    public const uint GL_CULL_FACE            = 0x0B44;
    /// <summary>
    /// BaseGLControl enables this when its multisampling factor is above 0. It only has an effect
    /// if the context's format has sample buffers.
    /// </summary>
    public const uint GL_MULTISAMPLE          = 0x809D;

    public const uint GL_LIGHTING             = 0x0B50;
    /// <summary>
    /// Shares 0x4000 with GL_COLOR_BUFFER_BIT without conflict, because the two go to different
    /// parameters. Further lights are GL_LIGHT0 + i.
    /// </summary>
    public const uint GL_LIGHT0               = 0x4000;
    public const uint GL_POSITION             = 0x1203;
    public const uint GL_AMBIENT              = 0x1200;
    public const uint GL_DIFFUSE              = 0x1201;
    public const uint GL_SPECULAR             = 0x1202;
    public const uint GL_SHININESS            = 0x1601;
    public const uint GL_COLOR_MATERIAL       = 0x0B57;

    public const uint GL_MODELVIEW            = 0x1700;
    public const uint GL_PROJECTION           = 0x1701;

    public const uint GL_TEXTURE_2D           = 0x0DE1;
    public const uint GL_TEXTURE_MAG_FILTER   = 0x2800;
    public const uint GL_TEXTURE_MIN_FILTER   = 0x2801;
    /// <summary>
    /// Typed int, not uint, because glTexParameteri's param and glTexImage2D's internalformat are
    /// int.
    /// </summary>
    public const int  GL_LINEAR               = 0x2601;
    public const int  GL_RGBA                 = 0x1908;
    /// <summary>
    /// Matches the in-memory byte order (B, G, R, A) of 32-bit ARGB GDI+ bitmaps on little-endian
    /// machines.
    /// </summary>
    public const uint GL_BGRA                 = 0x80E1;
    public const uint GL_UNSIGNED_BYTE        = 0x1401;
    public const uint GL_PACK_ALIGNMENT       = 0x0D05;
    public const uint GL_UNPACK_ALIGNMENT     = 0x0CF5;
    public const uint GL_MAX_TEXTURE_SIZE     = 0x0D33;

    #endregion
  }
}
