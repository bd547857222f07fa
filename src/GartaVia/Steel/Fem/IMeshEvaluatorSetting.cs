using C5;

namespace GartaVia.Steel.Fem
{
    /// <summary> FEM IMeshEvaluatorSetting.  </summary>
    public interface IMeshEvaluatorSetting {

        /// <summary> Gets the name of the hole method  </summary>
        string Name { get;}

        /// <summary> Evaluate a block of value
        ///   <p> Calculate and return a mesh experssion out of a list of mesh raw values <p>
        /// Do not define an Excpet for invalid IList size, return 0.0 instead. (max. should return the maximum value and the like.) 
        /// A functionallity with numberOfElements is not envolved in current setting methods!  
        /// </summary> 
        double Evaluate(IList<double> values);
    }
}
