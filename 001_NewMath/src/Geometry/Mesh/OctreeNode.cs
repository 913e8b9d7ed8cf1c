using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NewMath.Geometry.Mesh
{
  public class OctreeNode<T>
  {
    /// <summary>
    /// Loose bounds are 1.5 times the node cube, so items a little past a child's cube still fit in
    /// that child.
    /// </summary>
    private const float _looseNodeSizeFactor = 1.5f;

    public BoundsD Bounds => _looseBounds;

    public ICollection<OctreeBoundingBox<T>> Items { get; }
    public ICollection<OctreeNode<T>> Children { get; }

    private readonly float _minimumNodeSize = 1;
    private readonly List<OctreeBoundingBox<T>> _items = new List<OctreeBoundingBox<T>>();
    private readonly List<OctreeNode<T>> _children = new List<OctreeNode<T>>();

    private readonly BoundsD _nonLooseBounds;
    private BoundsD _looseBounds;

    private OctreeNode()
    {
      Items = _items.AsReadOnly();
      Children = _children.AsReadOnly();
    }

    /// <summary>
    /// Creates a new octree node from the passed items
    /// </summary>
    protected OctreeNode(ICollection<OctreeBoundingBox<T>> items) : this()
    {
      BoundsD bounds = new BoundsD();
      // True here means the bounds still wait for their first item; an empty collection leaves
      // default bounds.
      bool awaitingFirstItem = true;

      foreach (OctreeBoundingBox<T> item in items)
      {
        if (awaitingFirstItem)
        {
          bounds = item.Bounds;
          awaitingFirstItem = false;
          continue;
        }

        bounds.Encapsulate(item.Bounds);
      }

      BoundsD cube = GenerateCubeFromBoundingBox(bounds);
      _nonLooseBounds = cube;
      _looseBounds = CalculateLooseBounds(cube);

      foreach (OctreeBoundingBox<T> item in items)
        AddItemInternal(item);
    }

    /// <summary>
    /// Creates a new octree which can have new items added to it until its minimum size is reached.
    /// </summary>
    protected OctreeNode(BoundsD bounds) : this()
    {
      _nonLooseBounds = bounds;
      _looseBounds = CalculateLooseBounds(bounds);
    }

    protected OctreeNode(BoundsD bounds, float minimumNodeSize) : this(bounds)
    {
      _minimumNodeSize = minimumNodeSize;
    }

    private static BoundsD CalculateLooseBounds(BoundsD bounds)
    {
      BoundsD newBounds = bounds;
      newBounds.Size = bounds.Size * _looseNodeSizeFactor;
      return newBounds;
    }

    /// <summary>
    /// Performs a breadth first traversal of all the nodes, and returns all the nodes contained in the tree (including this).
    /// </summary>
    public IEnumerable<OctreeNode<T>> GetAllNodes()
    {
      yield return this;
      foreach (OctreeNode<T> child in Children)
        foreach (OctreeNode<T> item in child.GetAllNodes())
          yield return item;
    }

    /// <summary>
    /// The cube keeps box.Min and grows all sides to the longest edge, e.g. 2x5x3 becomes 5x5x5.
    /// </summary>
    protected static BoundsD GenerateCubeFromBoundingBox(BoundsD box)
    {
      // 1: find which dimension is larger
      // 2. pad the smaller dimensions to be equal to the larger
      double l = Math.Max(box.Size.X, box.Size.Y);
      l = Math.Max(l, box.Size.Z);

      var b = new BoundsD();
      b.SetMinMax(box.Min, box.Min + new Vector3D(l, l, l));
      return b;
    }

    /// <summary>
    /// Returns false if this is a leaf node, true otherwise
    /// </summary>
    public bool HasChildren()
    {
      return _children.Count != 0;
    }

    /// <summary>
    /// Adds 8 child nodes to this node
    /// </summary>
    private void AddChildNodes()
    {
      // Each child is half the parent's size with its centre a quarter away on each axis.
      var quarter = _nonLooseBounds.Extents / 2;
      var length = _nonLooseBounds.Extents;
      
      //all the new bounds are half the size of the current bounds (objects can be at max half the size of ('outer') node.

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X - quarter.X, _nonLooseBounds.Center.Y - quarter.Y, _nonLooseBounds.Center.Z - quarter.Z), length), _minimumNodeSize
        ));

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X - quarter.X, _nonLooseBounds.Center.Y - quarter.Y, _nonLooseBounds.Center.Z + quarter.Z), length), _minimumNodeSize
        ));

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X - quarter.X, _nonLooseBounds.Center.Y + quarter.Y, _nonLooseBounds.Center.Z - quarter.Z), length), _minimumNodeSize
        ));

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X - quarter.X, _nonLooseBounds.Center.Y + quarter.Y, _nonLooseBounds.Center.Z + quarter.Z), length), _minimumNodeSize
        ));

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X + quarter.X, _nonLooseBounds.Center.Y - quarter.Y, _nonLooseBounds.Center.Z - quarter.Z), length), _minimumNodeSize
        ));

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X + quarter.X, _nonLooseBounds.Center.Y - quarter.Y, _nonLooseBounds.Center.Z + quarter.Z), length), _minimumNodeSize
        ));

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X + quarter.X, _nonLooseBounds.Center.Y + quarter.Y, _nonLooseBounds.Center.Z - quarter.Z), length), _minimumNodeSize
        ));

      _children.Add(new OctreeNode<T>(
        new BoundsD(new Vector3D(_nonLooseBounds.Center.X + quarter.X, _nonLooseBounds.Center.Y + quarter.Y, _nonLooseBounds.Center.Z + quarter.Z), length), _minimumNodeSize
        ));

    }

    /// <summary>
    /// Determine which node the object belongs to based on dividing the bounding up into 8 octants
    /// </summary>
    /// <param name="itemBounds">The potential item bounding box.</param>
    private int CalculateChildIndex(BoundsD itemBounds)
    {
      Vector3D itemBoxCenter = itemBounds.Center;
      Vector3D youBoxCenter = Bounds.Center;

      // The bits x=4, y=2, z=1 match the order children are added in.
      int childIndex = (itemBoxCenter.X <= youBoxCenter.X ? 0 : 4)
                         + (itemBoxCenter.Y <= youBoxCenter.Y ? 0 : 2)
                         + (itemBoxCenter.Z <= youBoxCenter.Z ? 0 : 1);
      return childIndex;
    }

    /// <summary>
    /// Adds the passed item to this, if this is a leaf node (and it still fits the space), otherwise it'll add it to a child node
    /// </summary>
    protected void AddItemInternal(OctreeBoundingBox<T> item)
    {
      // Leaves split on first insert until the loose size reaches the minimum node size.
      if (_children.Count == 0 && CanBoundsBeSplit())
      {
        AddChildNodes();
      }

      OctreeNode<T> containingSubNode = null;
      if (_children.Count != 0)
      {
        int index = CalculateChildIndex(item.Bounds);
        OctreeNode<T> childNode = _children[index];
        // An item stays in this node unless it fits wholly within the chosen child's loose bounds.
        if (childNode.Bounds.Contains(item.Bounds.Min) && childNode.Bounds.Contains(item.Bounds.Max)) containingSubNode = childNode;
      }
      if (containingSubNode != null) containingSubNode.AddItemInternal(item);
      else _items.Add(item);
    }

    private bool CanBoundsBeSplit()
    {
      return Math.Min(Math.Min(Bounds.Size.X, Bounds.Size.Y), Bounds.Size.Z) > _minimumNodeSize;
    }

    protected void OptimizeBounds()
    {
      BoundsD bounds = new BoundsD();
      bool boundsInitialized = false;

      foreach (OctreeNode<T> node in Children)
      {
        node.OptimizeBounds();

        if (!boundsInitialized)
        {
          bounds = node.Bounds;
          boundsInitialized = true;
        }
        else
        {
          bounds.Encapsulate(node.Bounds);
        }
      }

      foreach (OctreeBoundingBox<T> item in Items)
      {
        if (!boundsInitialized)
        {
          bounds = item.Bounds;
          boundsInitialized = true;
        }
        else
        {
          bounds.Encapsulate(item.Bounds);
        }
      }

      // A node with no children or items gets zero-size bounds at its centre.
      if (!boundsInitialized)
         bounds = new BoundsD(_nonLooseBounds.Center, Algebra.Vector3D.Zero);
      _looseBounds = bounds;
    }

    protected void MoveSingleChildrenUpwards()
    {
      for (int i = 0; i < _children.Count; i++)
      {
        OctreeNode<T> node = _children[i];

        node.MoveSingleChildrenUpwards();

        // A node with one child and no items is replaced by that child.
        if (node._children.Count == 1 && node._items.Count == 0)
        {
          _children[i] = node._children[0];
        }
      }
    }

    protected bool TryRemoveIfEmpty()
    {
      bool canBeRemoved = _items.Count == 0;

      _children.RemoveAll(c =>
      {
        bool removeNode = c.TryRemoveIfEmpty();
        if (!removeNode)
          canBeRemoved = false;
        return removeNode;
      });

      // True only when this node and all its children hold no items.
      return canBeRemoved;
    }

    public IEnumerable<OctreeBoundingBox<T>> FindOverlappingItemsByBounds(BoundsD box)
    {
      Queue<OctreeNode<T>> childQueue = new Queue<OctreeNode<T>>(50);
      childQueue.Enqueue(this);

      while (childQueue.Count > 0)
      {
        // Intesects with child bounds?
        OctreeNode<T> node = childQueue.Dequeue();
        // Items in a node are tested only when the node's bounds meet the box.
        if (node.Bounds.Intersects(box))
        {
          // Yes, add overlapping children to queue
          foreach (OctreeBoundingBox<T> item in node._items)
          {
            // add item if it intersects
            if (box.Intersects(item.Bounds))
              yield return item;
          }

          foreach (OctreeNode<T> item in node._children)
          {
            childQueue.Enqueue(item);
          }
        }
      }
    }

    protected bool FillUpToLimitInternal(int limit, Func<ICollection<OctreeBoundingBox<T>>, int> itemsLimitValue)
    {
      bool childChanged = false;

      bool thisIsNotEmpty = false;
      foreach (OctreeNode<T> node in Children)
      {
        childChanged |= node.FillUpToLimitInternal(limit, itemsLimitValue);
        thisIsNotEmpty |= node.Items.Count > 0;
      }

      // Children's items are pulled up only when no child changed, some child has items, and the
      // total value stays within limit.
      if (!childChanged && thisIsNotEmpty && Children.Sum(c => itemsLimitValue(c.Items)) + itemsLimitValue(Items) <= limit)
      {
        foreach (OctreeNode<T> node in Children)
        {
          _items.AddRange(node.Items);
          node._items.Clear();
        }
        thisIsNotEmpty = false;
      }

      return childChanged || thisIsNotEmpty;
    }
  }
}
