// Copy_Zoom: the zoom of the view left is copied onto the view activated while the toggle is On.
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using RevitHost;
using Xunit;

namespace PELROLIN.Tests
{
    /// <summary>
    /// This class has no LicensedTest base, so Copy_Zoom runs here without the licence being set.
    /// </summary>
    public class CopyZoomTests
    {
        /// <summary>
        /// The zoom corners run from (from, from, 0) to (to, to, 0), so each view starts with its
        /// own easily told zoom; open false keeps the view closed until it is activated.
        /// </summary>
        private static JObject PlanView(int id, string name, double from, double to, bool open = true) => new JObject
        {
            ["id"] = id, ["class"] = "ViewPlan", ["name"] = name, ["level"] = 1, ["open"] = open,
            ["zoom"] = new JArray(new JArray(from, from, 0), new JArray(to, to, 0)),
        };

        [Fact]
        public void ToggleOnCopiesTheZoomOfTheViewLeftAndOffLeavesItAlone()
        {
            var model = new TestModel { ActiveView = "A" }
                .Add(new JObject { ["id"] = 1, ["class"] = "Level", ["name"] = "1F", ["elevation"] = 0.0 })
                .Add(PlanView(2, "A", 0, 10)).Add(PlanView(5, "B", 100, 200)).Add(PlanView(6, "C", 300, 400)).Add(PlanView(7, "D", 500, 600, false));
            var runner = model.Start();

            // The first run turns the toggle On, which the button text shows.
            Assert.Equal(Result.Succeeded, runner.Run("Copy_Zoom").Result);
            Assert.Equal("On", runner.FindButton("Copy_Zoom").ItemText);
            runner.Activate("B");
            // B started at 100..200 and now holds A's 0..10.
            Assert.True(Corners(runner, 5)[0].IsAlmostEqualTo(new XYZ(0, 0, 0)) && Corners(runner, 5)[1].IsAlmostEqualTo(new XYZ(10, 10, 0)));
            runner.Activate("D"); // not open yet: it opens on activation and still gets the zoom of the view left
            Assert.True(Corners(runner, 7)[0].IsAlmostEqualTo(new XYZ(0, 0, 0)) && Corners(runner, 7)[1].IsAlmostEqualTo(new XYZ(10, 10, 0)));

            runner.Run("Copy_Zoom");
            Assert.Equal("Off", runner.FindButton("Copy_Zoom").ItemText);
            // With the toggle Off, C keeps its own corner at (300, 300, 0).
            runner.Activate("C");
            Assert.True(Corners(runner, 6)[0].IsAlmostEqualTo(new XYZ(300, 300, 0)));
        }

        /// <summary>
        /// Finds the open UI view with that id; First throws if the view is not open.
        /// </summary>
        private static System.Collections.Generic.IList<XYZ> Corners(Runner runner, int viewId)
            => runner.UIDocument.GetOpenUIViews().First(v => v.ViewId.IntegerValue == viewId).GetZoomCorners();
    }
}
