/*
 * Checks project files: a problem written with WriteHomer and read back by a new Homer keeps its
 * notes and its controller count, and ReadHomer returns false for file kinds it does not accept.
 */
using System;
using System.IO;
using BelviNia.Model;
using Xunit;

namespace Tests
{
    public class ProjectFileTests
    {
        [Fact]
        public void ProjectWrittenAndReadBackKeepsItsProblem()
        {
            // A GUID file name in the temp folder keeps test runs apart; the finally block deletes
            // the file even when an assertion fails.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".homer");
            try
            {
                var homer = new Homer { Problem = Problems.Empty() };
                homer.Problem.ProjectNotes = "Village micro-grid";
                Assert.True(homer.WriteHomer(file));

                var reopened = new Homer();
                Assert.True(reopened.ReadHomer(file));
                Assert.Equal("Village micro-grid", reopened.Problem.ProjectNotes);
                Assert.Equal(homer.Problem.Controllers.Count, reopened.Problem.Controllers.Count);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void UnknownAndRetiredFileKindsAreRefused()
        {
            var homer = new Homer();
            // This overload also hands back the problem and a message: on refusal the problem is
            // null and the message names the refused extension.
            Assert.False(homer.ReadHomer("old.hmr", out var problem, out _, out _, out var message, System.Threading.CancellationToken.None));
            Assert.Null(problem);
            Assert.Contains(".hmr", message);
            Assert.False(homer.ReadHomer("notes.txt"));
        }
    }
}
