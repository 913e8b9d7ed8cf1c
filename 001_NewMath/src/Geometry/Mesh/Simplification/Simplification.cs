/*
 * Simplifies a triangle mesh by edge collapse driven by plane-based error sums (Quality).
 * Construction centers the vertices on their mean and loads them with the flat triangle index list
 * into a MeshDatabase. It then gives each vertex the summed Quality of its faces and creates one
 * EdgeCost per edge, index-aligned with the database's edge list. Simplify raises an error
 * threshold geometrically pass after pass and collapses each edge whose cost falls below it; a
 * collapse merges the edge's Start vertex into End and locks nearby edges so their costs are
 * recomputed before next use. ToMesh emits the surviving faces with compacted indices through
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NewMath.Algebra;
using NewMath.Utils;
using UnityEngine;

namespace NewMath.Geometry.Mesh.Simplification;

public class Simplification
{
	/// <summary>
	/// Cached result for one edge: Cost is the error at MinPos, the position End moves to on
	/// collapse, and Quad is the sum of both endpoints' Quality, which is stored on the merged
	/// vertex.
	/// </summary>
	public class EdgeCost
	{
		public double Cost;

		public Vector3D MinPos;

		public Quality Quad;
	}

	private enum OperationType
	{
		Add,
		Remove
	}

	private struct EdgeCostOperation
	{
		public readonly OperationType Operation;

		public readonly EdgeCost EdgeCost;

		public EdgeCostOperation(OperationType operation, EdgeCost edgeCost)
		{
			Operation = operation;
			EdgeCost = edgeCost;
		}
	}

	public const int DefaultIterationCount = 65;

	private const double _minimumDistance = 1E-06;

	private const double _boundaryPenalty = 1.0;

	private const int _refreshAllCostsAfterIterations = 100;

	private const double _startQualityTreshold = 1E-09;

	private double _speed = 1.0;

	private List<EdgeCost> _edgeCosts;

	private MeshDatabase _meshDatabase;

	private Vector3D _vertexOffset;

	private bool _useUvs;

	private bool _useColors;

	private int _iterCounter;

	/// <summary>
	/// Per-thread pool of EdgeCost objects; the reset action clears all three fields so that a
	/// reused object starts like a new one.
	/// </summary>
	private readonly ThreadLocal<ObjectPool<EdgeCost>> _edgeCostPool = new ThreadLocal<ObjectPool<EdgeCost>>(() => new ObjectPool<EdgeCost>(2048, delegate(EdgeCost cost)
	{
		cost.Cost = 0.0;
		cost.MinPos = Vector3D.Zero;
		cost.Quad = default(Quality);
	}, () => new EdgeCost()));

	private List<Edge> _edges => _meshDatabase.Edges;

	public Simplification(IList<Vector3D> vertices, IList<Vector2D> uvs, IList<Color32> colors, IList<int> triangles)
	{
		InitMeshDatabase(vertices, uvs, colors, triangles);
		InitCosts();
	}

	/// <summary>
	/// Runs up to 100 passes toward quality 1.0 and stops early once the valid face count reaches
	/// targetFaceCount.
	/// </summary>
	public void Simplify(int targetFaceCount)
	{
		IterativeSimplify(1.0, 100.0, targetFaceCount);
	}

	public void Simplify(double targetQuality, int iterationCount = 55)
	{
		IterativeSimplify(targetQuality, iterationCount, -1);
	}

	/// <summary>
	/// speed is the per-pass growth factor that takes the threshold from 1e-9 to targetQuality in
	/// iterationCount steps: targetQuality 1.0 with 100 passes gives (1e9)^(1/100) ≈ 1.23, so the
	/// thresholds run 1.23e-9, 1.51e-9, … up to about 1. Passes stop once the threshold exceeds
	/// targetQuality or, when targetFaceCount is above −1, once enough faces are gone.
	/// </summary>
	private void IterativeSimplify(double targetQuality, double iterationCount, int targetFaceCount)
	{
		if (iterationCount < 1.0 || iterationCount > 300.0)
		{
			throw new Exception("this value must be 1 < val <= 300");
		}
		if (targetQuality <= 2E-09)
		{
			throw new Exception("target quality should be larger");
		}
		if (targetFaceCount > -1 && _meshDatabase.ValidFaceCount < targetFaceCount)
		{
			throw new Exception("target face count cannot be higher than starting face count");
		}
		double ratio = targetQuality / _startQualityTreshold;
		double exponent = 1.0 / iterationCount;
		_speed = Math.Pow(ratio, exponent);
		if (Math.Abs(_speed - 1.0) < 1E-05)
		{
			throw new Exception("target quality should be larger");
		}
		double treshold = _startQualityTreshold * _speed;
		do
		{
			CollapseAllEdgesUnderTreshold(treshold);
			// _iterCounter is a field, so the refresh on every 100th pass counts passes across
			// Simplify calls on this instance.
			_iterCounter++;
			treshold *= _speed;
			bool continues = targetQuality >= treshold;
			if (targetFaceCount > -1 && _meshDatabase.ValidFaceCount <= targetFaceCount)
			{
				continues = false;
			}
			if (continues && _iterCounter % _refreshAllCostsAfterIterations == 0)
			{
				UpdateAllCosts();
			}
		}
		while (targetQuality >= treshold && (targetFaceCount <= -1 || _meshDatabase.ValidFaceCount > targetFaceCount));
	}

	/// <summary>
	/// Recomputes the cost of every locked, undeleted edge and unlocks it; unlocked edges keep
	/// their cached cost.
	/// </summary>
	private void UpdateAllCosts()
	{
		for (int i = 0; i < _edges.Count; i++)
		{
			if (!_edges[i].IsDeleted && _edges[i].IsLocked)
			{
				_edgeCosts[i] = CalculateCost(_edges[i], _meshDatabase);
				_edges[i].IsLocked = false;
			}
		}
	}

	/// <summary>
	/// One pass in index order; a collapse locks the neighbouring edges, so later edges in the same
	/// pass get fresh costs from CanCollapseEdge.
	/// </summary>
	private void CollapseAllEdgesUnderTreshold(double treshold)
	{
		for (int i = 0; i < _edges.Count; i++)
		{
			if (CanCollapseEdge(i, treshold))
			{
				CollapseEdge(_edges, _edgeCosts, i);
			}
		}
	}

	/// <summary>
	/// A locked edge whose stale cost is already above the threshold is rejected without
	/// recomputing. Otherwise its cost is recomputed and cached, the lock is cleared, and the fresh
	/// cost is tested. A collapse that would flip an adjacent face is also refused.
	/// </summary>
	private bool CanCollapseEdge(int edgeIndex, double treshold)
	{
		if (_edges[edgeIndex].IsDeleted)
		{
			return false;
		}
		if (_edges[edgeIndex].IsLocked)
		{
			if (_edgeCosts[edgeIndex].Cost > treshold)
			{
				return false;
			}
			EdgeCost edgeCost = CalculateCost(_edges[edgeIndex], _meshDatabase);
			_edgeCosts[edgeIndex] = edgeCost;
			_edges[edgeIndex].IsLocked = false;
		}
		if (_edgeCosts[edgeIndex].Cost > treshold)
		{
			return false;
		}
		if (IsAnyFlipped(_edges[edgeIndex], _edgeCosts[edgeIndex].MinPos, _meshDatabase))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// If either UV coordinate differs by more than 0.8 between the endpoints, the UV is left alone
	/// and false is returned, which keeps End at its old position; otherwise End's UV moves toward
	/// Start's by relation.
	/// </summary>
	private static bool HandleUV(ref MeshDatabase.VertexInfo vertexInfoEnd, MeshDatabase.VertexInfo vertexInfoStart, bool registerPos, double relation)
	{
		double du = Math.Abs(vertexInfoEnd.Uv.X - vertexInfoStart.Uv.X);
		double dv = Math.Abs(vertexInfoEnd.Uv.Y - vertexInfoStart.Uv.Y);
		if (du > 0.8 || dv > 0.8)
		{
			registerPos = false;
		}
		else
		{
			vertexInfoEnd.Uv = vertexInfoStart.Uv * relation + vertexInfoEnd.Uv * (1.0 - relation);
		}
		return registerPos;
	}

	/// <summary>
	/// Weight of Start's attributes in the merged vertex: 0 when MinPos sits on End, 1 when it sits
	/// on Start, otherwise the distance from End to MinPos over the edge length, for example 0.5
	/// for the midpoint.
	/// </summary>
	private static double GetCollapseRelation(MeshDatabase.VertexInfo vertexInfoStart, MeshDatabase.VertexInfo vertexInfoEnd, Vector3D edgeCostMinPos)
	{
		double epsilon = 1E-08;
		if (vertexInfoEnd.Vector.DistanceTo(edgeCostMinPos) < epsilon)
		{
			return 0.0;
		}
		if (vertexInfoStart.Vector.DistanceTo(edgeCostMinPos) < epsilon)
		{
			return 1.0;
		}
		return vertexInfoEnd.Vector.DistanceTo(edgeCostMinPos) / vertexInfoStart.Vector.DistanceTo(vertexInfoEnd.Vector);
	}

	/// <summary>
	/// Merges Start into End. Edge and face sets are captured before HandleFaces rewrites them;
	/// faces holding both endpoints become invalid, and the others are rewired to End. End then
	/// takes MinPos (unless the UV check refused it), the combined Quad, and blended UV and colour.
	/// After that, Start's edges are retargeted, invalid faces are cleared around End, and its
	/// neighbours' edges are locked for recomputation.
	/// </summary>
	private void CollapseEdge(List<Edge> edges, List<EdgeCost> edgeCosts, int index)
	{
		Vector3D minPos = edgeCosts[index].MinPos;
		Quality quad = edgeCosts[index].Quad;
		edges[index].SetDeleted();
		edgeCosts[index].MinPos = Vector3D.Left;
		_meshDatabase.SetVertexDeleted(edges[index].Start);
		HashSet<int> edgesAtStart = _meshDatabase.GetVertexInfo(edges[index].Start).GetValidEdges(edges);
		HashSet<int> edgesAtEnd = _meshDatabase.GetVertexInfo(edges[index].End).GetValidEdges(edges);
		HashSet<int> facesAtEnd = _meshDatabase.GetAdjacentFaceIndicesOfVertex(edges[index].End);
		HashSet<int> facesAtStart = _meshDatabase.GetAdjacentFaceIndicesOfVertex(edges[index].Start);
		HandleFaces(edges, index, facesAtStart, facesAtEnd);
		MeshDatabase.VertexInfo vertexInfoEnd = _meshDatabase.GetVertexInfo(edges[index].End);
		MeshDatabase.VertexInfo vertexInfoStart = _meshDatabase.GetVertexInfo(edges[index].Start);
		bool registerPos = true;
		double relation = 0.0;
		if (_useUvs || _useColors)
		{
			relation = GetCollapseRelation(vertexInfoStart, vertexInfoEnd, minPos);
			if (_useUvs)
			{
				registerPos = HandleUV(ref vertexInfoEnd, vertexInfoStart, registerPos, relation);
			}
			if (_useColors)
			{
				vertexInfoEnd.Color = Color32.Lerp(vertexInfoEnd.Color, vertexInfoStart.Color, (float)relation);
			}
		}
		if (registerPos)
		{
			vertexInfoEnd.Vector = minPos;
		}
		vertexInfoEnd.Quad = quad;
		_meshDatabase.SetVertex(edges[index].End, vertexInfoEnd);
		HandleEdgesAtStart(edgesAtStart, edgesAtEnd, edges[index].Start, edges[index].End);
		RemoveUnvalidFaceIndicesFromVertexNeighborhood(edges[index].End);
		_meshDatabase.LockAllNeighborEdges(edges[index].End);
	}

	private void RemoveUnvalidFaceIndicesFromVertexNeighborhood(int vertexIndex)
	{
		foreach (int allNeighborVertexIndex in _meshDatabase.GetAllNeighborVertexIndices(vertexIndex))
		{
			_meshDatabase.ClearUnvalidFacesFromVertex(allNeighborVertexIndex);
		}
		_meshDatabase.ClearUnvalidFacesFromVertex(vertexIndex);
	}

	private void HandleFaces(List<Edge> edges, int index, HashSet<int> facesAtStart, HashSet<int> facesAtEnd)
	{
		foreach (int item in facesAtStart)
		{
			if (facesAtEnd.Contains(item))
			{
				SetFaceInvalid(item);
				continue;
			}
			_meshDatabase.ReplaceFacesOldVertexIndexWithNew(item, edges[index].Start, edges[index].End);
			_meshDatabase.AddAdjacentFaceToVertex(edges[index].End, item);
		}
	}

	/// <summary>
	/// Each of Start's edges is repointed to End; if it now matches one of End's edges it is a
	/// duplicate and is deleted, otherwise it joins End's edge set.
	/// </summary>
	public void HandleEdgesAtStart(IEnumerable<int> edgesAtStart, IEnumerable<int> edgesAtTheEnd, int startIndex, int endIndex)
	{
		foreach (int item in edgesAtStart)
		{
			_meshDatabase.Edges[item].TryReplaceAny(startIndex, endIndex);
			foreach (int endEdge in edgesAtTheEnd)
			{
				Edge other = _meshDatabase.Edges[endEdge];
				if (_meshDatabase.Edges[item].Equals(other))
				{
					_meshDatabase.Edges[item].SetDeleted();
				}
			}
			if (!_meshDatabase.Edges[item].IsDeleted)
			{
				_meshDatabase.GetVertexInfo(endIndex).Edges.Add(item);
			}
		}
	}

	/// <summary>
	/// Faces live in one flat index list, and a face index is the position of its first corner; −1
	/// in all three slots marks the face invalid.
	/// </summary>
	private void SetFaceInvalid(int faceIndex)
	{
		_meshDatabase.GetFaces[faceIndex] = -1;
		_meshDatabase.GetFaces[faceIndex + 1] = -1;
		_meshDatabase.GetFaces[faceIndex + 2] = -1;
	}

	/// <summary>
	/// UVs and colours are used only when their lists are non-empty, and then need one entry per
	/// vertex. Vertices are stored relative to their mean, which ToMesh adds back. Per-vertex
	/// Quality is summed only after every face has been registered with its corners.
	/// </summary>
	private void InitMeshDatabase(IList<Vector3D> vertices, IList<Vector2D> uvs, IList<Color32> colors, IList<int> faces)
	{
		_useUvs = uvs.Count > 0;
		_useColors = colors.Count > 0;
		Vector3D sum = vertices.Aggregate(default(Vector3D), (Vector3D current, Vector3D vertice) => current + vertice);
		_vertexOffset = sum / vertices.Count;
		MeshDatabase.VertexInfo[] vertexInfos = new MeshDatabase.VertexInfo[vertices.Count];
		for (int i = 0; i < vertices.Count; i++)
		{
			Vector3D p = vertices[i];
			vertexInfos[i] = new MeshDatabase.VertexInfo(p - _vertexOffset, _useUvs ? uvs[i] : Vector2D.Zero, _useColors ? colors[i] : default(Color32));
		}
		_meshDatabase = new MeshDatabase(vertexInfos, faces);
		for (int j = 0; j < faces.Count - 1; j += 3)
		{
			_meshDatabase.AddFaceIndexToVertices(faces[j], faces[j + 1], faces[j + 2], j);
		}
		for (int k = 0; k < _meshDatabase.VertexCount; k++)
		{
			MeshDatabase.VertexInfo vertexInfo = _meshDatabase.GetVertexInfo(k);
			vertexInfo.Quad = GetVertexQuad(k);
			_meshDatabase.SetVertex(k, vertexInfo);
		}
	}

	private Quality GetVertexQuad(int index)
	{
		Quality quality = default(Quality);
		foreach (int item in _meshDatabase.GetAdjacentFaceIndicesOfVertex(index))
		{
			quality += CalculateQuad(item, _meshDatabase);
		}
		return quality;
	}

	private void InitCosts()
	{
		_edgeCosts = new List<EdgeCost>(new EdgeCost[_meshDatabase.Edges.Count]);
		for (int i = 0; i < _edges.Count; i++)
		{
			_edgeCosts[i] = new EdgeCost();
		}
	}

	private int CountUniqueEdges()
	{
		HashSet<int> hashSet = new HashSet<int>();
		for (int i = 0; i < _meshDatabase.VertexCount; i++)
		{
			MeshDatabase.VertexInfo vertexInfo = _meshDatabase.GetVertexInfo(i);
			if (vertexInfo.Edges == null)
			{
				continue;
			}
			foreach (int edge in vertexInfo.Edges)
			{
				hashSet.Add(edge);
			}
		}
		return hashSet.Count;
	}

	/// <summary>
	/// q.MinError() proposes the best position for the combined Quality; a Zero result is treated
	/// as no usable optimum, and the choice falls back to the endpoints and the midpoint.
	/// </summary>
	private static void MinError(Edge edge, out Vector3D minPos, out double minError, out Quality q, MeshDatabase faceDatabase)
	{
		MeshDatabase.VertexInfo startInfo = faceDatabase.GetVertexInfo(edge.Start);
		MeshDatabase.VertexInfo endInfo = faceDatabase.GetVertexInfo(edge.End);
		q = startInfo.Quad + endInfo.Quad;
		Vector3D optimum = q.MinError();
		if (optimum.Equals(Vector3D.Zero))
		{
			MinErrorOnEdge(startInfo.Vector, endInfo.Vector, q, out minPos, out minError);
		}
		else
		{
			minError = q * optimum;
			minPos = optimum;
		}
	}

	/// <summary>
	/// Picks the lowest of the start, end and midpoint errors; ties between the endpoints go to
	/// vi1, and ties with the midpoint go to the midpoint. Errors 3, 5 and 2 give the midpoint with
	/// error 2.
	/// </summary>
	private static void MinErrorOnEdge(Vector3D vi0, Vector3D vi1, Quality q, out Vector3D bestPos, out double minError)
	{
		Vector3D midpoint = (vi0 + vi1) * 0.5;
		double error0 = q * vi0;
		double error1 = q * vi1;
		double errorMid = q * midpoint;
		if (error0 < error1)
		{
			bestPos = ((error0 < errorMid) ? vi0 : midpoint);
			minError = ((error0 < errorMid) ? error0 : errorMid);
		}
		else
		{
			bestPos = ((error1 < errorMid) ? vi1 : midpoint);
			minError = ((error1 < errorMid) ? error1 : errorMid);
		}
	}

	private static Vector3D GetNormal(int faceIndex, MeshDatabase faceDatabase)
	{
		return GetNormal(faceDatabase.GetVertexInfo(faceDatabase.GetFaces[faceIndex + 1]).Vector, faceDatabase.GetVertexInfo(faceDatabase.GetFaces[faceIndex + 2]).Vector, faceDatabase.GetVertexInfo(faceDatabase.GetFaces[faceIndex]).Vector);
	}

	private static Vector3D GetNormal(Vector3D v0, Vector3D v1, Vector3D v2)
	{
		return (v1 - v0) * (v2 - v0);
	}

	/// <summary>
	/// Plane through edge a–b and a point offset from a along the face's GetNormal direction by the
	/// edge length (at least 1e-6), so the plane contains the edge and that direction.
	/// </summary>
	private static Vector4D PerpendicularPlane(int faceIndex, int a, int b, MeshDatabase faceDatabase)
	{
		Vector3D pointA = faceDatabase.GetVertexInfo(a).Vector;
		Vector3D pointB = faceDatabase.GetVertexInfo(b).Vector;
		return Plane.FromTriangle(pointA, pointB, Math.Max(_minimumDistance, pointA.DistanceTo(pointB)) * GetNormal(faceIndex, faceDatabase).Normalized + pointA);
	}

	/// <summary>
	/// Faces containing both endpoints vanish in the collapse and are skipped; every other face
	/// around Start or End is tested with its endpoint corners moved to minPos.
	/// </summary>
	private static bool IsAnyFlipped(Edge edge, Vector3D minPos, MeshDatabase meshDatabase)
	{
		foreach (int faceIndex in meshDatabase.GetAdjacentFaceIndicesOfVertex(edge.Start))
		{
			if (meshDatabase.GetFaces[faceIndex] != edge.End && meshDatabase.GetFaces[faceIndex + 1] != edge.End && meshDatabase.GetFaces[faceIndex + 2] != edge.End && IsNormalFlipped(edge, minPos, faceIndex, meshDatabase))
			{
				return true;
			}
		}
		foreach (int item in meshDatabase.GetAdjacentFaceIndicesOfVertex(edge.End))
		{
			if (meshDatabase.GetFaces[item] != edge.Start && meshDatabase.GetFaces[item + 1] != edge.Start && meshDatabase.GetFaces[item + 2] != edge.Start && IsNormalFlipped(edge, minPos, item, meshDatabase))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsNormalFlipped(Edge edge, Vector3D minPos, int faceIndex, MeshDatabase faceDatabase)
	{
		Vector3D normal = GetNormal(faceIndex, faceDatabase);
		Vector3D v = GetNormal(edge.Contains(faceDatabase.GetFaces[faceIndex]) ? minPos : faceDatabase.GetVertexInfo(faceDatabase.GetFaces[faceIndex]).Vector, edge.Contains(faceDatabase.GetFaces[faceIndex + 1]) ? minPos : faceDatabase.GetVertexInfo(faceDatabase.GetFaces[faceIndex + 1]).Vector, edge.Contains(faceDatabase.GetFaces[faceIndex + 2]) ? minPos : faceDatabase.GetVertexInfo(faceDatabase.GetFaces[faceIndex + 2]).Vector);
		// A dot product of zero or below, including one where the new normal has zero length,
		// counts as flipped.
		return Vector3D.Dot(normal, v) <= 0.0;
	}

	/// <summary>
	/// Returns a pooled EdgeCost from the calling thread's pool, filled with the MinError result.
	/// </summary>
	private EdgeCost CalculateCost(Edge edge, MeshDatabase meshDatabase)
	{
		MinError(edge, out var minPos, out var minError, out var q, meshDatabase);
		EdgeCost edgeCost = _edgeCostPool.Value.New();
		edgeCost.Cost = minError;
		edgeCost.MinPos = minPos;
		edgeCost.Quad = q;
		return edgeCost;
	}

	/// <summary>
	/// Quality of the face's own plane plus, for each side with only one adjacent face, the
	/// perpendicular plane along that side weighted by _boundaryPenalty, so moving a vertex off
	/// that border plane adds error.
	/// </summary>
	private static Quality CalculateQuad(int faceIndex, MeshDatabase faceDatabase)
	{
		int a = faceDatabase.GetFaces[faceIndex];
		int b = faceDatabase.GetFaces[faceIndex + 1];
		int c = faceDatabase.GetFaces[faceIndex + 2];
		Quality quality = new Quality(Plane.FromTriangle(faceDatabase.GetVertexInfo(a).Vector, faceDatabase.GetVertexInfo(b).Vector, faceDatabase.GetVertexInfo(c).Vector));
		if (faceDatabase.CountFacesAlongEdge(a, b) == 1)
		{
			quality += new Quality(PerpendicularPlane(faceIndex, a, b, faceDatabase)) * _boundaryPenalty;
		}
		if (faceDatabase.CountFacesAlongEdge(b, c) == 1)
		{
			quality += new Quality(PerpendicularPlane(faceIndex, b, c, faceDatabase)) * _boundaryPenalty;
		}
		if (faceDatabase.CountFacesAlongEdge(c, a) == 1)
		{
			quality += new Quality(PerpendicularPlane(faceIndex, c, a, faceDatabase)) * _boundaryPenalty;
		}
		return quality;
	}

	/// <summary>
	/// New indices follow the order of first use in valid faces, so vertices that no valid face
	/// uses are dropped. Each new vertex's position (with the offset added back), UV and colour are
	/// emitted in that same order before its triangle. The UV and colour callbacks run only when
	/// those inputs were given.
	/// </summary>
	public void ToMesh(Action<Vector3D> generatedVertexCallback, Action<Vector2D> generatedUvCallback, Action<Color32> generatedColorCallback, Action<int, int, int> generatedTriangleCallback)
	{
		Dictionary<int, int> newIndices = new Dictionary<int, int>();
		for (int i = 0; i < _meshDatabase.GetFaces.Count - 1; i += 3)
		{
			if (!_meshDatabase.IsFaceValid(i))
			{
				continue;
			}
			int a = _meshDatabase.GetFaces[i];
			int b = _meshDatabase.GetFaces[i + 1];
			int c = _meshDatabase.GetFaces[i + 2];
			int[] corners = new int[3] { a, b, c };
			foreach (int corner in corners)
			{
				MeshDatabase.VertexInfo vertexInfo = _meshDatabase.GetVertexInfo(corner);
				if (!newIndices.ContainsKey(corner))
				{
					newIndices.Add(corner, newIndices.Count);
					generatedVertexCallback(vertexInfo.Vector + _vertexOffset);
					if (_useUvs)
					{
						generatedUvCallback(vertexInfo.Uv);
					}
					if (_useColors)
					{
						generatedColorCallback(vertexInfo.Color);
					}
				}
			}
			generatedTriangleCallback(newIndices[a], newIndices[b], newIndices[c]);
		}
	}
}
