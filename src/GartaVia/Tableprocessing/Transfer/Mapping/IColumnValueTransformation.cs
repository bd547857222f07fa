using C5;

namespace GartaVia.Tableprocessing.Transfer.Mapping
{
	/// <summary> Interface for column value transformations.  </summary>
    public interface IColumnValueTransformation
    {
        /// <summary> Returns the name of the target column. </summary>
        string TargetColumnName { get; }
        
        /// <summary> Called for each row in the source data set.
        /// <p> The hashmap holds key-value pairs, where the key is the name of the
        /// source column, 
        /// and the value is the value of that column in the current row. As
        /// a convention, it is desirable that a transformation implementation
        /// remove used column values from the map, to avoid step name clashes for unused column
        /// values.  </p>
        /// </summary>
        /// <param name="row"> The value map.</param>  
        /// <returns> The value to be assigned to the target column.  </returns>
        object TransformValue(IDictionary<object, object> row);
    }


}
