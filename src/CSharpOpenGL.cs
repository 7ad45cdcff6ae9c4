using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics.CodeAnalysis;
using RMA.Rhino;
using RMA.OpenNURBS;
using CSharpOpenGL.Properties;

namespace CSharpOpenGL
{
	/// <summary>
	/// Draws points as textured point sprites using one shared cross bitmap, uploaded lazily as one
	/// GL texture per viewport.
	/// </summary>
	public class Sprites
	{
		static float m_tex_size = 16; 			// In pixels
		/// <summary>
		/// -1 means GL_POINT_SIZE_MAX has not been queried yet; it is queried once and then reused
		/// for every context.
		/// </summary>
		static float m_max_point_size = -1;

		// To properly load the extension methods, we do a delay load
		// If any of the extension methods are not supported then we
		// just draw using the old mechanisms
		static int m_sprite_extensions_support = 0;   // 0 = unkown
												      // 1 = supported
												      // -1 = not supported

		internal class TextureGL
		{
			public Bitmap bmp;
			public Dictionary<Guid, ResourceGL> texture_ids = new Dictionary<Guid, ResourceGL>();
		}
		private static TextureGL m_texture_resource = null;

		internal struct ResourceGL
		{
			public int id;
			public IntPtr context;
		}
		/// <summary>
		/// Returns false without a texture when there is no bitmap resource, the pipeline does not
		/// support shading, or the texture is missing and bCreateIfMissing is false.
		/// </summary>
		static bool GetGLTextureID(MRhinoDisplayPipeline pipeline, bool bCreateIfMissing, out int texture_id)
		{
			texture_id = 0;

			// Make sure we have a bitmap resource to create the texture ID from
			if(m_texture_resource == null) 
				return false;

			ResourceGL rsrc;
			Guid viewport_id = pipeline.VP().ViewportId();
			bool found = m_texture_resource.texture_ids.TryGetValue(viewport_id, out rsrc);

			// Determine our current OpenGL context
			IntPtr current_ctx = OGL.wglGetCurrentContext();

			// A cached ID is only reused in the GL context that created it; an entry from another
			// context is dropped and the texture is created again.
			if(found)
			{
				// Validate that the textured ID has been generated for the current context
				if(rsrc.context == current_ctx)
				{
					texture_id = rsrc.id;	
					return true;
				}
				else
				{
					// Remove the mapping
					m_texture_resource.texture_ids.Remove(viewport_id);	
				}
			}

			// If control has made it this far, then we need to
			// create the texture ID based on the GL display context
			// But before we can do that, we need to determine if this context
			// can support shading

			if(!pipeline.SupportsShading())
				return false;

			// If we reach this point, then we have a control that supports
			// shading and it's necessary to create the texture ID

			// If we're not required to create the texture ID if it is missing, just return
			if(!bCreateIfMissing)
				return false;

			int [] tmp = new int [1];
			OGL.glGenTextures(1, tmp);
			texture_id = tmp[0];

			// At this point we have a texture ID in the current GL context
			// We need to fill it up with our bitmap texture

			OGL.glBindTexture(OGL.GL_TEXTURE_2D, texture_id);

			// Setup filtering parameters for display
			OGL.glTexParameteri(OGL.GL_TEXTURE_2D, OGL.GL_TEXTURE_MIN_FILTER, OGL.GL_LINEAR);
			// Only level 0 is uploaded, so both filters must avoid mipmaps or the texture is
			// incomplete and samples nothing.
			OGL.glTexParameteri(OGL.GL_TEXTURE_2D, OGL.GL_TEXTURE_MAG_FILTER, OGL.GL_LINEAR);

			// LockBits
			Bitmap cross = m_texture_resource.bmp;

			int cross_w = cross.Width;
			int cross_h = cross.Height;
			Rectangle rect = new Rectangle(0,0,cross_w,cross_h);
			// Scan0 is only valid while the bits are locked, so the upload must happen before
			// UnlockBits.
			BitmapData bits = cross.LockBits(rect, ImageLockMode.ReadOnly, cross.PixelFormat);
			
			// GL_BGRA matches the byte order of a 32bpp ARGB bitmap on little-endian memory; a
			// bitmap in another pixel format would upload wrong data.
			OGL.glTexImage2D(OGL.GL_TEXTURE_2D, 0, OGL.GL_RGBA8, cross_w, cross_h, 0, OGL.GL_BGRA, OGL.GL_UNSIGNED_BYTE, bits.Scan0);
			// Unclock
			cross.UnlockBits(bits);

			rsrc.id = texture_id;
			rsrc.context = current_ctx;
			// Add cannot hit a duplicate here, because any entry for this viewport either returned
			// earlier or was removed above.
			m_texture_resource.texture_ids.Add(viewport_id, rsrc);

			return true;
		}

