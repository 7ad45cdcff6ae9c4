using System;
using System.Drawing;

namespace CSharpOpenGL.Properties
{
	// The bitmaps embedded in this assembly, read back by name
	internal class Resources
	{
		internal static Bitmap fuzzy_64
		{
			get
			{
				// Each read makes a new Bitmap, which the caller owns and disposes.
				return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("CSharpOpenGL.Properties.fuzzy_64.png"));
			}
		}
	}
}
