using System;
using System.Collections.ObjectModel;
using System.IO;
using DataAccess.Entities;
using DeviceDriverLib;
using DeviceManager;
using MethodicConstructor.CodeGeneration;
using MethodicDescriptionLib;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The calculation code the method editor generates for a method.
    /// </summary>
    public class CalcFunctionCodeGeneratorTests
    {
        private static MethodicDescription MakeMethodic()
        {
            var methodic = new MethodicDescription() { Name1 = "Тест", IsAllowReuseCalibration = true };
            methodic.MethodicCmptGroup.DeviceInfo = DeviceModelManager.GetDeviceModel("Амплификатор 96");
            methodic.ConfigurableParameters.Add(new ConfigurableParameterDescription() { Designation = "Dil", Name1 = "Разведение", ParameterType = E_ValueType.NumericValue });
            var mix = new ReactionMixDescription() { Designation = "M1", Name1 = "Смесь 1" };
            mix.Channels.Add(new ChannelDescription() { Name = "Fam" });
            mix.Channels.Add(new ChannelDescription() { Name = "Hex" });
            methodic.ReactionMixes.Add(mix);
            methodic.Reagents.Add(new ReagentDescription() { Designation = "K1", Name1 = "Калибратор", Type = E_ReagentType.Calibrator });
            var tests = methodic.ResultCalculationFunction.CalculatedTests;
            tests.Add(new TestDescription() { Designation = "Conc", Name1 = "Концентрация", TestType = E_ValueType.NumericValue });
            tests.Add(new TestDescription() { Designation = "Note", Name1 = "Примечание", TestType = E_ValueType.StringValue });
            var geno = new TestDescription() { Designation = "Geno", Name1 = "Генотип", TestType = E_ValueType.Enumerated };
            geno.AvailableValues.Add(new EnumerableValueDescription() { Designation = "AA", Value1 = "Гомозигота" });
            geno.AvailableValues.Add(new EnumerableValueDescription() { Designation = "AB", Value1 = "Гетерозигота" });
            tests.Add(geno);
            methodic.ResultCalculationFunction.CalculatedResults.Add(new ResultCalculationFunctionResultDescription() { Designation = "Ratio", Name1 = "Отношение", ParameterType = E_ValueType.NumericValue, IsForEachChannel = true });
            var graph = new GraphDescription() { Designation = "G1", Name1 = "График" };
            graph.Components.Add(new GraphComponentDescription() { Designation = "P1", Name1 = "Точка", Type = E_GraphComponentType.Point });
            methodic.Graphs.Add(graph);
            return methodic;
        }

        private static string MakeFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void GenerateCodeWritesTheThreeFiles()
        {
            string folder = MakeFolder();
            var biomaterials = new ObservableCollection<Biomaterial>() { new Biomaterial() { Designation = "Blood", Name1 = "Кровь" } };

            CalcFunctionCodeGenerator.GenerateCode(MakeMethodic(), biomaterials, folder, true);

            Assert.True(File.Exists(Path.Combine(folder, "Calculator.vb")));
            string classes = File.ReadAllText(Path.Combine(folder, "Calculator.classes.vb"));
            string generated = File.ReadAllText(Path.Combine(folder, "Calculator.generated.vb"));
            Assert.Contains("Public Dil As Double", classes);
            Assert.Contains("Public OldCalibratorResults As OldCalibratorsData", classes);
            Assert.Contains("Public Conc As DigitalTestResult", classes);
            Assert.Contains("Public Note As StringTestResult", classes);
            Assert.Contains("Public Enum GenoAvailableValues", classes);
            Assert.Contains("Public Geno As GenoTestResult", classes);
            Assert.Contains("Public Ratio As Double", classes);
            Assert.Contains("Public P1 As GraphPoint", classes);
            Assert.Contains("Public Fam As RunDataForChannel", classes);
            Assert.Contains("srcRunResults.RunValues = New RunData", generated);
            Assert.Contains("srcRunResults.Reagents = New ReagentsData", generated);
            Assert.Contains("srcRunResults.OldCalibratorResults = New OldCalibratorsData", generated);
            Assert.DoesNotContain("srcRunResults.Samples = New", generated);
            Assert.Contains("Dim channelsDeviceValue As Dictionary(Of String, Object)", generated);
            Assert.Contains("srcRunResults.RunValues.Fam.Threshold = channelsDeviceValue(\"Fam\")", generated);
            Assert.Contains("ReagentValues(\"K1\") Is Nothing AndAlso", generated);
            Assert.Contains("OldCalibratorValues(\"K1\") Is Nothing AndAlso", generated);
            Assert.DoesNotContain("channelDeviceValue", generated);
        }

        [Fact]
        public void GenerateCodeWithoutReagentsCopiesSampleResultsAndPerChannelRunValues()
        {
            string folder = MakeFolder();
            var methodic = MakeMethodic();
            methodic.Reagents.Clear();
            var device = new DeviceModel();
            device.Channels.AddRange(methodic.MethodicCmptGroup.DeviceInfo.Channels);
            device.MeasuredValuesForPoint.AddRange(methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint);
            device.MeasuredValuesForRun.AddRange(methodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun);
            device.MeasuredValuesForRun.Add(new DeviceMeasuredValueDescription() { Designation = "Baseline", Name = "Базовая линия", ValueType = E_ValueType.NumericValue, IsForEachChannel = true });
            methodic.MethodicCmptGroup.DeviceInfo = device;

            CalcFunctionCodeGenerator.GenerateCode(methodic, new ObservableCollection<Biomaterial>(), folder, false);

            string classes = File.ReadAllText(Path.Combine(folder, "Calculator.classes.vb"));
            string generated = File.ReadAllText(Path.Combine(folder, "Calculator.generated.vb"));
            Assert.Equal(classes.IndexOf("Public Fam As RunDataForChannel"), classes.LastIndexOf("Public Fam As RunDataForChannel"));
            Assert.Contains("srcRunResults.RunValues.Fam.Baseline = channelsDeviceValue(\"Fam\")", generated);
            Assert.Contains("resContext.SamplesResults.Add(sampleResult)", generated);
        }

        [Fact]
        public void GenerateCodeForAMethodWithNothingMeasuredOrCalculated()
        {
            string folder = MakeFolder();
            var methodic = new MethodicDescription() { Name1 = "Пустая" };
            methodic.MethodicCmptGroup.DeviceInfo = new DeviceModel();
            methodic.ResultCalculationFunction = null;

            CalcFunctionCodeGenerator.GenerateCode(methodic, new ObservableCollection<Biomaterial>(), folder, true);

            Assert.Contains("Public RunStatus As E_RunStatus", File.ReadAllText(Path.Combine(folder, "Calculator.classes.vb")));
            Assert.True(File.Exists(Path.Combine(folder, "Calculator.generated.vb")));
        }
    }
}
