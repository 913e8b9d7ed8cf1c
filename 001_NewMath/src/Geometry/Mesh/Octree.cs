/*
 * Root of the octree: the constructors size it from items or bounds, and AddItem and FillUpToLimit
 * are allowed only until Optimize runs, after which both throw.
 */
using System;
using System.Collections.Generic;

namespace NewMath.Geometry.Mesh
{
  public class Octree<T> : OctreeNode<T>
  {
    private bool _isOptimized;

    public Octree(ICollection<OctreeBoundingBox<T>> items) : base(items)
    {
    }

    public Octree(NewMath.Algebra.BoundsD bounds)
        : base(GenerateCubeFromBoundingBox(bounds))
    {
    }

    public Octree(NewMath.Algebra.BoundsD bounds, float minimumNodeSize)
        : base(GenerateCubeFromBoundingBox(bounds), minimumNodeSize)
    {
    }

    public void AddItem(OctreeBoundingBox<T> item)
    {
      if (_isOptimized)
        throw new InvalidOperationException("No more modifications allowed after the Optimize function was called");

      AddItemInternal(item);
    }

    /// <summary>
    /// Empty nodes are pruned first so nodes left with one child can be collapsed, and bounds are
    /// shrunk last to fit the final tree.
    /// </summary>
    public void Optimize()
    {
      _isOptimized = true;
      TryRemoveIfEmpty();
      MoveSingleChildrenUpwards();
      OptimizeBounds();
    }

    public void FillUpToLimit(int limit, Func<ICollection<OctreeBoundingBox<T>>, int> itemsLimitValue)
    {
      if (_isOptimized)
        throw new InvalidOperationException("No more modifications allowed after the Optimize function was called");

      FillUpToLimitInternal(limit, itemsLimitValue);
    }
  }
}
