namespace BelviNia.Model.Results
{
    /// <summary>
    /// The dedicated-converter part of a component summary (storage and custom components), as
    /// the engine reports it: whether the converter is in the design, its size and its lifetime in
    /// years.
    /// </summary>
    public interface IDedicatedConverterResultSummary
    {
        bool DedicatedConverter { get; }

        float DedicatedConverterSize { get; }

        float DedicatedConverterLifetime { get; }
    }
}
