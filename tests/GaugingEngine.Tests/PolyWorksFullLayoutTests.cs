using System.IO;
using System.Linq;
using AlbeNex.LR.GaugingEngine;
using Xunit;

namespace GaugingEngine.Tests
{
    public class PolyWorksFullLayoutTests
    {
        [Fact]
        public void PolyWorksFeatureFile_FullLayout_ImportsARowWithoutNormalColumns()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[]
                {
                    "Name,Property,Measured,Nominal,Dev,Tol+,Tol-,Pass,I,J,K",
                    "surf pt 1,Surface Point X,2500,0,0,0,0,0,-1000,0,0",
                    "tooling ball 1,Diameter,25.4,0",
                });
                var features = new PolyWorksFeatureFileImporter().LoadFeatureFile(file).ToList();
                Assert.Equal(-1, Assert.IsType<SurfaceNormalFeature>(features[0]).Normal.I, 9);
                Assert.Equal(0.0127, Assert.IsType<MatteSphereFeature>(features[1]).Radius, 9);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
