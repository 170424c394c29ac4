/*
 * Checks that Analyze.Report on an empty problem asks for a load and a renewable source but does
 * not give the zero-load call to action.
 */
using BelviNia.Model;
using BelviNia.Utils;
using Xunit;

namespace Tests
{
    public class AnalyzeTests
    {
        [Fact]
        public void ProblemWithoutLoadOrRenewablesIsReported()
        {
            var homer = new Homer { Problem = Problems.Empty() };
            var report = Analyze.Report(homer);
            Assert.Contains(Analyze.CallToAction.Load, report);
            Assert.Contains(Analyze.CallToAction.Renewable, report);
            Assert.DoesNotContain(Analyze.CallToAction.ZeroLoad, report);
        }
    }
}
