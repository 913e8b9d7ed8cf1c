/*
 * Pairs a stored item with its box for the octree; equality and hashing compare both the item and
 * the bounds, so equal items with different bounds are distinct.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;

namespace NewMath.Geometry.Mesh
{
  public readonly struct OctreeBoundingBox<T>
  {
    public readonly T Item;
    public readonly BoundsD Bounds;

    public OctreeBoundingBox(T item, BoundsD bounds)
    {
      Item = item;
      Bounds = bounds;
    }

    public bool Equals(OctreeBoundingBox<T> other) => EqualityComparer<T>.Default.Equals(Item, other.Item) && Bounds.Equals(other.Bounds);

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;

      return obj is OctreeBoundingBox<T> && Equals((OctreeBoundingBox<T>) obj);
    }

    /// <summary>
    /// Multiplying by the prime 397 before the xor keeps equal item and bounds hashes from
    /// cancelling out.
    /// </summary>
    public override int GetHashCode() => (EqualityComparer<T>.Default.GetHashCode(Item) * 397) ^ Bounds.GetHashCode();
  }
}
