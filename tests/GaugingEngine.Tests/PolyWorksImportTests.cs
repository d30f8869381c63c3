using System.IO;
using System.Linq;
using AlbeNex.LR.API.GaugingEngine;
using AlbeNex.LR.GaugingEngine;
using Xunit;

namespace GaugingEngine.Tests
{
    public class PolyWorksImportTests
    {
        [Fact]
        public void PolyWorksFeatureFile_SkipsAFeatureOfNoPolyWorksType()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[]
                {
                    "circle 1,X,2500,0", "circle 1,Y,400,0", "circle 1,Z,50,0", "circle 1,Diameter,12,0",
                    "datum 7,X,100,0", "datum 7,Y,200,0",
                });
                var features = new PolyWorksFeatureFileImporter().LoadFeatureFile(file).ToList();
                Assert.IsType<HoleFeature>(Assert.Single(features));
                Assert.Equal("circle 1", Assert.Single(TargetFactory.Generate(features)).Name);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
