using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using GartaVia.Topology;

namespace GartaVia.Steel {
    ///<summary> Top level interface for the whole Steel Model
    ///</summary>
    public interface ISteelModel {

        ///<summary>Gets a section of the steel model.
        ///</summary>
        ///<param name="axis"> is the axis of reference of the section returned. Must be "x", "y" or "z" (case insensitive).</param>
        ///<param name="coordinate"> the coordinate along the
        /// axis of reference of the returned section.</param>
        ISteelSection GetSection(String axis, Double coordinate);

        ///<summary>Gets a section of the steel model.
        ///</summary>
        ///<param name="axis"> is the axis of reference of the section returned. Must be "x", "y" or "z" (case insensitive).</param>
        ///<param name="coordinate"> the coordinate along the
        /// axis of reference of the returned section.</param>
        ///<param name="marg"> the marg to search objects.</param>
        ISteelSection GetSection(String axis, Double coordinate, double marg);

        ///<summary>Gets the <b>IMainObject</b> having a certain name in the <b>ISteelModel</b>.
        /// <param name="name"> the name of the requested <b>IMainObject</b>.</param>
        ///</summary>
        ///<returns>The <b>IMainObject</b> with the specified name
        /// inside the <b>ISteelModel</b>.</returns>
        IMainObject GetMainObjectByName(String name);


        /// <summary>
        /// Queries by box or by plane with a criteria expression; the plane form matches the
        /// per-plane style of GetPlates and GetTopology.
        /// </summary>
        IList<IMainObject> GetMainObjects(Box box, String criteria);
        /// <summary>
        /// The same criteria expression as the box overload, applied to objects met by the given
        /// plane.
        /// </summary>
        IList<IMainObject> GetMainObjects(Plane pla, String criteria);

        /// <summary>  Gets the longitudinal main objects in a plane </summary>
        /// <param name="plane">The plane.</param>
        /// <returns>List of the longitudinal main objects</returns>
        IList<IMainObject> GetLongitudinalMainObjects(Plane plane);

        ///<summary>Gets the <b>IMainObject</b> inside the whole <b>ISteelModel</b>.
        /// <param name="criteria"> a region where the query is made.</param>
        ///</summary>
        ///<returns>A list of the <b>IMainObject</b> inside the <b>ISteelModel</b>.</returns>
        IList<IMainObject> GetMainObjects(string criteria);
        /// <summary>
        /// The objectType is an int, not SteelObjectType, so callers must pass the numeric code the
        /// implementation expects.
        /// </summary>
        ISteelObject[] SelectSteelObjects(int objectType);

        ///<summary>Gets an array with the all steelObjects in this steelmodel.
        ///</summary>
        ///<param name="objectType"> type of the object requested (see constants in this interface) </param>
        ///<param name="criteria"> selection criteria (an expression)</param>
        ISteelObject[] SelectSteelObjects(int objectType, string criteria);

        ///<summary>Gets an array of all ISteelModels sub models.
        ///</summary>         
        ISteelModel[] SubModels { get; }

        /// <summary>Gets the name of this model.
        /// The name of the topmost model is the same as the project name.
        /// </summary>        
        String ModelName { get; }

        /// <summary>Gets a reference to the SteelManager which manages all objects inside this actual model
        /// </summary>        
        ISteelManager SteelManager { get; }

        /// <summary>
        /// Gets all Plates in this ISteelModel
        /// </summary>
        IList<IPlate> GetPlates(Box box);
        /// <summary>
        /// Plane form of GetPlates; the box form above carries the shared summary.
        /// </summary>
        IList<IPlate> GetPlates(Plane plane);

        /// <summary>Gets the geometrymanager.
        ///</summary>
        ///<returns> This object's <b>GeometryManager</b>.</returns>
        IGeometryManager GeometryManager { get; }

        /// <summary>  Reference to the Project Version Manager, which is the ISteelModel's Parent </summary>
        /// <returns> Project Version Managear </returns>
        IProjectVersion ProjectVersion { get; }

