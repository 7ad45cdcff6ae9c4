// A plain stand-in for Rhino's RMA.Rhino, which cannot run here: only the
// members that CSharpOpenGL, its example and its tests call. As in Rhino, the
// viewport owns the OpenGL context that its display pipeline draws into: here
// an X window with a GLX context from Mesa, seen through an orthographic
// projection that puts world x and y on its pixels (y up), read back as a Bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace RMA.Rhino
{
	public class MRhinoViewport : IDisposable
	{
		// One display connection for the process, kept open as a host keeps it: the X
		// server resets each time its last client leaves, and drops whoever connects then
		static IntPtr m_display = XOpenDisplay(IntPtr.Zero);

		Guid m_id = Guid.NewGuid();
		int m_width, m_height;
		IntPtr m_window, m_context;

		public MRhinoViewport(int width, int height)
		{
			m_width = width;
			m_height = height;
			if(m_display == IntPtr.Zero)
				throw new InvalidOperationException("No X display (run under xvfb-run -a)");

			// RGBA, double buffered (drawn and read back off screen), with a depth buffer
			int[] attributes = { 4, 5, 8, 8, 9, 8, 10, 8, 12, 16, 0 };
			int screen = XDefaultScreen(m_display);
			IntPtr visual_info = glXChooseVisual(m_display, screen, attributes);
			if(visual_info == IntPtr.Zero)
				throw new InvalidOperationException("No GLX visual");

			// The window takes the visual's own colormap: XSetWindowAttributes as longs,
			// border_pixel the 4th and colormap the 13th
			IntPtr root = XRootWindow(m_display, screen);
			IntPtr visual = Marshal.ReadIntPtr(visual_info);
			long[] window_attributes = new long[14];
			window_attributes[12] = (long)XCreateColormap(m_display, root, visual, 0);
			m_window = XCreateWindow(m_display, root, 0, 0, (uint)width, (uint)height, 0,
				Marshal.ReadInt32(visual_info, 20), 1, visual, (UIntPtr)((1 << 3) | (1 << 13)), window_attributes);
			m_context = glXCreateContext(m_display, visual_info, IntPtr.Zero, true);
			XFree(visual_info);
		}

		public Guid ViewportId()
		{
			return m_id;
		}

		// Makes this viewport's context current on the calling thread and starts
		// a frame, as Rhino does before its conduits draw: projection set, colour
		// and depth buffers cleared
		public void BeginFrame()
		{
			glXMakeCurrent(m_display, m_window, m_context);
			glViewport(0, 0, m_width, m_height);
			glMatrixMode(GL_PROJECTION);
			glLoadIdentity();
			glOrtho(0, m_width, 0, m_height, -1, 1);
			glMatrixMode(GL_MODELVIEW);
			glLoadIdentity();
			glClearColor(0f, 0f, 0f, 1f);
			glClear(GL_COLOR_BUFFER_BIT | GL_DEPTH_BUFFER_BIT);
		}

		// What the current frame holds, top row first
		public Bitmap ReadPixels()
		{
			Bitmap bmp = new Bitmap(m_width, m_height, PixelFormat.Format32bppArgb);
			BitmapData bits = bmp.LockBits(new Rectangle(0, 0, m_width, m_height), ImageLockMode.WriteOnly, bmp.PixelFormat);
			glReadPixels(0, 0, m_width, m_height, GL_BGRA, GL_UNSIGNED_BYTE, bits.Scan0);
			bmp.UnlockBits(bits);
			bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
			return bmp;
		}

		// Lets the context go from the calling thread, then frees it and the window
		public void Dispose()
		{
			glXMakeCurrent(m_display, IntPtr.Zero, IntPtr.Zero);
			glXDestroyContext(m_display, m_context);
			XDestroyWindow(m_display, m_window);
		}

		const int GL_PROJECTION = 0x1701, GL_MODELVIEW = 0x1700;
		const int GL_COLOR_BUFFER_BIT = 0x4000, GL_DEPTH_BUFFER_BIT = 0x0100;
		const int GL_BGRA = 0x80E1, GL_UNSIGNED_BYTE = 0x1401;

		[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] static extern int XDefaultScreen(IntPtr display);
		[DllImport("libX11.so.6")] static extern IntPtr XRootWindow(IntPtr display, int screen);
		[DllImport("libX11.so.6")] static extern IntPtr XCreateColormap(IntPtr display, IntPtr window, IntPtr visual, int alloc);
		[DllImport("libX11.so.6")] static extern IntPtr XCreateWindow(IntPtr display, IntPtr parent, int x, int y, uint width, uint height,
			uint border_width, int depth, uint window_class, IntPtr visual, UIntPtr value_mask, long[] attributes);
		[DllImport("libX11.so.6")] static extern int XDestroyWindow(IntPtr display, IntPtr window);
		[DllImport("libX11.so.6")] static extern int XFree(IntPtr data);
		[DllImport("libGL.so.1")] static extern IntPtr glXChooseVisual(IntPtr display, int screen, int[] attributes);
		[DllImport("libGL.so.1")] static extern IntPtr glXCreateContext(IntPtr display, IntPtr visual_info, IntPtr share_list, bool direct);
		[DllImport("libGL.so.1")] static extern bool glXMakeCurrent(IntPtr display, IntPtr drawable, IntPtr context);
		[DllImport("libGL.so.1")] static extern void glXDestroyContext(IntPtr display, IntPtr context);
		[DllImport("libGL.so.1")] static extern void glViewport(int x, int y, int width, int height);
		[DllImport("libGL.so.1")] static extern void glMatrixMode(int mode);
		[DllImport("libGL.so.1")] static extern void glLoadIdentity();
		[DllImport("libGL.so.1")] static extern void glOrtho(double left, double right, double bottom, double top, double near, double far);
		[DllImport("libGL.so.1")] static extern void glClearColor(float red, float green, float blue, float alpha);
		[DllImport("libGL.so.1")] static extern void glClear(int mask);
		[DllImport("libGL.so.1")] static extern void glReadPixels(int x, int y, int width, int height, int format, int type, IntPtr pixels);
	}

	public class MRhinoDisplayPipeline
	{
		MRhinoViewport m_vp;
		bool m_supports_shading;

		public MRhinoDisplayPipeline(MRhinoViewport vp, bool supports_shading)
		{
			m_vp = vp;
			m_supports_shading = supports_shading;
		}

		public MRhinoViewport VP()
		{
			return m_vp;
		}

		public bool SupportsShading()
		{
			return m_supports_shading;
		}
	}
}
