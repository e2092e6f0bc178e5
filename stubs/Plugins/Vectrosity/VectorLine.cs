// Stand-in for the Vectrosity plug-in's VectorLine: nothing is drawn; the line keeps its points.
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public string name;
		public Vector3[] points3;
		public Color color;
		public float lineWidth;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width)
		{
			this.name = name;
			points3 = points;
			this.color = color;
			lineWidth = width;
		}

		// Puts the points evenly on a closed circle around origin, in the plane facing up.
		public void MakeCircle(Vector3 origin, Vector3 up, float radius)
		{
			Quaternion turn = Quaternion.FromToRotation(Vector3.up, up);
			for (int i = 0; i < points3.Length; ++i)
			{
				float a = 2f * Mathf.PI * i / (points3.Length - 1);
				points3[i] = origin + turn * new Vector3(Mathf.Cos(a) * radius, 0f, Mathf.Sin(a) * radius);
			}
		}

		public void Draw3DAuto(float time)
		{
		}
	}
}
