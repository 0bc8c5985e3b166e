// Test helper: a model written in test code, as the host's JSON model file (feet).
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;

namespace PELROLIN.Tests
{
    public class TestModel
    {
        private readonly JArray _elements = new JArray();
        public string ActiveView { get; set; } = "1F plan";
        public string VersionNumber { get; set; } = "2019";

        /// <summary>Level 1 "1F" at 0, plan view 2 "1F plan", pipe type 3 "Standard", piping system type 4 "Hydronic Supply".</summary>
        public static TestModel Basic() => new TestModel()
            .Add(new JObject { ["id"] = 1, ["class"] = "Level", ["name"] = "1F", ["elevation"] = 0.0 })
            .Add(new JObject { ["id"] = 2, ["class"] = "ViewPlan", ["name"] = "1F plan", ["level"] = 1 })
            .Add(new JObject { ["id"] = 3, ["class"] = "PipeType", ["name"] = "Standard" })
            .Add(new JObject { ["id"] = 4, ["class"] = "PipingSystemType", ["name"] = "Hydronic Supply" });

        public TestModel Add(JObject element) { _elements.Add(element); return this; }

        public TestModel Pipe(int id, XYZ start, XYZ end, double diameter = 0.164, int type = 3, int system = 4, int level = 1)
            => Add(new JObject
            {
                ["id"] = id, ["class"] = "Pipe", ["type"] = type, ["system"] = system, ["level"] = level, ["diameter"] = diameter,
                ["curve"] = new JArray(new JArray(start.X, start.Y, start.Z), new JArray(end.X, end.Y, end.Z)),
            });

        public string ToJson() => new JObject
        {
            ["versionNumber"] = VersionNumber, ["activeView"] = ActiveView, ["elements"] = _elements,
        }.ToString();

        /// <summary>Writes the model to a temporary file and returns its path.</summary>
        public string WriteTempFile()
        {
            var path = Path.Combine(Path.GetTempPath(), "pelrolin-test-" + System.Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, ToJson());
            return path;
        }
    }
}
