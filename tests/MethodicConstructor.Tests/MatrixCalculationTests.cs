/*
 * Checks MatrixCalculationUtils.MakeSourceValue, which turns one clause value of an interpretation
 * matrix into the SourceValue handed to auto-fill functions, and the serialize/deserialize round
 * trip of MethodicController. The Clause helper builds the minimal chain a clause needs: a clause
 * value pointing at a clause column that points at a matrix source. The source-value tests vary
 * the kind of source, the test's value type and the column's mix and channel, then read back the
 * fields produced. The round-trip test builds one method whose objects are referenced from several
 * places. It checks that after deserialization those places again share single instances.
 */
using CalculationLib.MatrixAutoFill;
using DataAccess.Controllers;
using DeviceDriverLib;
using DeviceManager;
using MethodicDescriptionLib;
using MethodicDescriptionLib.MatrixCalculation;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The source values the matrix editor hands to auto-fill functions, and the stored form of a method description.
    /// </summary>
    public class MatrixCalculationTests
    {
        /// <summary>
        /// Only MatrixSource is set on the column; ReactionMix and Channel stay null unless a test
        /// sets them afterwards.
        /// </summary>
        private static ResultInterpretationMatrixClauseValueDescription Clause(ResultIntepretationMatrixSourceDescription source, string clauseValue)
        {
            var column = new ResultInterpretationMatrixClauseColumnDescription() { MatrixSource = source };
            return new ResultInterpretationMatrixClauseValueDescription() { MatrixClauseColumn = column, ClauseValue = clauseValue };
        }

        /// <summary>
        /// For a QuantitativeCategorial test the clause text maps onto ThreasholdResultValue: "+"
        /// gives Positive, "-" gives Negative and "?" gives Error. The result lands in Value while
        /// both enum fields stay null.
        /// </summary>
        [Theory]
        [InlineData("+", ThreasholdResultValue.Positive)]
        [InlineData("-", ThreasholdResultValue.Negative)]
        [InlineData("?", ThreasholdResultValue.Error)]
        public void ThresholdClauseGivesThresholdValue(string clauseValue, ThreasholdResultValue expected)
        {
            var test = new TestDescription() { Designation = "Conc", TestType = E_ValueType.QuantitativeCategorial };
            // The cast throws InvalidCastException, failing the test, if MakeSourceValue returns
            // anything other than a SourceValueExt.
            var value = (SourceValueExt)MatrixCalculationUtils.MakeSourceValue(Clause(new ResultIntepretationMatrixSourceDescription() { Test = test }, clauseValue));

            Assert.Equal(expected, value.Value);
            Assert.Null(value.EnumerableValue);
            Assert.Null(value.EnumValue);
        }

        [Fact]
        public void EnumClauseGivesItsAvailableValue()
        {
            var test = new TestDescription() { Designation = "Genotype", TestType = E_ValueType.Enumerated };
            test.AvailableValues.Add(new EnumerableValueDescription() { Id = 7, Value1 = "AA" });
            test.AvailableValues.Add(new EnumerableValueDescription() { Id = 8, Value1 = "AB" });
            // The clause text is null here: for an enumerated test the chosen AvailableValue is
            // what carries the value.
            var clause = Clause(new ResultIntepretationMatrixSourceDescription() { Test = test }, null);
            // Picking the second entry (Id 8, "AB") keeps a lookup that always took the first
            // entry from passing. Assert.Same then requires that exact object, not an equal copy.
            clause.AvailableValue = test.AvailableValues[1];

            var value = (SourceValueExt)MatrixCalculationUtils.MakeSourceValue(clause);

            Assert.Same(test.AvailableValues[1], value.EnumerableValue);
            Assert.Null(value.Value);
            Assert.Equal(E_ValueSourceType.Test, value.ValueSource);
            Assert.Equal("Genotype", value.ValueName);
        }

        /// <summary>
        /// Each case sets exactly one of DeviceValue, ResultFunctionParameter or Test. ValueSource
        /// must report which one was set, and ValueName must copy its Designation.
        /// </summary>
        [Theory]
        [InlineData(E_ValueSourceType.Device, "Ct")]
        [InlineData(E_ValueSourceType.Parameter, "Ratio")]
        [InlineData(E_ValueSourceType.Test, "Conc")]
        public void SourceKindAndDesignationAreCopied(E_ValueSourceType kind, string designation)
        {
            var source = new ResultIntepretationMatrixSourceDescription();
            if (kind == E_ValueSourceType.Device)
                source.DeviceValue = new DeviceMeasuredValueDescription() { Designation = designation, ValueType = E_ValueType.Numerical };
            else if (kind == E_ValueSourceType.Parameter)
                source.ResultFunctionParameter = new ResultCalculationFunctionResultDescription() { Designation = designation };
            else
                source.Test = new TestDescription() { Designation = designation, TestType = E_ValueType.Numerical };

            SourceValue value = MatrixCalculationUtils.MakeSourceValue(Clause(source, "+"));

            Assert.Equal(kind, value.ValueSource);
            Assert.Equal(designation, value.ValueName);
        }

        [Fact]
        public void MixAndChannelFieldsAreCopied()
        {
            // The mix and channel are attached after Clause returns, because the helper only sets
            // MatrixSource.
            var clause = Clause(new ResultIntepretationMatrixSourceDescription() { DeviceValue = new DeviceMeasuredValueDescription() { Designation = "Ct" } }, "-");
            clause.MatrixClauseColumn.ReactionMix = new ReactionMixDescription() { Designation = "Mix1" };
            clause.MatrixClauseColumn.Channel = new ChannelDescription() { Name = "Fam", IsVKO = true, ChannelBinding1 = "Hex", ChannelBinding2 = "Rox", IdTest = 12 };

            SourceValue value = MatrixCalculationUtils.MakeSourceValue(clause);

            Assert.Equal("Mix1", value.MixName);
            Assert.Equal("Fam", value.ChannelName);
            Assert.True(value.IsVKO);
            Assert.Equal("Hex", value.ChannelBinding1);
            Assert.Equal("Rox", value.ChannelBinding2);
            // The channel's IdTest reappears as IdTestDetecting on the source value.
            Assert.Equal(12L, value.IdTestDetecting);
        }

        /// <summary>
        /// Every reference check uses Assert.Same, so equal copies are not enough. Each reference
        /// must come back as the object loaded in its owning list.
        /// </summary>
        [Fact]
        public void DescriptionRoundTripKeepsSharedObjects()
        {
            var methodic = new MethodicDescription() { Name1 = "Методика" };
            // The device model comes from the manager by name. deviceSource below points at its
            // first point value to check references into the device model.
            methodic.MethodicCmptGroup.DeviceInfo = DeviceModelManager.GetDeviceModel("Амплификатор 96");
            var test = new TestDescription() { Id = 3, Designation = "Genotype", TestType = E_ValueType.Enum };
            test.AvailableValues.Add(new EnumerableValueDescription() { Id = 7, Value1 = "AA", Value2 = "aa" });
            methodic.Tests.Add(test);
            var matrix = new ResultInterpretationMatrixDescription() { Name = "Матрица" };
            var source = new ResultIntepretationMatrixSourceDescription() { Test = test };
            var deviceSource = new ResultIntepretationMatrixSourceDescription() { DeviceValue = methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint[0] };
            matrix.SourceData.Add(source);
            matrix.SourceData.Add(deviceSource);
            var clauseColumn = new ResultInterpretationMatrixClauseColumnDescription() { MatrixSource = source };
            matrix.ClauseColumns.Add(clauseColumn);
            var resultColumn = new ResultInterpretationMatrixResultColumnDescription() { Test = test };
            matrix.ResultColumns.Add(resultColumn);
            var record = new ResultInterpretationMatrixRecordDescription();
            // The record's clause value references both the clause column and the test's first
            // available value. After loading, both must resolve to the loaded instances.
            record.RecordClauseValues.Add(new ResultInterpretationMatrixClauseValueDescription() { MatrixClauseColumn = clauseColumn, AvailableValue = test.AvailableValues[0] });
            // Only AvailableValue is set here. The loaded result value still reports Id 7 and the
            // texts "AA"/"aa", which are taken from that available value (Id 7, Value1 "AA",
            // Value2 "aa").
            record.RecordResultValues.Add(new ResultInterpretationMatrixResultValueDescription() { MatrixResultColumn = resultColumn, AvailableValue = test.AvailableValues[0] });
            matrix.Records.Add(record);
            methodic.ReagentMatrices.Add(matrix);

            // The round trip stays in memory: Serialize's output goes straight into Deserialize.
            var loaded = MethodicController.Deserialize(MethodicController.Serialize(methodic));

            var loadedTest = loaded.Tests[0];
            var loadedMatrix = loaded.ReagentMatrices[0];
            var loadedRecord = loadedMatrix.Records[0];
            Assert.Same(loadedTest, loadedMatrix.SourceData[0].Test);
            Assert.Same(loadedMatrix.SourceData[0], loadedMatrix.ClauseColumns[0].MatrixSource);
            Assert.Same(loaded.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint[0], loadedMatrix.SourceData[1].DeviceValue);
            Assert.Same(loadedMatrix.ClauseColumns[0], loadedRecord.RecordClauseValues[0].MatrixClauseColumn);
            Assert.Same(loadedTest.AvailableValues[0], loadedRecord.RecordClauseValues[0].AvailableValue);
            Assert.Same(loadedMatrix.ResultColumns[0], loadedRecord.RecordResultValues[0].MatrixResultColumn);
            Assert.Equal(7L, loadedRecord.RecordResultValues[0].IdAvailableValue);
            Assert.Equal("AA", loadedRecord.RecordResultValues[0].TestValue1);
            Assert.Equal("aa", loadedRecord.RecordResultValues[0].TestValue2);
        }
    }
}
