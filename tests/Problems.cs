using System.Linq;
using BelviNia.Model;

namespace Tests
{
    /// <summary>
    /// Problems the tests start from. The programs take their simulation parameters from the component
    /// library; here each sensitivity of the parameters that a new problem leaves empty gets one value.
    /// </summary>
    internal static class Problems
    {
        public static SolviVelblem Empty()
        {
            var problem = new SolviVelblem();
            var parameters = problem.SimulationParameters;
            foreach (var part in new object[] { parameters.Economics, parameters.Emissions, parameters.Constraints, parameters.SystemControl })
            {
                foreach (var property in part.GetType().GetProperties().Where(p => p.PropertyType == typeof(Variable<decimal>) && p.CanRead))
                {
                    if (property.GetValue(part) is Variable<decimal> variable && variable.Count == 0)
                    {
                        variable.Add(0m);
                    }
                }
            }
            parameters.Economics.InterestRateSensitivity[0] = 8m;
            parameters.Economics.ProjectLifetimeSensitivity[0] = 25m;
            return problem;
        }
    }
}
