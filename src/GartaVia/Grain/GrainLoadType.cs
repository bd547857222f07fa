namespace GartaVia.Grain
{
    /// <summary>
    /// Kind of grain load a calculation method is registered for (IGrainManager.SetCalculationMode).
    /// </summary>
    public enum GrainLoadType
    {
        FILLED_AND_TRIMMED, FILLED_WITH_UNTRIMMED_ENDS, FILLED_UNTRIMMED, PARTIAL_LOAD
    }
}
