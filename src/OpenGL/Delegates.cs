/*
 * Binds each OpenGL function used by the program to a callable delegate. Every static field asks
 * OGL.GetDelegateForExtensionMethod for a pointer found by its exact GL name, wrapped in the
 * matching nested delegate type. When that yields null, the field falls back to the same-named
 * Imports method. The OGL wrapper methods call only these fields, so the choice made here fixes
 * which native function each later call reaches. The fields are writable, so assigning one
 * redirects every OGL call to that function.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace CSharpOpenGL
{
	class Delegates
	{
        [SuppressUnmanagedCodeSecurity]
        public delegate void AlphaFunc(int func, float @ref);
        [SuppressUnmanagedCodeSecurity]
        public delegate void Begin(int mode);
        [SuppressUnmanagedCodeSecurity]
        public delegate void BindTexture(int target, int texture);
        [SuppressUnmanagedCodeSecurity]
        public delegate void BlendFunc(int sfactor, int dfactor);
        [SuppressUnmanagedCodeSecurity]
        public delegate void Color4d(double red, double green, double blue, double alpha);
        [SuppressUnmanagedCodeSecurity]
        public delegate void DepthMask(int flag);
        [SuppressUnmanagedCodeSecurity]
        public delegate void Disable(int cap);
        [SuppressUnmanagedCodeSecurity]
        public delegate void Enable(int cap);
        [SuppressUnmanagedCodeSecurity]
        public delegate void End();
        [SuppressUnmanagedCodeSecurity]
        public delegate void GenTextures(int n, [In, Out] IntPtr textures);
        [SuppressUnmanagedCodeSecurity]
        public delegate void GetFloatv(int pname, [In, Out] IntPtr @params);
        [SuppressUnmanagedCodeSecurity]
        public delegate void PointParameterf(int pname, float param);
        [SuppressUnmanagedCodeSecurity]
        public delegate void PointSize(float size);
        [SuppressUnmanagedCodeSecurity]
        public delegate void PopAttrib();
        [SuppressUnmanagedCodeSecurity]
        public delegate void PushAttrib(int mask);
        [SuppressUnmanagedCodeSecurity]
        public delegate void TexEnvf(int target, int pname, float param);
        [SuppressUnmanagedCodeSecurity]
        public delegate void TexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, IntPtr pixels);
        [SuppressUnmanagedCodeSecurity]
        public delegate void TexParameteri(int target, int pname, int param);
        [SuppressUnmanagedCodeSecurity]
        public delegate void Vertex3d(double x, double y, double z);

		/// <summary>
		/// Each lookup runs once during type initialization, no later than the first field access,
		/// so its result depends on the GL context state at that moment. A zero pointer makes the
		/// helper return null, and ?? then picks the Imports method. The cast cannot fail because
		/// the helper builds the delegate from the same type it is given.
		/// </summary>
		public static Delegates.AlphaFunc glAlphaFunc = (Delegates.AlphaFunc)OGL.GetDelegateForExtensionMethod("glAlphaFunc", typeof(Delegates.AlphaFunc)) ?? new Delegates.AlphaFunc(Imports.AlphaFunc);
		public static Delegates.Begin glBegin = (Delegates.Begin)OGL.GetDelegateForExtensionMethod("glBegin", typeof(Delegates.Begin)) ?? new Delegates.Begin(Imports.Begin);
		public static Delegates.BindTexture glBindTexture = (Delegates.BindTexture)OGL.GetDelegateForExtensionMethod("glBindTexture", typeof(Delegates.BindTexture)) ?? new Delegates.BindTexture(Imports.BindTexture);
		public static Delegates.BlendFunc glBlendFunc = (Delegates.BlendFunc)OGL.GetDelegateForExtensionMethod("glBlendFunc", typeof(Delegates.BlendFunc)) ?? new Delegates.BlendFunc(Imports.BlendFunc);
		public static Delegates.Color4d glColor4d = (Delegates.Color4d)OGL.GetDelegateForExtensionMethod("glColor4d", typeof(Delegates.Color4d)) ?? new Delegates.Color4d(Imports.Color4d);
		public static Delegates.DepthMask glDepthMask = (Delegates.DepthMask)OGL.GetDelegateForExtensionMethod("glDepthMask", typeof(Delegates.DepthMask)) ?? new Delegates.DepthMask(Imports.DepthMask);
		public static Delegates.Disable glDisable = (Delegates.Disable)OGL.GetDelegateForExtensionMethod("glDisable", typeof(Delegates.Disable)) ?? new Delegates.Disable(Imports.Disable);
		public static Delegates.Enable glEnable = (Delegates.Enable)OGL.GetDelegateForExtensionMethod("glEnable", typeof(Delegates.Enable)) ?? new Delegates.Enable(Imports.Enable);
		public static Delegates.End glEnd = (Delegates.End)OGL.GetDelegateForExtensionMethod("glEnd", typeof(Delegates.End)) ?? new Delegates.End(Imports.End);
		public static Delegates.GenTextures glGenTextures = (Delegates.GenTextures)OGL.GetDelegateForExtensionMethod("glGenTextures", typeof(Delegates.GenTextures)) ?? new Delegates.GenTextures(Imports.GenTextures);
		public static Delegates.GetFloatv glGetFloatv = (Delegates.GetFloatv)OGL.GetDelegateForExtensionMethod("glGetFloatv", typeof(Delegates.GetFloatv)) ?? new Delegates.GetFloatv(Imports.GetFloatv);
		public static Delegates.PointParameterf glPointParameterf = (Delegates.PointParameterf)OGL.GetDelegateForExtensionMethod("glPointParameterf", typeof(Delegates.PointParameterf)) ?? new Delegates.PointParameterf(Imports.PointParameterf);
		public static Delegates.PointSize glPointSize = (Delegates.PointSize)OGL.GetDelegateForExtensionMethod("glPointSize", typeof(Delegates.PointSize)) ?? new Delegates.PointSize(Imports.PointSize);
		public static Delegates.PopAttrib glPopAttrib = (Delegates.PopAttrib)OGL.GetDelegateForExtensionMethod("glPopAttrib", typeof(Delegates.PopAttrib)) ?? new Delegates.PopAttrib(Imports.PopAttrib);
		public static Delegates.PushAttrib glPushAttrib = (Delegates.PushAttrib)OGL.GetDelegateForExtensionMethod("glPushAttrib", typeof(Delegates.PushAttrib)) ?? new Delegates.PushAttrib(Imports.PushAttrib);
		public static Delegates.TexEnvf glTexEnvf = (Delegates.TexEnvf)OGL.GetDelegateForExtensionMethod("glTexEnvf", typeof(Delegates.TexEnvf)) ?? new Delegates.TexEnvf(Imports.TexEnvf);
		public static Delegates.TexImage2D glTexImage2D = (Delegates.TexImage2D)OGL.GetDelegateForExtensionMethod("glTexImage2D", typeof(Delegates.TexImage2D)) ?? new Delegates.TexImage2D(Imports.TexImage2D);
		public static Delegates.TexParameteri glTexParameteri = (Delegates.TexParameteri)OGL.GetDelegateForExtensionMethod("glTexParameteri", typeof(Delegates.TexParameteri)) ?? new Delegates.TexParameteri(Imports.TexParameteri);
		/// <summary>
		/// If any initializer in this class throws, the first use of the class raises
		/// TypeInitializationException and every later use raises it again, so none of these fields
		/// becomes callable.
		/// </summary>
		public static Delegates.Vertex3d glVertex3d = (Delegates.Vertex3d)OGL.GetDelegateForExtensionMethod("glVertex3d", typeof(Delegates.Vertex3d)) ?? new Delegates.Vertex3d(Imports.Vertex3d);
	}
}
