/*
 * Shared base for mesh elements built from three or more nodes, treated as a closed ring. Edge
 * vectors, lengths and corner angles come from consecutive node locations. Lengths, angles and
 * per-metric quality values are cached on first use and kept until SetModified clears them, so
 * SetModified must be called after node locations change.
 */
namespace GartaVia.Steel.Fem.Impl
{
    using System;
    using C5;
    using GartaVia.Geometry;
    using Soldemex.Util;

    public abstract class AbstractElement : IElement
    {
        internal static bool REGISTER_NODES = false;
        private HashDictionary<MetricType, double?> _qualityMap;
        private readonly int _nr;
        private readonly IList<INode> _nodeList;
        protected internal double[] _edgeLengts;
        protected internal double[] _cornerAngles;

        public abstract TypeofElement Type { get; }

        /// <summary>
        /// Keeps one value per metric type and computes it through the metric's Value on first
        /// request. The map itself is created lazily and dropped by SetModified.
        /// </summary>
        public virtual double GetQuality(IMetric m)
        {
            if ( _qualityMap == null )
                _qualityMap = new HashDictionary<MetricType, double?>();
            var result = _qualityMap.Get(m.Type);
            if ( !result.HasValue )
            {
                result = m.Value(this);
                _qualityMap.Add(m.Type, result);
            }
            return result.Value;
        }

        /// <summary>
        /// Fewer than three nodes throws. When registerToNodes is set, each node is told about this
        /// element.
        /// </summary>
        protected internal AbstractElement(int nr, bool registerToNodes, params INode[] nodes)
        {
            // if a face(4/3) contains only 2 nodes it's not tested
            if ( nodes.Length < 3 )
                throw new ArgumentException("Cannot created element with less than 3 nodes");
            _nr = nr;
            _nodeList = new ArrayList<INode>(C5.Utils.Arrays.AsList(nodes));
            if ( registerToNodes )
            {
                foreach ( INode node in _nodeList )
                    node.RegisterElement(this);
            }
        }

        public virtual int Number
        {
            get { return _nr; }
        }

        /// <summary>
        /// Edge i runs from node i to node i + 1, and the last edge closes back to node 0. For
        /// nodes A, B, C, D the edges are AB, BC, CD and DA.
        /// </summary>
        public virtual IList<Vector3D> EdgeVectors
        {
            get
            {
                IList<INode> nodeSeq = Nodes;
                // list of vectors, one per edge
                IList<Vector3D> vectors = new ArrayList<Vector3D>(_nodeList.Count);
                for ( int i = 0; i < _nodeList.Count; ++i )
                {
                    INode from = nodeSeq[i];
                    INode to = nodeSeq[( i + 1 )%nodeSeq.Count];
                    vectors.Add(new Vector3D(from.Location(), to.Location()));
                }
                return vectors;
            }
        }

        /// <summary>
        /// The four min/max properties read the cached length and angle arrays, so they reflect
        /// node positions as of the last computation before SetModified.
        /// </summary>
        public virtual double MaxEdgeLength
        {
            get { return CollectionUtils.Max(EdgeLengths); }
        }

        public virtual double MinEdgeLength
        {
            get { return CollectionUtils.Min(EdgeLengths); }
        }

        public virtual double MaxCornerAngle
        {
            get { return CollectionUtils.Max(CornerAngles); }
        }

        public virtual double MinCornerAngle
        {
            get { return CollectionUtils.Min(CornerAngles); }
        }

        public virtual double[] EdgeLengths
        {
            get
            {
                if ( _edgeLengts != null )
                    return _edgeLengts;
                var vs = EdgeVectors;
                var lengths = new double[vs.Count];
                for ( var i = 0; i < vs.Count; ++i )
                    lengths[i] = vs[i].Length;
                return _edgeLengts = lengths;
            }
        }

        /// <summary>
        /// Angle i is π minus vector.Angle between edge i and edge i + 1, so it belongs to the
        /// corner at node i + 1, where those two edges meet. The last angle wraps around to edge 0
        /// and so sits at node 0.
        /// </summary>
        public virtual double[] CornerAngles
        {
            get
            {
                if ( _cornerAngles != null )
                    return _cornerAngles;
                var edgeVectors = EdgeVectors;
                var angles = new double[edgeVectors.Count];
                for ( var i = 0; i < edgeVectors.Count; ++i )
                {
                    var vector = edgeVectors[i];
                    var followingVector = edgeVectors[( i + 1 )%edgeVectors.Count];
                    angles[i] = Math.PI - ( vector.Angle(followingVector) );
                }
                return _cornerAngles = angles;
            }
        }

        public virtual IList<INode> Nodes
        {
            get { return _nodeList; }
        }

        /// <summary>
        /// Rebuilt from the current node locations on every call and never cached.
        /// </summary>
        public virtual Box BoundingBox
        {
            get
            {
                IList<Point3D> points = new ArrayList<Point3D>(_nodeList.Count);
                foreach ( var node in _nodeList )
                    points.Add(node.Location());
                return Box.GetInstance(points.ToArray());
            }
        }

        /// <summary>
        /// Equality and hashing both delegate to the node list, so the element number plays no part
        /// in them.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as AbstractElement;
            return other != null && _nodeList.Equals(other._nodeList);
        }

        public override int GetHashCode()
        {
            return _nodeList.GetHashCode();
        }

        /// <summary>
        /// Clearing all three caches makes the next read of lengths, angles or quality recompute
        /// from the nodes.
        /// </summary>
        public virtual void SetModified()
        {
            // remove cached values
            _edgeLengts = null;
            _cornerAngles = null;
            _qualityMap = null;
        }
    }
}