        /// <summary>
        /// Gets the profile with the given name
        /// </summary>
        /// <param name="name">The name of the profile to find. This can be given with or without
        /// the standard name</param>
        IProfile GetStiffenerProfile(String name);

        /// <summary>
        /// Gets the profile with the given name
        /// </summary>
        /// <param name="name">The name of the profile to find. This can be given with or without
        /// the standard name</param>
        IProfile GetOpeningProfile(String name);

        /// <summary>
        /// Gets the Topology object for the specified plane. The method creates Topology
        /// analyzes the plane and inserts results to this object.
        /// This method is somewhat heavy-weighted. Ask for Topology object
        /// and only one plane at a plane (i.e. not in a loop when calling this method)
        /// and avoid calling this method in multiple threads simultaneously.
        /// <param name="plane"> the plane.</param>        
        /// </summary>
        /// <returns>ITopology object</returns>
        ITopology GetTopology(Plane plane, ObjectsToAdd flag, string options);

        /// <summary>
        /// Gets the Topology object for the specified plane. The method creates Topology
        /// analyzes the plane and inserts results to this object.
        /// This method is somewhat heavy-weighted. Ask for Topology object
        /// and only one plane at a plane (i.e. not in a loop when calling this method)
        /// and avoid calling this method in multiple threads simultaneously.
        /// <param name="plane"> the plane.</param>        
        /// </summary>
        /// <returns>ITopology object</returns>
        ITopology GetTopology(Plane plane, ObjectsToAdd flag);


        /// <summary>
        /// Gets the Topology object for the specified plane. The method creates Topology
        /// analyzes the plane and inserts results to this object.
        /// This method is somewhat heavy-weighted. Ask for Topology object
        /// and only one plane at a plane (i.e. not in a loop when calling this method)
        /// and avoid calling this method in multiple threads simultaneously.
        /// <param name="plane"> the plane.</param>        
        /// </summary>
        /// <returns>ITopology object</returns>
        ITopology GetTopology(Plane plane, IList<IMainObject> molist, string options);

        /// <summary>
        /// The fullest GetTopology overload, carrying both the main-object list and the flag plus a
        /// separate seam criteria; the same cost warning as the other overloads applies.
        /// </summary>
        ITopology GetTopology(Plane plane, IList<IMainObject> molist, ObjectsToAdd flag, string seamCriteria, string options);

        /// <summary>
        /// Returns material with given name
        /// @throws NoSuchElementException if material with given name is not available
        /// </summary>
        IMaterial GetMaterial(String name);

        /// <summary>
        /// Removes topology and other cached ISteelObjects in this model
        /// </summary>
        void Reset();

        /// <summary>
        /// Looks up by the persistent ID exposed by ISteelObject.ID.
        /// </summary>
        ISteelObject GetSteelObject(string name);

        /// <summary>
        /// Brackets in a box filtered by a criteria expression.
        /// </summary>
        IList<IBracket> GetBrackets(Box box, string criteria);
        /// <summary>
        /// Brackets in a box filtered by type; the params array lets callers list any number of
        /// types.
        /// </summary>
        IList<IBracket> GetBrackets(Box box, params BracketType[] types);

        /// <summary>
        /// Method to get a limited model restricted to a box.
        /// </summary>
        ISteelModelLimited GetLimitedModel(Box box);

        /// <summary>
        /// Gets the main object which is related to the element on which the stenmark identifier points.
        /// The possible elements are: trace, stiffener or plate.
        /// </summary>
        /// <param name="stid">An stenmark identifier.</param>
        /// <returns>The main object associated to the element which the id points. Null is returned if there is no
        /// main object found.</returns>
        IMainObject GetRelatedMainObject(String stid);
    }

    /// <summary>
    /// Interface for limited(clipped) steel models
    /// </summary>
    public interface ISteelModelLimited : ISteelModel {
        /// <summary>
        /// Gets the bounding box of this limited model.
        /// </summary>
        GartaVia.Geometry.Box Limits { get; }
    }
}
