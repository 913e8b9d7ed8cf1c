using NewMath.Algebra;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
  /// <summary>
  /// Shared colours used by detectors; Green marks a recognised shape.
  /// </summary>
  public class Detector
  {
    public static readonly Color Green = new Color(0, 1, 0, 1);
    public static readonly Color Red = new Color(1, 0, 0);
  }
}