		/// <summary>
		/// Returns false when nothing was created; afterwards GetGLTextureID returns false until
		/// CreateTextureResource runs again.
		/// </summary>
		public static bool DestroyTextureResource()
		{
			if(m_texture_resource == null)
				return false;

			m_texture_resource.bmp.Dispose();
			m_texture_resource = null;

			return true;
		}

		public static bool CreateTextureResource()
		{
			// Returns false if the resource already exists, so repeated calls keep the first
			// bitmap.
			if(m_texture_resource != null)
				return false;

			// Create the single bitmap to apply as a texture on points
			Bitmap cross = DrawCross(Color.White);

			m_texture_resource = new TextureGL();
			m_texture_resource.bmp = cross;

			return true;
		}

		static Bitmap DrawCross(Color col)
		{
			// With m_tex_size 16, the two strokes run from (4,4) to (12,12) and from (4,12) to
			// (12,4) on a transparent background.
			Bitmap rtnBmp = new Bitmap((int)m_tex_size, (int)m_tex_size, PixelFormat.Format32bppArgb);
			Graphics rtnGraph = Graphics.FromImage(rtnBmp);
			rtnGraph.Clear(Color.Transparent);
			rtnGraph.SmoothingMode = SmoothingMode.HighQuality;
			Pen pen = new Pen(col, 2.5f);
			rtnGraph.DrawLine(pen, 4, 4, m_tex_size - 4, m_tex_size - 4);
			rtnGraph.DrawLine(pen, 4, m_tex_size - 4, m_tex_size - 4, 4);
			pen.Dispose();
			rtnGraph.Dispose();

			return rtnBmp;
		}


		static Bitmap DrawCloud(Color col)
		{
			return Resources.fuzzy_64;
		}


		static bool PrepareForSpriteDrawing(float point_size, MRhinoDisplayPipeline pipeline)
		{
			// Get the texture ID for the current context/or create it if missing
			int tex_id = 0;
			// Returns before glPushAttrib, so a false result leaves nothing for
			// RecoverFromSpriteDrawing to pop.
			if(!GetGLTextureID(pipeline, true, out tex_id))
				return false;
			
			OGL.glBindTexture(OGL.GL_TEXTURE_2D, tex_id);

			//////////////////////////////////////////////////////////////////////
			// Some functionality can be clipped by Rhino display conduit
			// to apply attributes and then revert back to original state in addition
			// to what's supposed to be drawn. The following OpenGL attributes
			// need to be pushed, enabled, etc to ensure stuff gets drawn properly
			// or at all

			OGL.glPushAttrib(OGL.GL_ENABLE_BIT | OGL.GL_DEPTH_BUFFER_BIT | OGL.GL_COLOR_BUFFER_BIT);

			// Texturing is easy
			OGL.glEnable(OGL.GL_TEXTURE_2D);

			// Some components may disable this
			OGL.glDepthMask(0);
			OGL.glEnable(OGL.GL_DEPTH_TEST);
			OGL.glDepthMask(1);

			// To enable alpha blending
			OGL.glEnable(OGL.GL_BLEND);
			OGL.glBlendFunc(OGL.GL_SRC_ALPHA, OGL.GL_ONE_MINUS_SRC_ALPHA);

			OGL.glEnable(OGL.GL_ALPHA_TEST);
			// Discards nearly transparent texels so the clear corners of the sprite do not write
			// depth over points behind them.
			OGL.glAlphaFunc(OGL.GL_GREATER, 0.25f);


			// Some of its magic is requesting glPointSize to be
			// larger than what OpenGL supports. Max is queried once
			float new_point_size = point_size;

			// If we havn't retreived the max size yet
			if(m_max_point_size < 0f)
			{
				float[] max_size = new float[1];
				OGL.glGetFloatv(OGL.GL_POINT_SIZE_MAX, max_size);
				m_max_point_size = max_size[0];
			}

			// For example, a request of 16 with a maximum of 8 draws at 8.
			if (new_point_size > m_max_point_size) 
				new_point_size = m_max_point_size;	

			OGL.glPointSize(new_point_size);

			OGL.glPointParameterf(OGL.GL_POINT_SIZE_MIN, 1f);
			OGL.glPointParameterf(OGL.GL_POINT_SIZE_MAX, m_max_point_size);

			// Point sprites are default off, and need to be enabled
			OGL.glTexEnvf(OGL.GL_POINT_SPRITE, OGL.GL_COORD_REPLACE, 1f);
			OGL.glEnable(OGL.GL_POINT_SPRITE);

			return true;
		}

		/// <summary>
		/// glEnd must come first, because glDisable and glPopAttrib are not allowed between glBegin
		/// and glEnd.
		/// </summary>
		static bool RecoverFromSpriteDrawing()
		{
			// End the GL point draw command batch
			OGL.glEnd();

			// This GL finally disables point sprite mode
			OGL.glDisable(OGL.GL_POINT_SPRITE);
			OGL.glPopAttrib();

			return true;
		}

