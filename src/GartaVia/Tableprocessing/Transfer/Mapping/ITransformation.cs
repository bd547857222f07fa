/*
 * Maps one row of keyed values to a single computed object.
 */
using C5;

namespace GartaVia.Tableprocessing.Transfer.Mapping {
    public interface ITransformation {
        object Transform(IDictionary<object, object> row);
    }

}
