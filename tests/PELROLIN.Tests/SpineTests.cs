// The add-in started the host's way, and the Stretch command run on a model made here.
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELROLIN.Tests
{
    /// <summary>
    /// This class has no LicensedTest base, so startup and Stretch are checked without setting the
    /// licence.
    /// </summary>
    public class SpineTests
    {
        [Fact]
        public void StartupBuildsThePelrolinRibbon()
        {
            var runner = new Runner();
            // Starting without opening a model is enough to build the ribbon.
            runner.Start();

            Assert.Contains("PELROLIN", runner.UIApplication.GetRibbonTabs());
            var names = runner.UIApplication.GetRibbonPanels("PELROLIN").SelectMany(p => p.GetItems()).Select(i => i.Name).ToList();
            foreach (var expected in new[] { "신축", "인증", "계산", "가대", "묶음" })
                Assert.Contains(expected, names);
        }

        [Fact]
        public void StretchMovesTheFreeEndNearestThePickToItsProjection()
        {
            var runner = TestModel.Basic().Pipe(101, new XYZ(0, 0, 10), new XYZ(20, 0, 10)).Start();
            var doc = runner.Document;

            // The pick is queued before the point because the command asks for the element first
            // and then for the point.
            runner.QueuePick(101);
            // (15, 3, 0) projects onto the pipe's line (y 0, z 10) at x = 15; that is nearer the x
            // = 20 end, so that end moves and the start at x = 0 stays.
            runner.QueuePoint(15, 3, 0);
            var run = runner.Run("신축");

            Assert.Equal(Result.Succeeded, run.Result);
            var curve = ((LocationCurve)doc.GetElement(new ElementId(101)).Location).Curve;
            Assert.True(curve.GetEndPoint(0).IsAlmostEqualTo(new XYZ(0, 0, 10)), "start stays: " + curve.GetEndPoint(0));
            Assert.True(curve.GetEndPoint(1).IsAlmostEqualTo(new XYZ(15, 0, 10)), "end moves to the projection: " + curve.GetEndPoint(1));
            // Only pipe 101 changes: nothing is added or deleted.
            Assert.Equal(new[] { 101 }, run.Changed);
            Assert.Empty(run.Added);
            Assert.Empty(run.Deleted);
        }
    }
}
