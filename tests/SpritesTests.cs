/*
 * These tests exercise Sprites end to end: each one opens stub viewports, draws sprite points
 * through Sprites' static calls, reads the pixels back, and checks colours at world positions. The
 * texture resource is shared static state, so each test that creates it destroys it in a finally
 * block, and a failed assertion cannot leave it behind for the next test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using RMA.Rhino;
using RMA.OpenNURBS;
using CSharpOpenGL;
using Xunit;

// Sprites keeps static state and a GL context is current on one thread: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSharpOpenGL.Tests
{
	public class SpritesTests
	{
		/// <summary>
		/// Viewport size in pixels; the stub's orthographic projection puts world x and y straight
		/// onto pixels, so world x 40 is pixel column 40.
		/// </summary>
		const int W = 160, H = 80;

		// Draws in a new viewport, with or without the texture resource and shading,
		// checks what the draw answered, and reads back what it drew
		static Bitmap Draw(bool texture, bool shading, bool answer, Func<MRhinoDisplayPipeline, bool> draw)
		{
			using(MRhinoViewport vp = new MRhinoViewport(W, H))
			{
				// BeginFrame comes first so this viewport's context is current when the texture
				// resource is created and the points are drawn.
				vp.BeginFrame();
				if(texture)
					Sprites.CreateTextureResource();
				try
				{
					Assert.Equal(answer, draw(new MRhinoDisplayPipeline(vp, shading)));
					return vp.ReadPixels();
				}
				finally
				{
					// This runs even when no resource was made; it then only returns false, as the
					// create-once test checks.
					Sprites.DestroyTextureResource();
				}
			}
		}

		// The pixel under world point (x, y), within rounding of the colour
		static void AssertColour(Bitmap bmp, int x, int y, double red, double green, double blue)
		{
			// Bitmap rows run top first while world y runs up: with H = 80, world y 40 reads row
			// 39.
			Color c = bmp.GetPixel(x, H - 1 - y);
			// Each channel may miss by up to 39 of 255 to allow for rounding.
			Assert.True(Math.Abs(c.R - red * 255) < 40 && Math.Abs(c.G - green * 255) < 40 && Math.Abs(c.B - blue * 255) < 40,
				string.Format("({0}, {1}) is {2}, not ({3}, {4}, {5})", x, y, c, red, green, blue));
		}

		// A cross at world point (x, y): its centre in the colour, between its arms clear
		static void AssertCross(Bitmap bmp, int x, int y, double red, double green, double blue)
		{
			AssertColour(bmp, x, y, red, green, blue);
			// The pixel six to the right on the same row must stay black, which tells a cross
			// apart from a solid block.
			AssertColour(bmp, x + 6, y, 0, 0, 0);
		}

		static void AssertBlank(Bitmap bmp)
		{
			for(int y = 0; y < H; y++)
				for(int x = 0; x < W; x++)
					AssertColour(bmp, x, y, 0, 0, 0);
		}

		[Fact]
		public void TextureResourceIsCreatedOnceAndDestroyedOnce()
		{
			// A second create while one exists returns false, and so does a second destroy.
			Assert.True(Sprites.CreateTextureResource());
			Assert.False(Sprites.CreateTextureResource());
			Assert.True(Sprites.DestroyTextureResource());
			Assert.False(Sprites.DestroyTextureResource());
		}

		[Fact]
		public void OpenGLSupportsSprites()
		{
			Assert.True(Sprites.OpenGLSupportsSprites());
		}

		[Fact]
		public void DrawPointsDrawsAPointArrayInItsColour()
		{
			On3dPointArray points = new On3dPointArray();
			points.Append(new On3dPoint(40, 40, 0));
			points.Append(new On3dPoint(120, 40, 0));
			Bitmap bmp = Draw(true, true, true, pipeline => Sprites.DrawPoints(points, pipeline, 1, 0, 0));

			AssertCross(bmp, 40, 40, 1, 0, 0);
			AssertCross(bmp, 120, 40, 1, 0, 0);
			// The midpoint between the two points stays black, so the points are not joined.
			AssertColour(bmp, 80, 40, 0, 0, 0);
		}

		[Fact]
		public void DrawPointsDrawsAListInItsColour()
		{
			List<On3dPoint> points = new List<On3dPoint> { new On3dPoint(40, 40, 0), new On3dPoint(120, 40, 0) };
			Bitmap bmp = Draw(true, true, true, pipeline => Sprites.DrawPoints(points, pipeline, 0, 1, 0));

			AssertCross(bmp, 40, 40, 0, 1, 0);
			AssertCross(bmp, 120, 40, 0, 1, 0);
			AssertColour(bmp, 80, 40, 0, 0, 0);
		}

		[Fact]
		public void CustomPointsTakeTheirOwnColourOrTheFlaggedOne()
		{
			Bitmap bmp = Draw(true, true, true, pipeline =>
			{
				if(!Sprites.BeginDrawCustomPoints(pipeline))
					return false;
				Sprites.DrawCustomPoint(40, 40, 0, 0, 0, 1);
				// Points drawn after the flags take yellow; the blue point before them keeps its
				// own colour.
				Sprites.DrawCustomPointColourFlags(1, 1, 0);
				Sprites.DrawCustomPoint(80, 40, 0);
				Sprites.DrawCustomPoint(120, 40, 0);
				return Sprites.EndDrawCustomPoints();
			});

			AssertCross(bmp, 40, 40, 0, 0, 1);
			AssertCross(bmp, 80, 40, 1, 1, 0);
			AssertCross(bmp, 120, 40, 1, 1, 0);
		}

		[Fact]
		public void NothingIsDrawnWithoutTheTextureResourceOrShading()
		{
			List<On3dPoint> points = new List<On3dPoint> { new On3dPoint(40, 40, 0) };
			// First without the texture resource, then with shading off: DrawPoints returns false
			// and the frame stays black.
			AssertBlank(Draw(false, true, false, pipeline => Sprites.DrawPoints(points, pipeline, 1, 1, 1)));
			AssertBlank(Draw(true, false, false, pipeline => Sprites.DrawPoints(points, pipeline, 1, 1, 1)));
		}

		[Fact]
		public void EachViewportDrawsWithATextureMadeInTheCurrentContext()
		{
			List<On3dPoint> points = new List<On3dPoint> { new On3dPoint(40, 40, 0) };
			using(MRhinoViewport first = new MRhinoViewport(W, H))
			using(MRhinoViewport second = new MRhinoViewport(W, H))
			{
				Sprites.CreateTextureResource();
				try
				{
					// Each frame: the context current, and the viewport drawn for; the first
					// viewport's context changes, then the second viewport draws in its own
					MRhinoViewport[][] frames = { new[] { first, first }, new[] { second, first }, new[] { second, second } };
					foreach(MRhinoViewport[] frame in frames)
					{
						frame[0].BeginFrame();
						// The pipeline names frame[1], but the cross must appear in frame[0],
						// whose context BeginFrame made current.
						Assert.True(Sprites.DrawPoints(points, new MRhinoDisplayPipeline(frame[1], true), 1, 0, 1));
						AssertCross(frame[0].ReadPixels(), 40, 40, 1, 0, 1);
					}
				}
				finally
				{
					Sprites.DestroyTextureResource();
				}
			}
		}

		/// <summary>
		/// glIsEnabled returns a one-byte GLboolean, which is zero when the capability is off.
		/// </summary>
		[DllImport("libGL.so.1")]
		static extern byte glIsEnabled(int cap);

		[Fact]
		public void DrawingLeavesTexturingBlendingAndPointSpritesOff()
		{
			List<On3dPoint> points = new List<On3dPoint> { new On3dPoint(40, 40, 0) };
			Draw(true, true, true, pipeline =>
			{
				bool drawn = Sprites.DrawPoints(points, pipeline, 1, 1, 1);
				// Each capability must be off after DrawPoints returns; the stub's BeginFrame
				// never turns depth testing on.
				foreach(int cap in new[] { GL_TEXTURE_2D, GL_BLEND, GL_ALPHA_TEST, GL_POINT_SPRITE, GL_DEPTH_TEST })
					Assert.Equal(0, glIsEnabled(cap));
				return drawn;
			});
		}

		const int GL_TEXTURE_2D = 0x0DE1, GL_BLEND = 0x0BE2, GL_ALPHA_TEST = 0x0BC0, GL_POINT_SPRITE = 0x8861, GL_DEPTH_TEST = 0x0B71;
	}
}
