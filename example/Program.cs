using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using RMA.Rhino;
using RMA.OpenNURBS;
using CSharpOpenGL;

namespace Example
{
	// Does a plug-in's and Rhino's part: opens a viewport, draws every kind of
	// sprite point into it, and saves what it drew as a PNG at the path given
	class Program
	{
		static void Main(string[] args)
		{
			// Disposing the viewport lets its GL context go, so every Sprites call below has to
			// run inside this block.
			using(MRhinoViewport vp = new MRhinoViewport(240, 160))
			{
				MRhinoDisplayPipeline pipeline = new MRhinoDisplayPipeline(vp, true);
				// BeginFrame makes the viewport's context current; the Sprites calls below draw
				// into and make their texture in whatever context is current.
				vp.BeginFrame();

				Console.WriteLine("OpenGLSupportsSprites: " + Sprites.OpenGLSupportsSprites());
				Console.WriteLine("CreateTextureResource: " + Sprites.CreateTextureResource());

				// Red, from a Rhino point array
				On3dPointArray array = new On3dPointArray();
				// World x and y fall on pixels of this 240 by 160 viewport, so the rows at y 120,
				// 80 and 40 all land inside it.
				array.Append(new On3dPoint(40, 120, 0));
				array.Append(new On3dPoint(80, 120, 0));
				array.Append(new On3dPoint(120, 120, 0));
				Console.WriteLine("DrawPoints (IOn3dPointArray): " + Sprites.DrawPoints(array, pipeline, 1, 0, 0));

				// Green, from a list
				List<On3dPoint> list = new List<On3dPoint>();
				list.Add(new On3dPoint(40, 80, 0));
				list.Add(new On3dPoint(80, 80, 0));
				list.Add(new On3dPoint(120, 80, 0));
				Console.WriteLine("DrawPoints (List<On3dPoint>): " + Sprites.DrawPoints(list, pipeline, 0, 1, 0));

				// A custom batch: blue, yellow and magenta points each with its own
				// colour, then cyan ones after the colour flags
				Console.WriteLine("BeginDrawCustomPoints: " + Sprites.BeginDrawCustomPoints(pipeline));
				Sprites.DrawCustomPoint(40, 40, 0, 0, 0, 1);
				Sprites.DrawCustomPoint(80, 40, 0, 1, 1, 0);
				Sprites.DrawCustomPoint(120, 40, 0, 1, 0, 1);
				// Points drawn after this without a colour of their own take cyan.
				Sprites.DrawCustomPointColourFlags(0, 1, 1);
				Sprites.DrawCustomPoint(160, 40, 0);
				Sprites.DrawCustomPoint(200, 40, 0);
				Console.WriteLine("EndDrawCustomPoints: " + Sprites.EndDrawCustomPoints());

				// A path must be given as the first argument; without one this throws after
				// everything has been drawn.
				vp.ReadPixels().Save(args[0], ImageFormat.Png);
				Console.WriteLine("DestroyTextureResource: " + Sprites.DestroyTextureResource());
				Console.WriteLine("Saved " + args[0]);
			}
		}
	}
}
