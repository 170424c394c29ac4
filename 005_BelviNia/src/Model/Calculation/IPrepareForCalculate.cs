using BelviNia.Model;

namespace BelviNia.Model.Calculation
{
    /// <summary>
    /// Some objects take action that needs to occur at the last minute prior to a calculation.
    /// Implementors of this interface may use the PrepareForCalculate() method to perform that action
    /// in consort with an SolviVelblem calculating.
    /// </summary>
    public interface IPrepareForCalculate
    {
        /// <summary>
        /// prepare for calculation
        /// </summary>
        void PrepareForCalculate(SolviVelblem p);        
    }
}
