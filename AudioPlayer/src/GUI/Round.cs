/*
 * Computes the geometry for drawing a control with rounded corners. Generate empties six lists and
 * fills them for the current bounds, arc size and RoundType. It produces straight border segments
 * as PointA[i]–PointB[i] pairs, corner arcs as Pie[i] with StartAngle[i] and SweapAngle[i], and
 * Back rectangles that tile the interior apart from the rounded corners. Constructors, both public
 * Generate overloads and the Bounds, Type and ArcSize setters all regenerate, so the lists always
 * match the current settings. The same list objects are reused, so references taken from the
 * properties see each new result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AudioPlayer.GUI
{
	/// <summary>
	/// Helper for Rounded Control
	/// </summary>
	internal class Round
	{
		#region Instance Variables
		/// <summary>
		/// Area being shaped; every point and rectangle below is derived from it.
		/// </summary>
		private Rectangle _bounds;
		/// <summary>
		/// Width and height of the ellipse each corner arc is taken from; the half values decide
		/// where straight edges and fill strips start.
		/// </summary>
		private Size _arcSize;
		private RoundType _type;
		/// <summary>
		/// Bounding rectangles of the corner arcs, index-aligned with _startAngle and _sweapAngle.
		/// </summary>
		private IList<Rectangle> _pie;
		/// <summary>
		/// Fill rectangles whose union covers the interior. Corner squares are left out where a
		/// corner is rounded.
		/// </summary>
		private IList<Rectangle> _back;
		/// <summary>
		/// Start points of straight border segments, paired by index with _pointB.
		/// </summary>
		private IList<Point> _pointA;
		private IList<Point> _pointB;
		/// <summary>
		/// Arc start angles in degrees, measured clockwise from the x-axis as in GDI+ arc drawing.
		/// </summary>
		private IList<int> _startAngle;
		private IList<int> _sweapAngle;
		#endregion

		#region Constructor
		/// <summary>
		/// Create empty RoundStripItem
		/// </summary>
		public Round()
		{
			// Generate still runs with empty bounds and arc size, so the lists hold zero-size
			// entries rather than being empty.
			Init(Rectangle.Empty, Size.Empty, RoundType.All);
		}

		/// <summary>
		/// Create RoundStripItem with default arc size of 8, 8
		/// </summary>
		/// <param name="bounds">Bounds of control</param>
		/// <param name="type">Type of rounded formula</param>
		public Round(Rectangle bounds, RoundType type)
		{
			Init(bounds, new Size(8, 8), type);
		}

		/// <summary>
		/// Create RoundStripItem with default type <code>RoundType.All</code>
		/// </summary>
		/// <param name="bounds">Bounds of control</param>
		/// <param name="arcSize">Arc size</param>
		public Round(Rectangle bounds, Size arcSize)
		{
			Init(bounds, arcSize, RoundType.All);
		}

		/// <summary>
		/// Create custom RoundStripItem
		/// </summary>
		/// <param name="bounds">Bounds of control</param>
		/// <param name="arcSize">Arc size</param>
		/// <param name="type">Type of rounded formula</param>
		public Round(Rectangle bounds, Size arcSize, RoundType type)
		{
			Init(bounds, arcSize, type);
		}
		#endregion

		#region Methods
		#region Set
		private void Init(Rectangle bounds, Size arcSize, RoundType type)
		{
			_bounds = bounds;
			_arcSize = arcSize;
			_type = type;
			_pie = new List<Rectangle>(4);
			_back = new List<Rectangle>(3);
			_pointA = new List<Point>(4);
			_pointB = new List<Point>(4);
			_startAngle = new List<int>(4);
			_sweapAngle = new List<int>(4);

			Generate();
		}

		private void Clear()
		{
			_pie.Clear();
			_back.Clear();
			_pointA.Clear();
			_pointB.Clear();
			_startAngle.Clear();
			_sweapAngle.Clear();
		}

		private void Generate()
		{
			// The lists are cleared first so that regenerating replaces the previous shape instead
			// of appending to it.
			Clear();
			GenerateBorder();
			GenerateBackground();
		}

		private void GenerateBorder()
		{
			// A type not listed adds no border entries. All gets four arcs and four shortened
			// sides. Top and Bottom round one pair of corners, and their side lines run to the
			// square corners. Middle gets only full-height left and right lines. OnlyRight rounds
			// the right corners and draws no left line. Example for All with bounds (0,0,100,30)
			// and arc (8,8): the top line runs from (4,0) to (95,0), and the left line from (0,4)
			// to (0,25).
			switch (_type)
			{
				case RoundType.All:
					AddRoundAll();
					AddBorderTopHalf();
					AddBorderBottomHalf();
					AddBorderRightHalf();
					AddBorderLeftHalf();
					break;
				case RoundType.Top:
					// Top draws no bottom line, and Bottom below draws no top line.
					AddRoundTop();
					AddBorderTopHalf();
					AddBorderLeftTop();
					AddBorderRightTop();
					break;
				case RoundType.Bottom:
					AddRoundBottom();
					AddBorderBottomHalf();
					AddBorderLeftBottom();
					AddBorderRightBottom();
					break;
				case RoundType.Middle:
					AddBorderLeftFull();
					AddBorderRightFull();
					break;
				case RoundType.OnlyRight:
					AddRoundTopRight();
					AddRoundBottomRight();
					AddBorderTopRight();
					AddBorderBottomRight();
					AddBorderRightHalf();
					break;
			}
		}

		private void GenerateBackground()
		{
			// Each case tiles the bounds with rectangles. Example for All with bounds (0,0,100,30)
			// and arc (8,8): the middle is (4,4,92,22), the left and right strips are (0,4,4,22)
			// and (96,4,4,22), and the top and bottom strips are (4,0,92,4) and (4,26,92,4). Only
			// the four 4 by 4 corners are left uncovered.
			switch (_type)
			{
				case RoundType.All:
					AddBackMiddle();
					AddBackLeftMiddle();
					AddBackRightMiddle();
					AddBackTopHalf();
					AddBackBottomHalf();
					break;
				case RoundType.Top:
					AddBackMiddle();
					AddBackTopHalf();
					// The full-width bottom strip fills the square bottom corners, since only the
					// top is rounded.
					AddBackBottomFull();
					AddBackLeftMiddle();
					AddBackRightMiddle();
					break;
				case RoundType.Bottom:
					AddBackMiddle();
					AddBackTopFull();
					AddBackBottomHalf();
					AddBackLeftMiddle();
					AddBackRightMiddle();
					break;
				case RoundType.Middle:
					// Middle has no rounded corners, so one rectangle covers the whole bounds.
					AddBackFull();
					break;
				case RoundType.OnlyRight:
					AddBackMiddle();
					AddBackRightMiddle();
					AddBackTopHalf();
					AddBackBottomHalf();
					AddBackLeftMiddle();
					// The full-height left strip fills both left corners square, overlapping the
					// left middle strip added just before it.
					AddBackLeftFull();
					break;
			}
		}

		private void AddBorderTopFull()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Y));
			_pointB.Add(new Point(_bounds.Right - 1, _bounds.Y));
		}

		private void AddBorderTopHalf()
		{
			_pointA.Add(new Point(_bounds.X + _arcSize.Width / 2, _bounds.Y));
			_pointB.Add(new Point(_bounds.Right - 1 - _arcSize.Width / 2, _bounds.Y));
		}

		private void AddBorderTopRight()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Y));
			// Unlike AddBorderTopHalf, the end point has no -1; for bounds width 100 and arc 8 it
			// is x 96.
			_pointB.Add(new Point(_bounds.Right - _arcSize.Width / 2, _bounds.Y));
		}

		private void AddBorderBottomFull()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Bottom - 1));
			_pointB.Add(new Point(_bounds.Right - 1, _bounds.Bottom - 1));
		}

		private void AddBorderBottomHalf()
		{
			_pointA.Add(new Point(_bounds.X + _arcSize.Width / 2, _bounds.Bottom - 1));
			_pointB.Add(new Point(_bounds.Right - 1 - _arcSize.Width / 2, _bounds.Bottom - 1));
		}

		private void AddBorderBottomRight()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Bottom - 1));
			_pointB.Add(new Point(_bounds.Right - _arcSize.Width / 2, _bounds.Bottom - 1));
		}

		private void AddBorderLeftFull()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Y));
			_pointB.Add(new Point(_bounds.X, _bounds.Bottom - 1));
		}

		private void AddBorderLeftHalf()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Y + _arcSize.Height / 2));
			_pointB.Add(new Point(_bounds.X, _bounds.Bottom - 1 - _arcSize.Height / 2));
		}

		private void AddBorderLeftTop()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Y + _arcSize.Height / 2));
			_pointB.Add(new Point(_bounds.X, _bounds.Bottom - 1));
		}

		private void AddBorderLeftBottom()
		{
			_pointA.Add(new Point(_bounds.X, _bounds.Y));
			_pointB.Add(new Point(_bounds.X, _bounds.Bottom - 1 - _arcSize.Height / 2));
		}

		private void AddBorderRightFull()
		{
			_pointA.Add(new Point(_bounds.Right - 1, _bounds.Y));
			_pointB.Add(new Point(_bounds.Right - 1, _bounds.Bottom - 1));
		}

		private void AddBorderRightHalf()
		{
			_pointA.Add(new Point(_bounds.Right - 1, _bounds.Y + _arcSize.Height / 2));
			_pointB.Add(new Point(_bounds.Right - 1, _bounds.Bottom - 1 - _arcSize.Height / 2));
		}

		private void AddBorderRightTop()
		{
			_pointA.Add(new Point(_bounds.Right - 1, _bounds.Y + _arcSize.Height / 2));
			_pointB.Add(new Point(_bounds.Right - 1, _bounds.Bottom - 1));
		}

		private void AddBorderRightBottom()
		{
			_pointA.Add(new Point(_bounds.Right - 1, _bounds.Y));
			_pointB.Add(new Point(_bounds.Right - 1, _bounds.Bottom - 1 - _arcSize.Height / 2));
		}

		private void AddRoundTopLeft()
		{
			_pie.Add(new Rectangle(_bounds.X, _bounds.Y, _arcSize.Width, _arcSize.Height));
			_startAngle.Add(180);
			_sweapAngle.Add(90);
		}

		private void AddRoundTopRight()
		{
			// Right - 1 - Width puts the arc's right side on the last column; with bounds width
			// 100 and arc 8 the rectangle spans x 91 to 99.
			_pie.Add(new Rectangle(_bounds.Right - 1 - _arcSize.Width, _bounds.Y, _arcSize.Width, _arcSize.Height));
			// Starting at 270 and sweeping 90 clockwise traces from the top point to the right
			// point of the ellipse, which is the top-right quarter. 180 gives top-left, 0
			// bottom-right and 90 bottom-left.
			_startAngle.Add(270);
			_sweapAngle.Add(90);
		}

		private void AddRoundBottomLeft()
		{
			_pie.Add(new Rectangle(_bounds.X, _bounds.Bottom - 1 - _arcSize.Height, _arcSize.Width, _arcSize.Height));
			_startAngle.Add(90);
			_sweapAngle.Add(90);
		}

		private void AddRoundBottomRight()
		{
			_pie.Add(new Rectangle(_bounds.Right - 1 - _arcSize.Width, _bounds.Bottom - 1 - _arcSize.Height, _arcSize.Width, _arcSize.Height));
			_startAngle.Add(0);
			_sweapAngle.Add(90);
		}

		private void AddRoundAll()
		{
			AddRoundTop();
			AddRoundBottom();
		}

		private void AddRoundTop()
		{
			AddRoundTopLeft();
			AddRoundTopRight();
		}

		private void AddRoundBottom()
		{
			AddRoundBottomLeft();
			AddRoundBottomRight();
		}

		private void AddBackFull()
		{
			_back.Add(new Rectangle(_bounds.X, _bounds.Y, _bounds.Width, _bounds.Height));
		}

		private void AddBackTopFull()
		{
			_back.Add(new Rectangle(_bounds.X, _bounds.Y, _bounds.Width, _arcSize.Height));
		}

		private void AddBackTopHalf()
		{
			_back.Add(new Rectangle(_bounds.X + _arcSize.Width / 2, _bounds.Y, _bounds.Width - _arcSize.Width, _arcSize.Height / 2));
		}

		private void AddBackBottomFull()
		{
			// Unlike AddBackTopFull, which is a full arc height tall, this strip is only half the
			// arc height.
			_back.Add(new Rectangle(_bounds.X, _bounds.Bottom - _arcSize.Height / 2, _bounds.Width, _arcSize.Height / 2));
		}

		private void AddBackBottomHalf()
		{
			// Bottom - Height / 2 puts the strip directly under the middle rectangle; with bounds
			// height 30 and arc 8 it spans y 26 to 29.
			_back.Add(new Rectangle(_bounds.X + _arcSize.Width / 2, _bounds.Bottom - _arcSize.Height / 2, _bounds.Width - _arcSize.Width, _arcSize.Height / 2));
		}

		private void AddBackMiddle()
		{
			// The middle rectangle is inset by half the arc on every side, so the side and end
			// strips sit around it without overlap.
			_back.Add(new Rectangle(_bounds.X + _arcSize.Width / 2, _bounds.Y + _arcSize.Height / 2, _bounds.Width - _arcSize.Width, _bounds.Height - _arcSize.Height));
		}

		private void AddBackLeftMiddle()
		{
			_back.Add(new Rectangle(_bounds.X, _bounds.Y + _arcSize.Height / 2, _arcSize.Width / 2, _bounds.Height - _arcSize.Height));
		}

		private void AddBackLeftFull()
		{
			_back.Add(new Rectangle(_bounds.X, _bounds.Y, _arcSize.Width / 2, _bounds.Height));
		}

		private void AddBackRightMiddle()
		{
			_back.Add(new Rectangle(_bounds.Right - _arcSize.Width / 2, _bounds.Y + _arcSize.Height / 2, _arcSize.Width / 2, _bounds.Height - _arcSize.Height));
		}

		/// <summary>
		/// Regerate ControlStripItem
		/// </summary>
		/// <param name="bounds">Bounds of control</param>
		/// <param name="type">Type of rounded formula</param>
		public void Generate(Rectangle bounds, RoundType type)
		{
			_bounds = bounds;
			_type = type;
			Generate();
		}

		/// <summary>
		/// Regenerate ControlStripItem
		/// </summary>
		/// <param name="bounds">Bounds of control</param>
		/// <param name="arcSize">Arc size</param>
		/// <param name="type">Type of rounded formula</param>
		public void Generate(Rectangle bounds, Size arcSize, RoundType type)
		{
			_bounds = bounds;
			_arcSize = arcSize;
			_type = type;
			Generate();
		}
		#endregion

		#region Get
		#endregion
		#endregion

		#region Properties
		public Rectangle Bounds
		{
			get { return _bounds; }
			set
			{
				// Regenerates only when the value actually changes, so assigning the same bounds
				// does no work. Type and ArcSize below behave the same way.
				if (_bounds != value)
				{
					_bounds = value;
					Generate();
				}
			}
		}

		public RoundType Type
		{
			get { return _type; }
			set
			{
				if (value != _type)
				{
					_type = value;
					Generate();
				}
			}
		}

		public Size ArcSize
		{
			get { return _arcSize; }
			set
			{
				if (_arcSize != value)
				{
					_arcSize = value;
					Generate();
				}
			}
		}

		public IList<Rectangle> Pie
		{
			// This is the live list. Its contents are replaced whenever the shape is regenerated,
			// and the same holds for the other list properties.
			get { return _pie; }
		}

		public IList<Rectangle> Back
		{
			get { return _back; }
		}

		public IList<int> StartAngle
		{
			get { return _startAngle; }
		}

		public IList<int> SweapAngle
		{
			get { return _sweapAngle; }
		}

		public IList<Point> PointA
		{
			get { return _pointA; }
		}

		public IList<Point> PointB
		{
			get { return _pointB; }
		}
		#endregion
	}
}
