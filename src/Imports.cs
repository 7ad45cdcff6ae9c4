/*
 * Binds OpenGL entry points in opengl32.dll to static C# methods, each named after its gl function
 * without the gl prefix. ExactSpelling makes the runtime look up only that exact export name.
 * Enum-like arguments such as targets, modes and capabilities are plain int values, so callers
 * pass the numeric OpenGL constants. Pointer arguments are IntPtr, so callers must supply memory
 * that stays valid for the call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace CSharpOpenGL
{
  // This class provides definitions for signatures imported from opengl32.dll.
  // API details: http://www.opengl.org/sdk/docs/man/

  // Using the [SuppressUnmanagedCodeSecurity] attributes are only safe here as
  // no security exploits are expected - many of the following methods doesn't
  // even do pointer dereference. Whenever a method does dereference a pointer
  // make sure to but the method in an unsafe context and avoid using the
  // [SuppressUnmanagedCodeSecurity] attribute.
  // To gain some performance [SuppressUnmanagedCodeSecurity] is to be preferred
  // over [DllImport].
  class Imports
  {
      [DllImport("opengl32.dll", EntryPoint = "glAlphaFunc", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void AlphaFunc(int func, float @ref);

      /// <summary>
      /// Begin opens a primitive batch that must be closed by End before most other GL state calls
      /// are valid.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glBegin", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void Begin(int mode);

      [DllImport("opengl32.dll", EntryPoint = "glBindTexture", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void BindTexture(int target, int texture);

      [DllImport("opengl32.dll", EntryPoint = "glBlendFunc", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void BlendFunc(int sfactor, int dfactor);

      [DllImport("opengl32.dll", EntryPoint = "glColor4d", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void Color4d(double red, double green, double blue, 
	                                    double alpha);

      /// <summary>
      /// flag is a GL boolean passed as int: 0 turns depth-buffer writes off, any nonzero value
      /// turns them on.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glDepthMask", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void DepthMask(int flag);

      [DllImport("opengl32.dll", EntryPoint = "glDisable", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void Disable(int cap);

      [DllImport("opengl32.dll", EntryPoint = "glEnable", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void Enable(int cap);

      [DllImport("opengl32.dll", EntryPoint = "glEnd", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void End();

      /// <summary>
      /// textures must point to writable room for n ints, into which GL writes the generated
      /// texture names.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glGenTextures", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void GenTextures(int n, IntPtr textures);

      /// <summary>
      /// params must point to enough floats for the value pname returns; a single-value query needs
      /// one.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glGetFloatv", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void GetFloatv(int pname, IntPtr @params);

      [DllImport("opengl32.dll", EntryPoint = "glPointParameterf", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void PointParameterf(int pname, float param);

      [DllImport("opengl32.dll", EntryPoint = "glPointSize", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void PointSize(float size);

      /// <summary>
      /// PopAttrib restores the state saved by the most recent PushAttrib, so the two calls must be
      /// paired.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glPopAttrib", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void PopAttrib();

      [DllImport("opengl32.dll", EntryPoint = "glPushAttrib", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void PushAttrib(int mask);

      [DllImport("opengl32.dll", EntryPoint = "glTexEnvf", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void TexEnvf(int target, int pname, float param);

      /// <summary>
      /// pixels must hold width times height pixels in format and type; for example 16 by 16 BGRA
      /// unsigned bytes is 16*16*4 = 1024 bytes.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glTexImage2D", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void TexImage2D(
        int target,
        int level,
        int internalformat,
        int width,
        int height,
        int border,
        int format,
        int type,
        IntPtr pixels);

      [DllImport("opengl32.dll", EntryPoint = "glTexParameteri", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void TexParameteri(int target, int pname, int param);

      /// <summary>
      /// Vertex3d takes effect only between Begin and End, and each vertex takes the current colour
      /// last set by Color4d.
      /// </summary>
      [DllImport("opengl32.dll", EntryPoint = "glVertex3d", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
      public static extern void Vertex3d(double x, double y, double z);
  }
}
