namespace Soldemex.TableProcessing 
{   
    /// <summary> An enumeration that describes the potential states a value can have in an NTable.  </summary>
    public enum NValueStatus{
        /// <summary> A value being given in (counts as modified, as do values above Given). </summary>
        JustGivingIn = -2,
        /// <summary>The value could not be calculated. </summary>
        CalculatedError = -1,
        /// <summary>The value is calculated from a formula. </summary>
        Calculated = 0,
        /// <summary>The value is set manually. </summary>
        Given = 1,
        /// <summary>
        /// Sits between Given and Fixed; GivenByST = 8 is kept apart from them.
        /// </summary>
        OnLine = 2,
        /// <summary>The value is set manually and it is have to be retained when content recalculation. </summary>
        Fixed = 3,
        /// <summary>given by ST (implicitly, by the our code) </summary>
        GivenByST = 8
    }
}
