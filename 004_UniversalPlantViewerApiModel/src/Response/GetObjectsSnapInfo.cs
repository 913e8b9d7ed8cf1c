/*
 * Maps each object GUID to snap geometry: points, circles with a center, a float radius and a
 * normal, and edges given as vertex lists.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjectsSnapInfo
    {
        public Dictionary<Guid, SnapInfo> ObjectsSnapInfo { get; set; }
    }

    public class SnapInfo
    {
        public List<Vector3> Points;

        public List<SnapCircle> Circles;

        public List<List<Vector3>> Edges;
    }

    public class SnapCircle
    {
        public Vector3 Center;

        public float Radius;

        public Vector3 Normal;
    }
}
