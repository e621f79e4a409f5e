/*
 * Checks which method values vmMatrixSource lists in SourceValues once its SourceType is set.
 * Methodic builds a method whose device has two run values and two point values, with three
 * calculated results and four tests of mixed types and dimensions. Designation reduces whichever
 * description type the list holds to its designation. That lets each expectation be written as one
 * comma-joined string.
 */
using System;
using System.Linq;
using DeviceDriverLib;
using MethodicConstructor.ViewModel.MatrixEdit;
using MethodicDescriptionLib;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The values the matrix editor offers for a source of each kind.
    /// </summary>
    public class MatrixSourceTests
    {
        private static DeviceMeasuredValueDescription DeviceValue(string designation, E_ValueType type, E_ValueDimension dimension)
        {
            return new DeviceMeasuredValueDescription() { Designation = designation, ValueType = type, ValueDimension = dimension };
        }

        /// <summary>
        /// Each kind mixes entries that should be offered with ones that should not. RunCurve is an
        /// array, PointName, Comment and Note are strings, and Genotype and Allele are enumerated.
        /// </summary>
        private static MethodicDescription Methodic()
        {
            var device = new DeviceModel();
            device.MeasuredValuesForRun.Add(DeviceValue("RunCt", E_ValueType.Numerical, E_ValueDimension.ED));
            device.MeasuredValuesForRun.Add(DeviceValue("RunCurve", E_ValueType.Numerical, E_ValueDimension.Array1));
            device.MeasuredValuesForPoint.Add(DeviceValue("PointName", E_ValueType.StringValue, E_ValueDimension.ED));
            device.MeasuredValuesForPoint.Add(DeviceValue("PointCt", E_ValueType.Numerical, E_ValueDimension.ED));

            var methodic = new MethodicDescription();
            methodic.MethodicCmptGroup.DeviceInfo = device;
            methodic.ResultCalculationFunction.CalculatedResults.Add(new ResultCalculationFunctionResultDescription() { Designation = "Ratio", ParameterType = E_ValueType.Numerical });
            methodic.ResultCalculationFunction.CalculatedResults.Add(new ResultCalculationFunctionResultDescription() { Designation = "Comment", ParameterType = E_ValueType.StringValue });
            methodic.ResultCalculationFunction.CalculatedResults.Add(new ResultCalculationFunctionResultDescription() { Designation = "Genotype", ParameterType = E_ValueType.Enumerated });
            methodic.Tests.Add(new TestDescription() { Designation = "Conc", TestType = E_ValueType.Numerical });
            methodic.Tests.Add(new TestDescription() { Designation = "Allele", TestType = E_ValueType.Enumerated });
            methodic.Tests.Add(new TestDescription() { Designation = "Note", TestType = E_ValueType.StringValue });
            methodic.Tests.Add(new TestDescription() { Designation = "Load", TestType = E_ValueType.QuantitativeCategorial });
            return methodic;
        }

        /// <summary>
        /// The last branch casts to TestDescription, which throws InvalidCastException, failing the
        /// test, if SourceValues yields any other type.
        /// </summary>
        private static string Designation(object value)
        {
            if (value is DeviceMeasuredValueDescription)
            {
                return ((DeviceMeasuredValueDescription)value).Designation;
            }
            if (value is ResultCalculationFunctionResultDescription)
            {
                return ((ResultCalculationFunctionResultDescription)value).Designation;
            }
            return ((TestDescription)value).Designation;
        }

        /// <summary>
        /// For "Device", "RunCt,PointCt" keeps the single numeric values from the run list, then
        /// the point list, dropping RunCurve (Array1) and PointName (string). For "Parameter" only
        /// the numeric Ratio stays. For "Test" the Numerical and QuantitativeCategorial tests stay,
        /// while the enumerated and string ones are dropped.
        /// </summary>
        [Theory]
        [InlineData("Device", "RunCt,PointCt")]
        [InlineData("Parameter", "Ratio")]
        [InlineData("Test", "Conc,Load")]
        public void OffersTheQualifyingValuesOfTheMethod(string sourceTypeName, string expected)
        {
            var source = new vmMatrixSource(Methodic(), new ResultIntepretationMatrixSourceDescription());

            // The enum member is parsed from its name, because the cases are written as strings.
            source.SourceType = (E_MatrixSourceType)Enum.Parse(typeof(E_MatrixSourceType), sourceTypeName);

            // The joined string comparison checks both the membership and the order of the offered
            // values.
            Assert.Equal(expected, string.Join(",", source.SourceValues.Select(Designation)));
        }
    }
}
