namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// What a design variable is for. Sensitivity variables give one simulation batch per value;
    /// optimization variables are searched by the optimizer. The other names are kept for the
    /// views that filter by them: sensitivity values are the discrete dimensions and bounds of the
    /// sensitivity editor, optimization values are the architecture, the plotted variables and the
    /// optimizer parameters.
    /// </summary>
    public enum DecisionKind
    {
        Sensitivity,
        Optimization,
        Discrete = Sensitivity,
        Bound = Sensitivity,
        Architecture = Optimization,
        Variable = Optimization,
        OptimizerParameter = Optimization
    }
}
