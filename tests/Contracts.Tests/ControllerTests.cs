using System;
using System.Linq;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Core;
using Xunit;

namespace Contracts.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void ErrorCodeMapsToItsText()
        {
            Assert.Equal("Server does not have a camera", ErrorLookup.ErrorToString(ClrError.NOCAMERA));
        }

        [Fact]
        public void ErrorCodeWithSeveralNamesStillMapsToItsText()
        {
            // NONE has many spellings (NoError, Ok, ...); the table is keyed by one of them.
            Assert.Equal("No error", ErrorLookup.ErrorToString(ClrError.NoError));
        }

        [Fact]
        public void BuiltInTargetsAreFoundInTheControllerAssembly()
        {
            var catalog = new AlbeNex.LR.Controller6.DiscoverableTargets.TargetCatalog();
            int duplicates;
            Assert.True(catalog.LoadTargetsInAssembly(typeof(IClrController).Assembly, out duplicates) > 0);
            var descriptors = catalog.FindDescriptors().ToList();

            Assert.Contains(descriptors, d => d.Name == "Hole");
            Assert.Contains(descriptors, d => d.Name == "SphereFit");
            Assert.Contains(descriptors, d => d.Name == "EdgeSearch");
        }

        [Fact]
        public void HoleTargetTakesEveryDefaultItsDescriptorNames()
        {
            ITarget hole = new AlbeNex.LR.Controller.Utilities.HoleTargetDescriptor().CreateNewTargetInstance();

            // Reset hands each descriptor default to the target's setter, which casts to the exact type.
            hole.Reset();

            Assert.Equal(0.0254, (double)hole.GetSettingValue("Diameter"));
            Assert.Equal(26, hole.TargetDescriptor.Settings.Length);
        }
    }
}
