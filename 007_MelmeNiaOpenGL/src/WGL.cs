/*
 * Exposes the Win32 user32, gdi32 and opengl32 calls, the pixel format structure and the constants
 * needed to set up an OpenGL context on a window device context. Handles travel as uint values
 * between GetDC, the pixel format calls, wglCreateContext and wglMakeCurrent. The two ARB
 * extension functions are not exported directly; they are looked up at run time through
 * wglGetProcAddress, turned into delegates, and return an empty string or false when the lookup or
 * call fails.
 */
using System;
using System.Runtime.InteropServices;
using MelmeNia.Core;


namespace MelmeNia.OpenGL
{
  public class WGL
  {
    /// <summary>
    /// Sequential layout keeps the fields in declaration order so the struct matches the native
    /// PIXELFORMATDESCRIPTOR; the sizes add up to 40 bytes (2+2+4, twenty one-byte fields, then
    /// 3×4).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PIXELFORMATDESCRIPTOR
    {
      public ushort nSize;
      public ushort nVersion;
      public uint   dwFlags;
      public byte   iPixelType;
      public byte   cColorBits;
      public byte   cRedBits;
      public byte   cRedShift;
      public byte   cGreenBits;
      public byte   cGreenShift;
      public byte   cBlueBits;
      public byte   cBlueShift;
      public byte   cAlphaBits;
      public byte   cAlphaShift;
      public byte   cAccumBits;
      public byte   cAccumRedBits;
      public byte   cAccumGreenBits;
      public byte   cAccumBlueBits;
      public byte   cAccumAlphaBits;
      public byte   cDepthBits;
      public byte   cStencilBits;
      public byte   cAuxBuffers;
      public byte   iLayerType;
      public byte   bReserved;
      public uint   dwLayerMask;
      public uint   dwVisibleMask;
      public uint   dwDamageMask;
    }


    //////////////////////////////////////////////////////////////////////
    // extern function declaration
    //////////////////////////////////////////////////////////////////////
    #region Dllimports

    [DllImport("user32", EntryPoint = "GetDC")]         public static extern uint   GetDC(uint hwnd);
    [DllImport("user32", EntryPoint = "ReleaseDC")]     public static extern int    ReleaseDC(uint hwnd, uint dc);

    [DllImport("gdi32", EntryPoint = "ChoosePixelFormat")]  public static extern int ChoosePixelFormat(uint hdc, ref PIXELFORMATDESCRIPTOR p_pfd);
    [DllImport("gdi32", EntryPoint = "SetPixelFormat")]     public static extern uint SetPixelFormat(uint hdc, int iPixelFormat, ref PIXELFORMATDESCRIPTOR p_pfd);

    [DllImport("opengl32", EntryPoint = "wglCreateContext")]      public static extern uint   wglCreateContext(uint hdc);
    [DllImport("opengl32", EntryPoint = "wglMakeCurrent")]        public static extern int    wglMakeCurrent(uint hdc, uint hglrc);
    [DllImport("opengl32", EntryPoint = "wglDeleteContext")]      public static extern int    wglDeleteContext(uint hglrc);
    [DllImport("opengl32", EntryPoint = "wglSwapBuffers")]        public static extern uint   wglSwapBuffers(uint hdc);
    /// <summary>
    /// Returns a zero pointer when the driver does not provide the named function; callers below
    /// check for that before making a delegate.
    /// </summary>
    [DllImport("opengl32", EntryPoint = "wglGetProcAddress")]     public static extern IntPtr wglGetProcAddress(string name);

    #endregion 

    //////////////////////////////////////////////////////////////////////
    // constants
    //////////////////////////////////////////////////////////////////////
    #region Constants

    /* WGL_ARB_multisample */
    public const uint WGL_SAMPLE_BUFFERS_ARB   = 0x2041;
    public const uint WGL_SAMPLES_ARB          = 0x2042;

    public const uint WGL_DRAW_TO_WINDOW_ARB   = 0x2001;
    public const uint WGL_ACCELERATION_ARB     = 0x2003;
    public const uint WGL_SUPPORT_OPENGL_ARB   = 0x2010;
    public const uint WGL_DOUBLE_BUFFER_ARB    = 0x2011;
    public const uint WGL_COLOR_BITS_ARB       = 0x2014;
    public const uint WGL_ALPHA_BITS_ARB       = 0x201B;
    public const uint WGL_DEPTH_BITS_ARB       = 0x2022;
    public const uint WGL_STENCIL_BITS_ARB     = 0x2023;

    /// <summary>
    /// A value for the WGL_ACCELERATION_ARB key, not a key of its own.
    /// </summary>
    public const uint WGL_FULL_ACCELERATION_ARB = 0x2027;


    /* pixel type */
    public const uint PFD_TYPE_RGBA       = 0;
    public const uint PFD_TYPE_COLORINDEX = 1;

    /* layer types */
    public const uint PFD_MAIN_PLANE      = 0;
    public const uint PFD_OVERLAY_PLANE   = 1;
    public const uint PFD_UNDERLAY_PLANE  = 0xFF;

