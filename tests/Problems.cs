using BelviNia.Model;

namespace Tests
{
    /// <summary>
    /// Problems the tests start from. The programs take their simulation parameters from the component
    /// library; here the economics' sensitivity values are set by hand.
    /// </summary>
    internal static class Problems
    {
        public static SolviVelblem Empty()
        {
            var problem = new SolviVelblem();
            var economics = problem.SimulationParameters.Economics;
            economics.InterestRateSensitivity.Add(8m);
            economics.ProjectLifetimeSensitivity.Add(25m);
            economics.CapacityShortagePenaltySensitivity.Add(0m);
            economics.SystemFixedCapitalCostSensitivity.Add(0m);
            economics.SystemFixedOmCostSensitivity.Add(0m);
            return problem;
        }
    }
}
