using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace NewMath.Geometry.Solids
{
    public class Body
	{
		/// <summary>
		/// V drives Visible: a value that converts to zero hides the body, while setting this field
		/// to null makes it visible.
		/// </summary>
		public TreeCell V = new TreeCell();

		public List<TreeCell> Vertices = new List<TreeCell>();

		/// <summary>
		/// CHoles holds hole data as consecutive cells of diameter, x and y, which CircularHoles
		/// reads in threes.
		/// </summary>
		public List<TreeCell> CHoles = new List<TreeCell>();

		public List<TreeCell> Vertices2 = new List<TreeCell>();

		public TreeCell A1Max = new TreeCell();

		public TreeCell A1Min = new TreeCell();

		public TreeCell L1Max = new TreeCell();

		public TreeCell L1Min = new TreeCell();

		public TreeCell UsesParameter = new TreeCell();

		public TreeCell A1 = new TreeCell();

		public TreeCell A2 = new TreeCell();

		public TreeCell A3 = new TreeCell();

		public TreeCell D1 = new TreeCell();

		public TreeCell D2 = new TreeCell();

		public TreeCell Ar1 = new TreeCell();

		public TreeCell Ar2 = new TreeCell();

		public TreeCell L1 = new TreeCell();

		public TreeCell L2 = new TreeCell();

		public TreeCell L3 = new TreeCell();

		public TreeCell L4 = new TreeCell();

		public TreeCell L5 = new TreeCell();

		public TreeCell L6 = new TreeCell();

		public TreeCell L7 = new TreeCell();

		public TreeCell R1 = new TreeCell();

		public TreeCell EndType = new TreeCell();

		public TreeCell T1 = new TreeCell();

		public TreeCell BSplineDegree = new TreeCell();

		public TreeCell N1 = new TreeCell();

		public TreeCell N2 = new TreeCell();

		public TreeCell N3 = new TreeCell();

		public TreeCell N5 = new TreeCell();

		public TreeCell Or1 = new TreeCell();

		public TreeCell ConduitDiameter = new TreeCell();

		public TreeCell EndPractice = new TreeCell();

		public TreeCell EndPreparation = new TreeCell();

		public TreeCell EndStandard = new TreeCell();

		public TreeCell HubOutsideDiameter = new TreeCell();

		public TreeCell HubThickness = new TreeCell();

		public TreeCell IdPort = new TreeCell();

		public TreeCell Ncd = new TreeCell();

		public TreeCell NcdUnitType = new TreeCell();

		public TreeCell PortIndex = new TreeCell();

		public TreeCell ResourceMgr = new TreeCell();

		public TreeCell SchedulePractice = new TreeCell();

		public TreeCell ScheduleThickness = new TreeCell();

		public TreeCell WallThickness = new TreeCell();

		public TreeCell Area = new TreeCell();

		public TreeCell Diameter = new TreeCell();

		public TreeCell PortStatus = new TreeCell();

		public TreeCell PortType = new TreeCell();

		public TreeCell Subtype = new TreeCell();

		public TreeCell Terminal = new TreeCell();

		public TreeCell Tightness = new TreeCell();

		public TreeCell ActualDepth = new TreeCell();

		public TreeCell ActualWidth = new TreeCell();

		public TreeCell LoadDepth = new TreeCell();

		public TreeCell LoadWidth = new TreeCell();

		public TreeCell NominalDepth = new TreeCell();

		public TreeCell NominalWidth = new TreeCell();

		public TreeCell FlangeOrHubOutsideDiameter = new TreeCell();

		public TreeCell FlangeOrHubThickness = new TreeCell();

		public TreeCell FlangeOrMechanicalGrooveWidth = new TreeCell();

		public TreeCell FlangeProjection = new TreeCell();

		public TreeCell FlangeProjectionOrSocketOffset = new TreeCell();

		public TreeCell FlowDirection = new TreeCell();

		public TreeCell LinerThicknessAtFaceOfFlange = new TreeCell();

		public TreeCell LinerThicknessAtInsideDiameter = new TreeCell();

		public TreeCell NpdUnitType = new TreeCell();

		public TreeCell PipingInsideDiameter = new TreeCell();

		public TreeCell PipingOutsideDiameter = new TreeCell();

		public TreeCell PipingPointBasis = new TreeCell();

		public TreeCell PressureRating = new TreeCell();

		public TreeCell RaisedFaceOrSocketDiameter = new TreeCell();

		public TreeCell RatingPractice = new TreeCell();

		public TreeCell ReinforcedWallThickness = new TreeCell();

		public TreeCell SeatingDepth = new TreeCell();

		public TreeCell SeatingOrGrooveOrSocketDepth = new TreeCell();

		public TreeCell TerminationClass = new TreeCell();

		public TreeCell TerminationSubclass = new TreeCell();

		public TreeCell WallThicknessOrGrooveSetback = new TreeCell();

		public TreeCell BoltCircleDiameter = new TreeCell();

		public TreeCell DefaultFoundation = new TreeCell();

		public TreeCell FootprintOffset = new TreeCell();

		public TreeCell HolesDistanceX = new TreeCell();

		public TreeCell HolesDistanceY = new TreeCell();

		public TreeCell HolesNumberX = new TreeCell();

		public TreeCell HolesNumberY = new TreeCell();

		public TreeCell LinerThickness = new TreeCell();

		public TreeCell NumberOfHoles = new TreeCell();

		public TreeCell Type = new TreeCell();

		public TreeCell CornerRadius = new TreeCell();

		public TreeCell CenterPointOffset = new TreeCell();

		public TreeCell CrossSectionShape = new TreeCell();

		public TreeCell Depth = new TreeCell();

		public TreeCell DimensionBaseOuter = new TreeCell();

		public TreeCell EndPrep = new TreeCell();

		public TreeCell FlangeWidth = new TreeCell();

		public TreeCell PortDepth = new TreeCell();

		public TreeCell SymbolDefinition = new TreeCell();

		public TreeCell Thickness = new TreeCell();

		public TreeCell Width = new TreeCell();

		public TreeCell ConnectorName = new TreeCell();

		public double GlobalScale;

		public int Aspect;

		/// <summary>
		/// Translation, Rotation, Box and Cone read this matrix by element index 0 to 15; unlike
		/// TransformationMatrix2 and TransformationMatrix3 it has no Identity initializer here.
		/// </summary>
		public Matrix4D TransformationMatrix;

		public Matrix4D TransformationMatrix2 = Matrix4D.Identity;

		public Matrix4D TransformationMatrix3 = Matrix4D.Identity;

		/// <summary>
		/// By default all four channels are zero, so alpha stays zero until SetColor runs or a new
		/// Color32 is assigned.
		/// </summary>
		public Color32 Color = new Color32(0, 0, 0, 0);

		public bool ShowLocalCoordinates;

		public string Npd;

		public string[] TranslationStrings;

		public string[] RotationStrings;

		public string AspectName;

		public string ForLoopName;

		public List<string> Transformations = new List<string>();

		public bool Visible
		{
			get
			{
				if (V == null)
				{
					return true;
				}
				// A cell whose value converts to 0.0 gives false; any other result, including
				// negative values or NaN, gives true.
				return !Helper.ToDouble(V.NumericValue).Equals(0.0);
			}
		}

		/// <summary>
		/// CHoles is read as flat triples of (diameter, x, y). A trailing incomplete triple is
		/// ignored.
		/// </summary>
		public List<Circle2D> CircularHoles
		{
			get
			{
				List<Circle2D> list = new List<Circle2D>();
				if (CHoles == null)
				{
					return list;
				}
				if (CHoles.Count <= 0)
				{
					return list;
				}
				// The bound uses integer division: with 7 cells, 7 / 3 - 1 is 1, so two circles
				// are built from cells 0-2 and 3-5.
				for (int i = 0; i <= CHoles.Count / 3 - 1; i++)
				{
					// Each circle takes x and y from the second and third cells of its triple and
					// halves the first cell to get the radius; cells 10, 3, 4 give a circle at (3,
					// 4) with radius 5.
					list.Add(new Circle2D
					{
						Position = new Vector2D(Helper.ToDouble(CHoles[i * 3 + 1].NumericValue), Helper.ToDouble(CHoles[i * 3 + 2].NumericValue)),
						Radius = Helper.ToDouble(CHoles[i * 3].NumericValue) / 2.0
					});
				}
				return list;
			}
		}

		public void SetColor(byte r, byte g, byte b, byte a)
		{
			Color = new Color32(r, g, b, a);
		}

		public double Angle1Maximum => Helper.ToDouble(A1Max.NumericValue);

		public double Angle1Minimum => Helper.ToDouble(A1Min.NumericValue);

		public double Length1Maximum => Helper.ToDouble(L1Max.NumericValue);

		public double Length1Minimum => Helper.ToDouble(L1Min.NumericValue);

		public double Angle1 => Helper.ToDouble(A1.NumericValue);

		public double Angle2 => Helper.ToDouble(A2.NumericValue);

		public double Angle3 => Helper.ToDouble(A3.NumericValue);

		public double Diameter1 => Helper.ToDouble(D1.NumericValue);

		public double Diameter2 => Helper.ToDouble(D2.NumericValue);

		public double AspectRatio1 => Helper.ToDouble(Ar1.NumericValue);

		public double AspectRatio2 => Helper.ToDouble(Ar2.NumericValue);

		public double Length1 => Helper.ToDouble(L1.NumericValue);

		public double Length2 => Helper.ToDouble(L2.NumericValue);

		public double Length3 => Helper.ToDouble(L3.NumericValue);

		public double Length4 => Helper.ToDouble(L4.NumericValue);

		public double Length5 => Helper.ToDouble(L5.NumericValue);

		public double Length6 => Helper.ToDouble(L6.NumericValue);

		public double Length7 => Helper.ToDouble(L7.NumericValue);

		public double Radius1 => Helper.ToDouble(R1.NumericValue);

		/// <summary>
		/// Text returns T1's NumericValue string unconverted, unlike the numeric properties around
		/// it.
		/// </summary>
		public string Text => T1.NumericValue;

		public int BSplineDegree1
		{
			get
			{
				// The fallback of 1 applies only when the field itself is null; a present cell is
				// always passed to Helper.ToInt, whatever it holds.
				if (BSplineDegree != null)
				{
					return Helper.ToInt(BSplineDegree.NumericValue);
				}
				return 1;
			}
		}

		/// <summary>
		/// Elements 12, 13 and 14 are the same entries that Box and Cone write as the fourth value
		/// of their first three glMultMatrixd groups.
		/// </summary>
		public Vector3D Translation => new Vector3D(TransformationMatrix[12], TransformationMatrix[13], TransformationMatrix[14]);

		public Vector3D Rotation => TransformationMatrix.Angles();

		public string Name { get; set; }

		public string Path { get; set; }

        /// <summary>
        /// Appends each parameter with a space. NaN becomes 0.001, and values are rounded to 3
        /// places and written back through ref. Numbers are written invariantly (and commas become
        /// dots), so any culture produces output like "cmd 1.5 -2".
        /// </summary>
        public static string CommandString(string text, ref double[] parameters)
		{
			string command = text;
			int lastIndex = parameters.Length - 1;
			// Example: text "cmd" with {1.5, NaN, 2.0004} yields "cmd 1.5 0.001 2", and the
			// caller's array then holds {1.5, 0.001, 2}. An empty array returns text unchanged
			// apart from the comma replacement.
			for (int i = 0; i <= lastIndex; i++)
			{
				if (double.IsNaN(parameters[i]))
				{
					parameters[i] = 0.001;
				}
				// Math.Round with no mode argument rounds midpoints to even, and the rounded value
				// overwrites the caller's element before it is formatted.
				parameters[i] = Math.Round(parameters[i], 3);
				command = string.Format(CultureInfo.InvariantCulture, "{0} {1}", command, parameters[i]);
			}
			// The replacement runs over the whole string, so any commas already in text also
			// become dots.
			command = command.Replace(",", ".");
			return command;
		}

		/// <summary>
		/// Code does nothing in Body; Box and Cone do not override it and render through ToString
		/// instead.
		/// </summary>
		public virtual void Code()
		{
		}
	}
}