    // Flags for PIXELFORMATDESCRIPTOR.dwFlags
    public const uint PFD_DOUBLEBUFFER           = 0x00000001;
    public const uint PFD_STEREO                 = 0x00000002;
    public const uint PFD_DRAW_TO_WINDOW         = 0x00000004;
    public const uint PFD_DRAW_TO_BITMAP         = 0x00000008;
    public const uint PFD_SUPPORT_GDI            = 0x00000010;
    public const uint PFD_SUPPORT_OPENGL         = 0x00000020;
    public const uint PFD_GENERIC_FORMAT         = 0x00000040;
    public const uint PFD_NEED_PALETTE           = 0x00000080;
    public const uint PFD_NEED_SYSTEM_PALETTE    = 0x00000100;
    public const uint PFD_SWAP_EXCHANGE          = 0x00000200;
    public const uint PFD_SWAP_COPY              = 0x00000400;
    public const uint PFD_SWAP_LAYER_BUFFERS     = 0x00000800;
    public const uint PFD_GENERIC_ACCELERATED    = 0x00001000;
    public const uint PFD_SUPPORT_DIRECTDRAW     = 0x00002000;
    public const uint PFD_DEPTH_DONTCARE         = 0x20000000;
    public const uint PFD_DOUBLEBUFFER_DONTCARE  = 0x40000000;
    public const uint PFD_STEREO_DONTCARE        = 0x80000000;

    #endregion 

    //////////////////////////////////////////////////////////////////////
    // static helper functions
    //////////////////////////////////////////////////////////////////////
    #region Helper_Functions

    //--------------------------------------------------------------------
    public static void  ZeroPixelDescriptor(ref PIXELFORMATDESCRIPTOR pfd)
    {
      // 40 is the struct's byte size computed above; every other field, version included, is set
      // to 0 and must be filled in by the caller before choosing a format.
      pfd.nSize           = 40;
      pfd.nVersion        = 0;
      pfd.dwFlags         = 0;
      pfd.iPixelType      = 0;
      pfd.cColorBits      = 0;
      pfd.cRedBits        = 0;
      pfd.cRedShift       = 0;
      pfd.cGreenBits      = 0;
      pfd.cGreenShift     = 0;
      pfd.cBlueBits       = 0;
      pfd.cBlueShift      = 0;
      pfd.cAlphaBits      = 0;
      pfd.cAlphaShift     = 0;
      pfd.cAccumBits      = 0;
      pfd.cAccumRedBits   = 0;
      pfd.cAccumGreenBits = 0;
      pfd.cAccumBlueBits  = 0;
      pfd.cAccumAlphaBits = 0;
      pfd.cDepthBits      = 0;
      pfd.cStencilBits    = 0;
      pfd.cAuxBuffers     = 0;
      pfd.iLayerType      = 0;
      pfd.bReserved       = 0;
      pfd.dwLayerMask     = 0;
      pfd.dwVisibleMask   = 0;
      pfd.dwDamageMask    = 0;
    }


    //--------------------------------------------------------------------
    public delegate         string DwglGetExtensionsStringARB(uint i_hDC);
    /// <summary>
    /// Returns IntPtr rather than string, so the driver-owned text is copied with PtrToStringAnsi
    /// instead of letting the marshaller take ownership of and free a buffer it did not allocate.
    /// </summary>
    private delegate        IntPtr DwglGetExtensionsStringARBPtr(uint i_hDC);

		/// <summary>
		/// Gives the extension list as one space-separated string, or an empty string if the
		/// function is missing, returns null, or an exception is logged.
		/// </summary>
		public static string wglGetExtensionsStringARB(uint i_hDC)
		{
      try
      {
        IntPtr  wglGetExtentionsFuncAdr     = wglGetProcAddress("wglGetExtensionsStringARB");
        if (wglGetExtentionsFuncAdr        == IntPtr.Zero)
          return string.Empty;

        DwglGetExtensionsStringARBPtr  wglGetExtensionsString  = Marshal.GetDelegateForFunctionPointer(
          wglGetExtentionsFuncAdr, typeof(DwglGetExtensionsStringARBPtr)) as DwglGetExtensionsStringARBPtr;

        if (wglGetExtensionsString == null)
          return string.Empty;

        IntPtr  pExtList                    = wglGetExtensionsString(i_hDC);
        if (pExtList                       == IntPtr.Zero)
          return string.Empty;
        string  sExtList                    = Marshal.PtrToStringAnsi(pExtList);
        return sExtList;
      } 
      catch (Exception e)
      {
        LogEx.Log(e.ToString());
      }
      return string.Empty;
		}


    //--------------------------------------------------------------------
    public delegate bool DwglChoosePixelFormatARB(uint i_hDC, int[] i_pAttribIList, float[] i_pAttribFList, 
      uint i_nMaxFormats, int[] o_pFormats, uint[] o_nNumFormats);

    /// <summary>
    /// The integer and float attribute lists are key/value pairs ending in a zero key; chosen
    /// format indices are written into o_pFormats and their count into the first element of
    /// o_nNumFormats.
    /// </summary>
    public static bool  wglChoosePixelFormatARB(uint i_hDC, int[] i_pAttribIList, float[] i_pAttribFList, 
      uint i_nMaxFormats, int[] o_pFormats, uint[] o_nNumFormats)
    {
      try
      {
        IntPtr  wglChoosePixelFormatFuncAdr     = wglGetProcAddress("wglChoosePixelFormatARB");
        // A missing function returns false just like a failed call by the driver, so the caller
        // cannot tell the two cases apart.
        if (wglChoosePixelFormatFuncAdr         == IntPtr.Zero)
          return false;

        DwglChoosePixelFormatARB  wglChoosePixelFormat  = Marshal.GetDelegateForFunctionPointer(
          wglChoosePixelFormatFuncAdr, typeof(DwglChoosePixelFormatARB)) as DwglChoosePixelFormatARB;

        if (wglChoosePixelFormat == null)
          return false;

        bool bResult  = wglChoosePixelFormat(i_hDC, i_pAttribIList, i_pAttribFList, 
          i_nMaxFormats, o_pFormats, o_nNumFormats);

        return bResult;
      } 
      catch (Exception e)
      {
        LogEx.Log(e.ToString());
      }
      return false;
    }

    #endregion 
  }
}
