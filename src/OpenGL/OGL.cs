/*
 * Exposes GL calls as static methods that forward to the delegates chosen in Delegates, plus array
 * and object overloads that pin managed memory so native code can read or write it in place.
 * GetDelegateForExtensionMethod is the lookup that Delegates uses, during its own initialization,
 * to pick each native function.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace CSharpOpenGL
{
	partial class OGL
	{
		public static void glAlphaFunc(int func, float @ref)
		{
			Delegates.glAlphaFunc(func, @ref);
		}

		public static void glBegin(int mode)
		{
			Delegates.glBegin(mode);
		}

		public static void glBindTexture(int target, int texture)
		{
			Delegates.glBindTexture(target, texture);
		}

		public static void glBlendFunc(int sfactor, int dfactor)
		{
			Delegates.glBlendFunc(sfactor, dfactor);
		}

		public static void glColor4d(double red, double green, double blue, double alpha)
		{
			Delegates.glColor4d(red, green, blue, alpha);
		}

		public static void glDepthMask(int flag)
		{
			Delegates.glDepthMask(flag);
		}

		public static void glDisable(int cap)
		{
			Delegates.glDisable(cap);
		}

		public static void glEnable(int cap)
		{
			Delegates.glEnable(cap);
		}

		public static void glEnd()
		{
			Delegates.glEnd();
		}

		public static void glGenTextures(int n, [In, Out] IntPtr textures)
		{
			Delegates.glGenTextures(n, textures);
		}

		public static void glGenTextures(int n, int[] textures)
		{
			// Pinning keeps the garbage collector from moving the array while native code writes
			// into it, and textures.Length must be at least n. Freeing in finally keeps an
			// exception from the call from leaving the array pinned indefinitely.
			GCHandle h = GCHandle.Alloc(textures, GCHandleType.Pinned);
			try
			{
				Delegates.glGenTextures(n, h.AddrOfPinnedObject());
			}
			finally
			{
				h.Free();
			}
		}

		public static void glGetFloatv(int pname, [In, Out] IntPtr @params)
		{
			Delegates.glGetFloatv(pname, @params);
		}

		public static void glGetFloatv(int pname, float[] @params)
		{
			// The array must be long enough for everything pname returns, since native code writes
			// straight into the pinned elements.
			GCHandle h = GCHandle.Alloc(@params, GCHandleType.Pinned);
			try
			{
				Delegates.glGetFloatv(pname, h.AddrOfPinnedObject());
			}
			finally
			{
				h.Free();
			}
		}

		public static void glPointParameterf(int pname, float param)
		{
			Delegates.glPointParameterf(pname, param);
		}

		public static void glPointSize(float size)
		{
			Delegates.glPointSize(size);
		}

		public static void glPopAttrib()
		{
			Delegates.glPopAttrib();
		}

		public static void glPushAttrib(int mask)
		{
			Delegates.glPushAttrib(mask);
		}

		public static void glTexEnvf(int target, int pname, float param)
		{
			Delegates.glTexEnvf(target, pname, param);
		}

		public static void glTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, IntPtr pixels)
		{
			Delegates.glTexImage2D(target, level, internalformat, width, height, border, format, type, pixels);
		}

		public static void glTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, object pixels)
		{
			// Alloc throws ArgumentException unless pixels is blittable, such as a primitive
			// array. For a 4 × 4 RGBA image of unsigned bytes, a byte[64] fits exactly, and the
			// address passed is that of its first element.
			GCHandle h = GCHandle.Alloc(pixels, GCHandleType.Pinned);
			try
			{
				Delegates.glTexImage2D(target, level, internalformat, width, height, border, format, type, h.AddrOfPinnedObject());
			}
			finally
			{
				h.Free();
			}
		}

		public static void glTexParameteri(int target, int pname, int param)
		{
			Delegates.glTexParameteri(target, pname, param);
		}

		public static void glVertex3d(double x, double y, double z)
		{
			Delegates.glVertex3d(x, y, z);
		}

		public static IntPtr GetFunctionPointerForExtensionMethod(string name)
		{
			return wglGetProcAddress(name);
		}

		public static Delegate GetDelegateForExtensionMethod(string name, Type signature)
		{
			IntPtr function = GetFunctionPointerForExtensionMethod(name);
			// A zero pointer means the name was not resolved. Returning null lets the caller
			// supply a fallback instead of wrapping an invalid address; signature must be a
			// delegate type or GetDelegateForFunctionPointer throws.
			if (function == IntPtr.Zero)
				return null;
			return Marshal.GetDelegateForFunctionPointer(function, signature);
		}
	}
}
