/*
 * Declares OpenGL enum values as integer constants in the OGL partial class, along with two
 * opengl32.dll imports: one returns the context current on the calling thread, the other looks up
 * a GL function by name.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace CSharpOpenGL
{
	partial class OGL
	{
		// Values as OpenGL's headers give them
		public const int GL_POINTS = 0x0000;
		public const int GL_TEXTURE_2D = 0x0DE1;
		public const int GL_TEXTURE_MAG_FILTER = 0x2800;
		public const int GL_TEXTURE_MIN_FILTER = 0x2801;
		public const int GL_LINEAR = 0x2601;
		public const int GL_RGBA8 = 0x8058;
		public const int GL_BGRA = 0x80E1;
		public const int GL_UNSIGNED_BYTE = 0x1401;
		/// <summary>
		/// These three values are single bits, so a mask can OR them together.
		/// </summary>
		public const int GL_DEPTH_BUFFER_BIT = 0x00000100;
		public const int GL_ENABLE_BIT = 0x00002000;
		public const int GL_COLOR_BUFFER_BIT = 0x00004000;
		public const int GL_DEPTH_TEST = 0x0B71;
		public const int GL_BLEND = 0x0BE2;
		public const int GL_SRC_ALPHA = 0x0302;
		public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
		public const int GL_ALPHA_TEST = 0x0BC0;
		public const int GL_GREATER = 0x0204;
		public const int GL_POINT_SIZE_MIN = 0x8126;
		public const int GL_POINT_SIZE_MAX = 0x8127;
		public const int GL_POINT_SPRITE = 0x8861;
		public const int GL_COORD_REPLACE = 0x8862;

		// The current context, and the extension lookup, as opengl32.dll exports them
		[DllImport("opengl32.dll", EntryPoint = "wglGetCurrentContext", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
		public static extern IntPtr wglGetCurrentContext();

		/// <summary>
		/// wglGetProcAddress answers only while a context is current, and the address it returns
		/// belongs to that context.
		/// </summary>
		[DllImport("opengl32.dll", EntryPoint = "wglGetProcAddress", ExactSpelling = true), SuppressUnmanagedCodeSecurity]
		public static extern IntPtr wglGetProcAddress(string name);
	}
}
