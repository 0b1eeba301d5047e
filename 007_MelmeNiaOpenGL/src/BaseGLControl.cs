using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MelmeNia.Core;


namespace MelmeNia.OpenGL
{
  /// <summary>
  /// A control that owns an OpenGL context on its window. On Windows the context is made through
  /// WGL; under Mono on X11 through GLX (libGL), on the display that Mono's X11 driver opened, with
  /// the control's handle as the X drawable. InitGL runs once the context exists, ClearGL before it
  /// is released. The uint p_hDC / p_hRC are the WGL handles, or under GLX ids into a table of the
  /// 64-bit drawable and context pointers.
  /// </summary>
  public class BaseGLControl : UserControl
  {
    #region GLX interop

    private const int GLX_RGBA           = 4;
    private const int GLX_DOUBLEBUFFER   = 5;
    private const int GLX_RED_SIZE       = 8;
    private const int GLX_GREEN_SIZE     = 9;
    private const int GLX_BLUE_SIZE      = 10;
    private const int GLX_DEPTH_SIZE     = 12;
    private const int GLX_SAMPLE_BUFFERS = 100000;
    private const int GLX_SAMPLES        = 100001;

    [DllImport("libGL.so.1")] private static extern IntPtr glXChooseVisual(IntPtr dpy, int screen, int[] attribList);
    [DllImport("libGL.so.1")] private static extern IntPtr glXCreateContext(IntPtr dpy, IntPtr vis, IntPtr shareList, bool direct);
    [DllImport("libGL.so.1")] private static extern bool   glXMakeCurrent(IntPtr dpy, IntPtr drawable, IntPtr ctx);
    [DllImport("libGL.so.1")] private static extern void   glXSwapBuffers(IntPtr dpy, IntPtr drawable);
    [DllImport("libGL.so.1")] private static extern void   glXDestroyContext(IntPtr dpy, IntPtr ctx);
    [DllImport("libX11.so.6")] private static extern int   XFree(IntPtr data);

    #endregion

    #region Static fields

    private static readonly int[] sm_arrMultisamplingFactors = { 2, 4, 6, 8, 16 };

    // Before any context has asked the driver, 2048 keeps every texture quality selectable.
    private static int            sm_nMaxTextureSize          = 2048;
    private static bool           sm_bDriverQueried           = false;
    private static List<int>      sm_liAvailableFactors       = new List<int>();
    private static int            sm_nMultisamplingFactor     = 0;

    private static IntPtr         sm_pDisplay                 = IntPtr.Zero;
    private static int            sm_nScreen                  = 0;
    private static Dictionary<uint, IntPtr> sm_dicGLXHandles  = new Dictionary<uint, IntPtr>();
    private static uint           sm_uiLastGLXHandleId        = 0;

    #endregion

    #region Fields

    private uint  m_hDC                 = 0;
    private uint  m_hRC                 = 0;
    private bool  m_bGLX                = false;
    private bool  m_bOpenGLInitialized  = false;

    #endregion

    #region Static properties and methods

    /// <summary>Largest texture side the driver takes (2048 until a context has been made).</summary>
    public static int   sp_nMaxTextureSize          { get { return sm_nMaxTextureSize; } }

    /// <summary>Whether the driver offers any multisampled format.</summary>
    public static bool  sp_bMultisamplingAvailable  { get { return sm_liAvailableFactors.Count > 0; } }

    /// <summary>0 (no multisampling) is always available.</summary>
    public static bool  IsMultisamplingFactorAvailable(int i_nFactor)
    {
      return i_nFactor == 0 || sm_liAvailableFactors.Contains(i_nFactor);
    }

    /// <summary>Used by the contexts made from now on; a window keeps the format it was given.</summary>
    public static void  SetMultisamplingFactor(int i_nFactor)
    {
      sm_nMultisamplingFactor = i_nFactor;
    }

    #endregion

    #region Properties

    protected uint  p_hDC                 { get { return m_hDC; } }
    protected uint  p_hRC                 { get { return m_hRC; } }
    protected bool  p_bOpenGLInitialized  { get { return m_bOpenGLInitialized; } }

