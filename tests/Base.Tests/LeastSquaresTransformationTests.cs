using AlbeNex.LR.MathLib;
using Xunit;

namespace Base.Tests
{
    /// <summary>
    /// The MathLib point-pair transformation fit (AsiLeastSquaresTransformation).
    /// </summary>
    public class LeastSquaresTransformationTests
    {
        [Fact]
        public void Point_errors_after_a_fit_with_swapped_roles_refer_to_the_returned_transform()
        {
            // Measured points centred 1e-4 from the origin, control points about 3.7 km out: the
            // control centroid is over a million times farther out, so the fit swaps the roles.
            AsiTransformationMatrix measuredToControl = new AsiTransformationMatrix(1000, 2000, 3000, 0.1, -0.2, 0.3);
            AsiPoint3D[] measured = { new AsiPoint3D(1, 0, 0), new AsiPoint3D(0, 1, 0), new AsiPoint3D(0, 0, 1), new AsiPoint3D(-1, -1, -1 + 4e-4) };
            AsiLeastSquaresTransformation ls = new AsiLeastSquaresTransformation();
            foreach (AsiPoint3D m in measured)
            {
                ls.AddControlPoint(m, measuredToControl.Multiply(m));
            }
            AsiTransformationMatrix t = new AsiTransformationMatrix();
            AsiVectorN metricData = new AsiVectorN(6);

            Assert.True(ls.GenerateTransformationFromControlToMeasured(ref t, ref metricData));

            Assert.True(t.Multiply(measuredToControl.Multiply(measured[3])).Distance(measured[3]) < 1e-6);
            for (int i = 0; i < measured.Length; i++)
            {
                double err = 0;
                Assert.True(ls.GetPointErrorMag(i, ref err));
                Assert.True(err < 1e-6, "point " + i + " error " + err);
            }
        }
    }
}
