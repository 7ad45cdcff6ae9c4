// A plain stand-in for Rhino's RMA.OpenNURBS, which cannot run here:
// only the members that CSharpOpenGL, its example and its tests call.
using System;
using System.Collections.Generic;

namespace RMA.OpenNURBS
{
	public class On3dPoint
	{
		public double x, y, z;

		public On3dPoint(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public interface IOn3dPointArray
	{
		int Count();
		bool TryFastGet(int index, out double x, out double y, out double z);
	}

	public class On3dPointArray : IOn3dPointArray
	{
		List<On3dPoint> m_points = new List<On3dPoint>();

		public void Append(On3dPoint point)
		{
			m_points.Add(point);
		}

		public int Count()
		{
			return m_points.Count;
		}

		public bool TryFastGet(int index, out double x, out double y, out double z)
		{
			x = y = z = 0;
			if(index < 0 || index >= m_points.Count)
				return false;

			x = m_points[index].x;
			y = m_points[index].y;
			z = m_points[index].z;
			return true;
		}
	}
}