    #endregion

    #region Constructor

    public BaseGLControl()
    {
      // OpenGL paints the whole window: no background erase and no GDI double buffer over it.
      SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, false);
    }

    #endregion

    #region Protected methods

    /// <summary>Called with the new context current.</summary>
    protected virtual void InitGL()
    {
    }

    /// <summary>Called with the context current, just before it is released.</summary>
    protected virtual void ClearGL()
    {
    }

    /// <summary>Makes this control's context current on the calling thread.</summary>
    protected virtual bool MakeCurrentGL()
    {
      if (m_hDC == 0 || m_hRC == 0)
        return false;
      if (m_bGLX)
        return glXMakeCurrent(sm_pDisplay, sm_dicGLXHandles[m_hDC], sm_dicGLXHandles[m_hRC]);
      return WGL.wglMakeCurrent(m_hDC, m_hRC) != 0;
    }

    /// <summary>Shows the frame drawn into the back buffer.</summary>
    protected virtual void SwapBuffersGL()
    {
      if (m_hDC == 0 || m_hRC == 0)
        return;
      if (m_bGLX)
        glXSwapBuffers(sm_pDisplay, sm_dicGLXHandles[m_hDC]);
      else
        WGL.wglSwapBuffers(m_hDC);
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      try
      {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
          CreateContextWGL();
        else
          CreateContextGLX();
      }
      catch (Exception ex)
      {
        // No OpenGL here: the view stays blank (its OnPaint returns while p_hRC is 0).
        LogEx.Log(ex.ToString());
        m_hDC = m_hRC = 0;
      }

      if (m_hRC != 0 && MakeCurrentGL())
      {
        QueryDriver();
        if (sm_nMultisamplingFactor > 0)
          GL.glEnable(GL.GL_MULTISAMPLE);
        InitGL();
        m_bOpenGLInitialized = true;
      }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      if (m_hRC != 0)
      {
        if (MakeCurrentGL())
          ClearGL();
        m_bOpenGLInitialized = false;

        if (m_bGLX)
        {
          glXMakeCurrent(sm_pDisplay, IntPtr.Zero, IntPtr.Zero);
          glXDestroyContext(sm_pDisplay, sm_dicGLXHandles[m_hRC]);
          sm_dicGLXHandles.Remove(m_hDC);
          sm_dicGLXHandles.Remove(m_hRC);
        }
        else
        {
          WGL.wglMakeCurrent(0, 0);
          WGL.wglDeleteContext(m_hRC);
          WGL.ReleaseDC((uint)Handle, m_hDC);
        }
        m_hDC = m_hRC = 0;
      }

      base.OnHandleDestroyed(e);
    }

    #endregion

    #region Private methods

    private void CreateContextWGL()
    {
      m_hDC = WGL.GetDC((uint)Handle);

      WGL.PIXELFORMATDESCRIPTOR pfd = new WGL.PIXELFORMATDESCRIPTOR();
      WGL.ZeroPixelDescriptor(ref pfd);
      pfd.nVersion    = 1;
      pfd.dwFlags     = WGL.PFD_DRAW_TO_WINDOW | WGL.PFD_SUPPORT_OPENGL | WGL.PFD_DOUBLEBUFFER;
      pfd.iPixelType  = (byte)WGL.PFD_TYPE_RGBA;
      pfd.cColorBits  = 32;
      pfd.cDepthBits  = 16;
      pfd.iLayerType  = (byte)WGL.PFD_MAIN_PLANE;

      // The ARB look-up needs a current context: one of an earlier view, if any is still current.
      int[] arrFormats  = new int[1];
      uint[] arrCount   = new uint[1];
      int nFormat       = 0;
      if (sm_nMultisamplingFactor > 0 && WGL.wglChoosePixelFormatARB(m_hDC, GetARBAttributes(sm_nMultisamplingFactor),
        new float[] { 0f }, 1, arrFormats, arrCount) && arrCount[0] > 0)
        nFormat = arrFormats[0];
      if (nFormat == 0)
        nFormat = WGL.ChoosePixelFormat(m_hDC, ref pfd);

      WGL.SetPixelFormat(m_hDC, nFormat, ref pfd);
      m_hRC = WGL.wglCreateContext(m_hDC);
    }

