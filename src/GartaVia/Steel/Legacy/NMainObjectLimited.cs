/*
 * Restricts a main object to a box. Topology creation and plate lookup run between
 * STExt.SetLimits(_box) and STExt.CancelLimits, so the limits apply only while those calls are in
 * progress. The limited topology is built lazily on the first access of Topology and then reused.
 * The four element collections are built from that topology once per boundary type, under names
 * that include the box's X range. Reset removes the topology and every cached collection and
 * clears their fields, so the next access rebuilds them.
 */
using System;
using System.Collections.Generic;

using Soldemex.Util;
using GartaVia.Geometry;
using Soldemex.Legacy;
using C5;
using GartaVia.Topology;
using GartaVia.Topology.Legacy;
using GartaVia.Project;
using Soldemex.Legacy.NativeAccess;
using GartaVia.Steel;


namespace GartaVia.Steel.Legacy {
    public class NMainObjectLimited : NMainObject, IMainObjectLimited  {

        /// <summary>
        /// Passed to TPL.Tol under the key "K2" right before the limited topology is built.
        /// </summary>
        private const int KNUCKLE_TOLERANCE = 6;

        /// <summary>
        /// Prefixes for the collection names built in GetElementCollection(prefix, criteria); each
        /// boundary type has its own prefix, so equal names and box ranges still give distinct
        /// collection names per type.
        /// </summary>
        private const string PREFIX_SEAMS = "EL*V_";
        private const string PREFIX_STIFS = "EL*S_";
        private const string PREFIX_SUBPLATE = "EL*SP_";
        private const string PREFIX_NEIGHBOUR = "EL*N_";

        /// <summary>
        /// Set as limits around every topology build and plate query; its X limits also become part
        /// of each collection name.
        /// </summary>
        private readonly Box _box;

        /// <summary>
        /// Null until CreateTopology first runs, and again after Reset removes it.
        /// </summary>
        private NTopology _limitedTopology;
        /// <summary>
        /// Per-type caches filled on first request in GetElementCollection(ElementCollectionType)
        /// and removed in Reset.
        /// </summary>
        private NElementCollection _subplateED;
        private NElementCollection _neighbourED;
        private NElementCollection _seamED;
        private NElementCollection _stiffenerED;

        public NMainObjectLimited(string name, ISteelModel model, Box box)
            : base(name, model)
        {
            _box = box;
        }

        #region NTopology related methods

        internal override void CreateTopology()
        {
            // Only the first call builds anything; later calls keep the existing topology until
            // Reset clears the field.
            if (_limitedTopology == null) {
                // The limits stay set for the whole build, so stiffeners, seams and brackets are
                // all added under the same box restriction.
                try {
                    STExt.SetLimits(_box);
                    TPL.Tol("K2", KNUCKLE_TOLERANCE);
                    IProjectVersion ver = ProjectVersion;
                    // The topology object is created first because each following Add call extends
                    // this same instance.
                    _limitedTopology = new NTopology(ver, Name, ObtainConnections(0, ""), "K2A1B1L");
                    _limitedTopology.AddStiffeners(this, "E31E9L");
                    _limitedTopology.AddSeams(this, "EL");
                    _limitedTopology.AddBrackets(this, "L");
                    _limitedTopology.AddBracketsFromNeighbours(this, "L");
                }
                finally {
                        // Runs even when a build step throws, so the box limits are not left set
                        // for later unrestricted calls.
                        STExt.CancelLimits();
                }
            } 
        }

        public override IElementCollection GetElementCollection(ElementCollectionType boundary)
        {
            string criteria;
            NElementCollection ec;
            // Each case returns the cached collection if it exists; otherwise it builds one with
            // the type's prefix and criteria and stores it, so each type is built at most once
            // until Reset.
            switch (boundary)
            {
                case ElementCollectionType.SEAM_BOUNDPANEL:
                    criteria = "S:*|N:*|B:*|K:*|V:*|BR:*|BL:*";
                    return _seamED ?? (_seamED = ec = GetElementCollection(PREFIX_SEAMS, criteria));
                case ElementCollectionType.STIFFENER_BOUNDPANEL:
                    criteria = "S:*|N:*|B:*|K:*|BR:*|BL:*";
                    return _stiffenerED ?? (_stiffenerED = ec = GetElementCollection(PREFIX_STIFS, criteria));
                case ElementCollectionType.NEIGHBOUR_OBJECT:
                    criteria = "N:*|B:*|K:*|BL:*";
                    return _neighbourED ?? (_neighbourED = ec = GetElementCollection(PREFIX_NEIGHBOUR, criteria));
                case ElementCollectionType.SUBPLATE:
                    criteria = "N:*|B:*|V:*|BL:*";
                    return _subplateED ?? (_subplateED = ec = GetElementCollection(PREFIX_SUBPLATE, criteria));
                default:
                    // Any boundary type without a case is rejected rather than given a default
                    // collection.
                    throw new SystemException("Unhandled ElementCollection.Boundary " + boundary);
            }
        }

        internal override NElementCollection GetElementCollection(string prefix, string criteria)
        {
            // The limits are scaled by 1000 and truncated to int; e.g. Min 12.3456 and Max 20.0
            // give 12345 and 20000, so the name ends in "1234520000".
            int minX = (int)(_box.XLimits.Min * 1000);
            int maxX = (int)(_box.XLimits.Max * 1000);
            string name = prefix + Name + minX + maxX;
            // Going through the Topology getter makes sure the limited topology exists before
            // elements are requested from it.
            return (NElementCollection)((NTopology)Topology).GetElements(name, criteria, "", "NPPG");
        }

        public override ITopology Topology
        {
            get
            {
                CreateTopology();
                return _limitedTopology;
            }
        }

        #endregion

        /// <summary>
        /// Runs the base plate lookup with the box limits set; the finally block cancels them even
        /// if the base call throws.
        /// </summary>
        public override C5.IList<IPlate> GetPlates(string criteria)
        {
            try
            {
                STExt.SetLimits(_box);
                C5.IList<IPlate> plates = base.GetPlates(criteria);
                return plates;
            }
            finally
            {
                STExt.CancelLimits();
            }
        }

        /// <summary>
        /// Removes the topology first and then each cached collection, nulling each field so later
        /// Topology or GetElementCollection calls rebuild it; base.Reset runs last.
        /// </summary>
        internal override void Reset()
        {
            if (_limitedTopology != null)
            {
                _limitedTopology.Remove();
                _limitedTopology = null;
            }
            if (_seamED != null)
            {
                _seamED.Remove();
                _seamED = null;
            }
            if (_stiffenerED != null)
            {
                _stiffenerED.Remove();
                _stiffenerED = null;
            }
            if (_neighbourED != null)
            {
                _neighbourED.Remove();
                _neighbourED = null;
            }
            if( _subplateED != null) { 
            _subplateED.Remove();
            _subplateED = null;
            }
            base.Reset();
        }
    }
}
