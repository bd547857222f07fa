using Soldemex.Util.Observer;
using Soldemex.TableProcessing;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Tableprocessing
{
    /// <summary> Generic table change listener that pays attention to changes in tables loaded from any
    /// persistent source.
    ///   <p> Instances of this class may be added to event sources such as 
    /// <seealso cref="Soldemex.ProjectVersion.ProjectVersionTree"/> where they can be updated with respect
    /// to changes in a persistent table. Such a change could, for example, be that content in
    /// a cell is changed, or a column is added, or a row is deleted.   </p>
    /// </summary>
    ///
    /// <seealso cref="IGenericListener"/>
    /// <seealso cref="ProjectVersionTree"/>
    public interface ITableChangeListener:IGenericListener
    {
        /// <summary> How to act when a table is changed. </summary>        
        void Update(NTable table);
    }
}