    private static int[] GetARBAttributes(int i_nFactor)
    {
      return new int[] {
        (int)WGL.WGL_DRAW_TO_WINDOW_ARB, 1, (int)WGL.WGL_SUPPORT_OPENGL_ARB, 1, (int)WGL.WGL_DOUBLE_BUFFER_ARB, 1,
        (int)WGL.WGL_COLOR_BITS_ARB, 24, (int)WGL.WGL_DEPTH_BITS_ARB, 16,
        (int)WGL.WGL_SAMPLE_BUFFERS_ARB, 1, (int)WGL.WGL_SAMPLES_ARB, i_nFactor, 0 };
    }

    private void CreateContextGLX()
    {
      if (sm_pDisplay == IntPtr.Zero)
      {
        // Mono's X11 driver keeps its display connection and screen in private statics.
        Type tXplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
        if (tXplat == null)
          return;
        sm_pDisplay = (IntPtr)tXplat.GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        sm_nScreen  = (int)tXplat.GetField("ScreenNo", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
      }

      IntPtr pVisual = ChooseVisualGLX(sm_nMultisamplingFactor);
      if (pVisual == IntPtr.Zero)
        pVisual = ChooseVisualGLX(0);
      if (pVisual == IntPtr.Zero)
        return;

      IntPtr pContext = glXCreateContext(sm_pDisplay, pVisual, IntPtr.Zero, true);
      XFree(pVisual);
      if (pContext == IntPtr.Zero)
        return;

      m_bGLX  = true;
      m_hDC   = ++sm_uiLastGLXHandleId;
      sm_dicGLXHandles[m_hDC] = Handle;
      m_hRC   = ++sm_uiLastGLXHandleId;
      sm_dicGLXHandles[m_hRC] = pContext;
    }

    private static IntPtr ChooseVisualGLX(int i_nFactor)
    {
      List<int> liAttributes = new List<int> { GLX_RGBA, GLX_DOUBLEBUFFER, GLX_RED_SIZE, 1, GLX_GREEN_SIZE, 1,
        GLX_BLUE_SIZE, 1, GLX_DEPTH_SIZE, 16 };
      if (i_nFactor > 0)
        liAttributes.AddRange(new int[] { GLX_SAMPLE_BUFFERS, 1, GLX_SAMPLES, i_nFactor });
      liAttributes.Add(0);
      return glXChooseVisual(sm_pDisplay, sm_nScreen, liAttributes.ToArray());
    }

    /// <summary>Asks the driver, once, for its texture limit and its multisampling factors.</summary>
    private void QueryDriver()
    {
      if (sm_bDriverQueried)
        return;
      sm_bDriverQueried = true;

      int[] arrValue = new int[1];
      GL.glGetIntegerv(GL.GL_MAX_TEXTURE_SIZE, arrValue);
      if (arrValue[0] > 0)
        sm_nMaxTextureSize = arrValue[0];

      bool bARB = !m_bGLX && WGL.wglGetExtensionsStringARB(m_hDC).Contains("WGL_ARB_multisample");
      foreach (int nFactor in sm_arrMultisamplingFactors)
      {
        bool bAvailable = false;
        if (m_bGLX)
        {
          IntPtr pVisual = ChooseVisualGLX(nFactor);
          bAvailable = pVisual != IntPtr.Zero;
          if (bAvailable)
            XFree(pVisual);
        }
        else if (bARB)
        {
          int[] arrFormats  = new int[1];
          uint[] arrCount   = new uint[1];
          bAvailable = WGL.wglChoosePixelFormatARB(m_hDC, GetARBAttributes(nFactor), new float[] { 0f }, 1, arrFormats, arrCount)
            && arrCount[0] > 0;
        }
        if (bAvailable)
          sm_liAvailableFactors.Add(nFactor);
      }
    }

    #endregion
  }
}