		/* Without using an OpenGL specialized library
	target framework system.dll does not expose some extension
	methods state by their external compiler counterparts. Therefore
	The following additional methods we need to use are not available
	in their casted form, and will likely crash if we do not do some 
	initial testing of support us doing it properly. See the google
	opentk project if this ends up being a pain in the backend  */
		public static bool OpenGLSupportsSprites()
		{
			// The probe runs once and the result is cached; an exception counts as unsupported.
			if(m_sprite_extensions_support == 0)
			{
				// We need to find the function
				try
				{
					IntPtr ptr = OGL.GetFunctionPointerForExtensionMethod("glPointParameterf");

					if(ptr == IntPtr.Zero)
						m_sprite_extensions_support = -1;
					else
						m_sprite_extensions_support = 1;

				}
				catch(System.Exception)
				{
					m_sprite_extensions_support = -1;
				}
			}
			
		   	return m_sprite_extensions_support != -1;
		}

		public static bool DrawPoints(IOn3dPointArray points, MRhinoDisplayPipeline pipeline, 
			                          double mul_red, double mul_green, double mul_blue)
		{
			// Check for support
			if(!OpenGLSupportsSprites())
				return false;

			// Texturing and stuff
			if(!PrepareForSpriteDrawing(m_tex_size, pipeline))
				return false;

			// Start feeding it a bunch of GL points
			OGL.glBegin(OGL.GL_POINTS);

			// OpenGL assumes nothing about colours for the points,
			// so we don't have to, but if we did, this is how we'd define
			// a colour
			OGL.glColor4d(mul_red, mul_green, mul_blue, 1.0);

			// Plot the actual points
			double x, y, z;
			int count = points.Count();

			// An empty array still produces an empty glBegin/glEnd pair.
			for(int i = 0; i < count; i++)
			{
				points.TryFastGet(i, out x, out y, out z);
				OGL.glVertex3d(x, y, z);
			}

			// Stop drawing points, turn off point sprites, and
			if(!RecoverFromSpriteDrawing())
				return false;

			return true;
		}
		
		public static bool DrawPoints(List<On3dPoint> points, MRhinoDisplayPipeline pipeline,
									  double mul_red, double mul_green, double mul_blue)
		{
			// Check for support
			if(!OpenGLSupportsSprites())
				return false;

			// Texturing and stuff
			if(!PrepareForSpriteDrawing(m_tex_size, pipeline))
				return false;

			// Start feeding it a bunch of GL points
			OGL.glBegin(OGL.GL_POINTS);

			// OpenGL assumes nothing about colours for the points,
			// so we don't have to, but if we did, this is how we'd define
			// a colour
			OGL.glColor4d(mul_red, mul_green, mul_blue, 1.0);

			// Plot the actual points
			int count = points.Count;
			for(int i = 0; i < count; i ++)
				OGL.glVertex3d(points[i].x, points[i].y, points[i].z);

			// Stop drawing points, turn off point sprites, and
			if(!RecoverFromSpriteDrawing())
				return false;

			return true;
		}

		/// <summary>
		/// On true, only DrawCustomPoint and DrawCustomPointColourFlags may be called until
		/// EndDrawCustomPoints. On false, EndDrawCustomPoints must not be called.
		/// </summary>
		public static bool BeginDrawCustomPoints(MRhinoDisplayPipeline pipeline)
		{
			// Check for support
			if(!OpenGLSupportsSprites())
				return false;

			// Texturing and stuff
			if(!PrepareForSpriteDrawing(m_tex_size, pipeline))
				return false;

			// Start feeding it a bunch of GL points
			OGL.glBegin(OGL.GL_POINTS);

			return true;
		}

		public static void DrawCustomPoint(double x, double y, double z)
		{
			OGL.glVertex3d(x, y, z);
		}

		/// <summary>
		/// The colour persists for every later DrawCustomPoint call until it is set again.
		/// </summary>
		public static void DrawCustomPointColourFlags(double mul_red, double mul_green, double mul_blue)
		{
			OGL.glColor4d(mul_red, mul_green, mul_blue, 1.0);
		}

		public static void DrawCustomPoint(double x, double y, double z,
			double mul_red, double mul_green, double mul_blue)
		{
			OGL.glColor4d(mul_red, mul_green, mul_blue, 1.0);
			OGL.glVertex3d(x, y, z);
		}


		/// <summary>
		/// Must follow only a BeginDrawCustomPoints call that returned true.
		/// </summary>
		public static bool EndDrawCustomPoints()
		{
			// Stop drawing points, turn off point sprites, and
			if(!RecoverFromSpriteDrawing())
				return false;

			return true;
		}
	}
}
