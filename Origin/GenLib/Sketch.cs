using System;
using System.IO;

namespace Origin.GenLib
{
	/// <summary>
	/// A position in sketch coordinates.
	/// </summary>
	public class Point
	{
		public int X;
		public int Y;

		public Point()
		{
		}

		public Point(int newX, int newY)
		{
			X = newX;
			Y = newY;
		}

		public Point(float newX, float newY)
		{
			X = (int)newX;
			Y = (int)newY;
		}
	}

	/// <summary>
	/// One point of a sketch; connectedToLast joins it to the point before with a line, otherwise
	/// it is a dot where the pen went down.
	/// </summary>
	public class SketchPoint
	{
		public Point point;
		public bool connectedToLast;

		public SketchPoint(Point newPoint, bool newConnectedToLast)
		{
			point = newPoint;
			connectedToLast = newConnectedToLast;
		}
	}

	/// <summary>
	/// A signature or drawing: its size and up to a maximum number of points. Stored as OSF bytes:
	/// width, height and the point count (each an Int32), then per point X and Y (Int32) and the
	/// connected flag (one byte), all little-endian.
	/// </summary>
	public class Sketch
	{
		private const int DefaultMaxNoOfPoints = 3000;
		private const int DefaultWidth = 224;
		private const int DefaultHeight = 90;

		private int maxNoOfPoints;
		private SketchPoint[] sketchPoints = new SketchPoint[0];

		public int Width;
		public int Height;

		public Sketch() : this(DefaultMaxNoOfPoints, DefaultWidth, DefaultHeight)
		{
		}

		public Sketch(int newWidth, int newHeight) : this(DefaultMaxNoOfPoints, newWidth, newHeight)
		{
		}

		public Sketch(int newMaxNoOfPoints, int newWidth, int newHeight)
		{
			maxNoOfPoints = newMaxNoOfPoints;
			Width = newWidth;
			Height = newHeight;
		}

		public Sketch(int newMaxNoOfPoints, byte[] osfData) : this(newMaxNoOfPoints, DefaultWidth, DefaultHeight)
		{
			SetDataFromOSF(osfData);
		}

		public int NoOfPoints
		{
			get { return sketchPoints.Length; }
		}

		/// <summary>
		/// Exactly NoOfPoints long.
		/// </summary>
		public SketchPoint[] SketchPoints
		{
			get { return sketchPoints; }
		}

		/// <summary>
		/// False when the sketch already holds its maximum number of points.
		/// </summary>
		public bool AddPoint(SketchPoint newPoint)
		{
			if (sketchPoints.Length >= maxNoOfPoints)
				return false;

			Array.Resize(ref sketchPoints, sketchPoints.Length + 1);
			sketchPoints[sketchPoints.Length - 1] = newPoint;
			return true;
		}

		public void ClearSketchPoints()
		{
			sketchPoints = new SketchPoint[0];
		}

		public byte[] GetDataAsOSF()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(Width);
			writer.Write(Height);
			writer.Write(sketchPoints.Length);
			foreach (SketchPoint sketchPoint in sketchPoints)
			{
				writer.Write(sketchPoint.point.X);
				writer.Write(sketchPoint.point.Y);
				writer.Write(sketchPoint.connectedToLast);
			}
			writer.Flush();
			return stream.ToArray();
		}

		/// <summary>
		/// Replaces the size and points with those held in OSF bytes; empty bytes give an empty
		/// sketch. False when the bytes are not OSF or hold more points than the maximum.
		/// </summary>
		public bool SetDataFromOSF(byte[] osfData)
		{
			if (osfData == null)
				return false;
			if (osfData.Length == 0)
			{
				ClearSketchPoints();
				return true;
			}

			try
			{
				BinaryReader reader = new BinaryReader(new MemoryStream(osfData));
				int newWidth = reader.ReadInt32();
				int newHeight = reader.ReadInt32();
				int count = reader.ReadInt32();
				if ((count < 0) || (count > maxNoOfPoints) || (osfData.Length != 12 + count * 9))
					return false;

				SketchPoint[] newPoints = new SketchPoint[count];
				for (int i = 0; i < count; i++)
				{
					Point point = new Point(reader.ReadInt32(), reader.ReadInt32());
					newPoints[i] = new SketchPoint(point, reader.ReadBoolean());
				}
				Width = newWidth;
				Height = newHeight;
				sketchPoints = newPoints;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
