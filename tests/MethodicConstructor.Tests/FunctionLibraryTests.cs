/*
 * Covers two kinds of plugin support: the VB source generated for a filter function from a device
 * model and its parameters, and the checkers that inspect a compiled library for the class an
 * editor would use. Each test instance owns a fresh folder under the temp path. The constructor
 * creates it and Dispose deletes it with its contents, so generated files and compiled DLLs from
 * different cases never share a folder. The checker tests compile C# source into that folder
 * through Compile. They then get a checker from an AssemblyTemporaryLoader and unload it in a
 * finally block, so the loader is released even when an assertion fails.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalculationLib.MatrixAutoFill;
using DeviceManager;
using MethodicConstructor.CodeGeneration;
using MethodicConstructor.ViewModel;
using Microsoft.CSharp;
using Utilities.AssemblyUtils;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// Filter functions and matrix auto-fill functions: the VB code generated for a device model and
    /// the checks of the libraries chosen for a function (run in a temporary domain, as the editors do).
    /// </summary>
    public class FunctionLibraryTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes. xUnit creates a new instance for
        /// every test case, so each case gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mc-functions-" + Guid.NewGuid().ToString("N"));

        public FunctionLibraryTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive because the folder holds generated .vb files or compiled
            // DLLs. Each checker test has already unloaded its loader by the time this runs.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void GenerateCode_DeclaresAndAssignsChannelsValuesAndParameters()
        {
            // The assertions below rely on this model having channels named FAM and Cy5, with
            // per-channel values Ct (Double), Curve (Double array) and WellStatus.
            var model = DeviceModelManager.GetDeviceModel("Амплификатор 96");
            // The key becomes the VB field name and the value becomes its trailing comment, as the
            // "K" assertions show.
            var parameters = new Dictionary<string, string>() { { "K", "Коэффициент" } };

            FilterFunctionCodeGenerator.GenerateCode(model, parameters, folder);

            // FilterFunction.vb holds the declarations. FilterFunction.generated.vb holds the code
            // that copies between the point contexts and the data objects.
            string[] template = File.ReadAllLines(Path.Combine(folder, "FilterFunction.vb"));
            Assert.Contains("        Public Fam As ChannelData 'Results for channel \"FAM\"", template);
            Assert.Contains("        Public Cy5 As ChannelData 'Results for channel \"Cy5\"", template);
            Assert.Contains("        Public Ct As Double 'Пороговый цикл", template);
            Assert.Contains("        Public Curve As Double() 'Кривая флуоресценции", template);
            Assert.Contains("        Public K As Double 'Коэффициент", template);

            string generated = File.ReadAllText(Path.Combine(folder, "FilterFunction.generated.vb"));
            // The lookups keep the channel name "FAM" while the member is "Fam", and "Cy5" stays
            // "Cy5". The member name is therefore derived from the channel name rather than copied
            // from it.
            Assert.Contains("            srcPointData.Fam = New ChannelData", generated);
            Assert.Contains("                srcPointData.Fam.Ct = srcPointContext.Channels(\"FAM\").Values(\"Ct\")", generated);
            Assert.Contains("            parameters.K = parameterValues(\"K\")", generated);
            Assert.Contains("filteredPointContext.Channels(\"FAM\").Values.Add(\"Ct\", filteredPointData.Fam.Ct)", generated);
            // VB rejects "Is Nothing" on a Double: only the array and string values get the check.
            Assert.DoesNotContain("filteredPointData.Fam.Ct Is Nothing", generated);
            Assert.Contains("If Not(filteredPointData.Fam.Curve Is Nothing) Then", generated);
            Assert.Contains("If Not(filteredPointData.Fam.WellStatus Is Nothing) Then", generated);
        }

        /// <summary>
        /// Both sources are compiled without references, so IFilterFunction here is declared inside
        /// the library itself. The second case has the same shape under another interface name, and
        /// the checker must return null.
        /// </summary>
        [Theory]
        [InlineData("namespace Plugins { public interface IFilterFunction { } public class Filter : IFilterFunction { } }", "Plugins.Filter")]
        [InlineData("namespace Plugins { public interface IOther { } public class Filter : IOther { } }", null)]
        public void FilterFunctionDllChecker_FindsClassImplementingIFilterFunction(string source, string expected)
        {
            // No extra references are needed; Compile stops the test with the compiler errors if
            // the source does not build.
            string path = Compile("Filter", source);

            var loader = new AssemblyTemporaryLoader("tempLoader");
            try
            {
                // Unload sits in finally, so even a failed assertion releases the loader before
                // Dispose deletes the folder holding the DLL.
                FilterFunctionDllChecker checker = loader.GetLoader<FilterFunctionDllChecker>();
                Assert.NotNull(checker);
                Assert.Equal(expected, checker.Check(path));
            }
            finally
            {
                loader.Unload();
            }
        }

        /// <summary>
        /// A shared member that lets the first two cases implement IMatrixAutoFill. It is a const
        /// so that the concatenations stay constant expressions, which attribute arguments require.
        /// </summary>
        private const string MakeValue = "public ResultValue MakeValue(List<SourceValue> sourceValues, long idTest) { return null; }";

        [Theory]
        [InlineData("public class Fill : IMatrixAutoFill { " + MakeValue + " }", "Plugins.Fill")]
        // The matrix editor creates the class through a parameterless constructor.
        [InlineData("public class Fill : IMatrixAutoFill { public Fill(int a) { } " + MakeValue + " }", null)]
        // The matrix editor casts the object to the application's own IMatrixAutoFill.
        [InlineData("public interface IMatrixAutoFill { } public class Fill : IMatrixAutoFill { }", null)]
        public void MatrixAutoFillDllChecker_FindsCreatableIMatrixAutoFillClass(string body, string expected)
        {
            // In the third case the body declares its own IMatrixAutoFill inside Plugins. C# finds
            // that type before the one imported by the using directive, so Fill implements
            // Plugins.IMatrixAutoFill and the checker must reject it.
            string source = "using System.Collections.Generic; using CalculationLib.MatrixAutoFill; namespace Plugins { " + body + " }";
            // The library is compiled against the assembly that defines the application's
            // IMatrixAutoFill.
            string path = Compile("Fill", source, typeof(IMatrixAutoFill).Assembly.Location);

            var loader = new AssemblyTemporaryLoader("tempLoader");
            try
            {
                MatrixAutoFillDllChecker checker = loader.GetLoader<MatrixAutoFillDllChecker>();
                Assert.NotNull(checker);
                Assert.Equal(expected, checker.Check(path));
            }
            finally
            {
                loader.Unload();
            }
        }

        /// <summary>
        /// Компилирует библиотеку из исходного текста в папку теста
        /// </summary>
        private string Compile(string name, string source, params string[] references)
        {
            // The references become the referenced assemblies. With the default settings the
            // output is a DLL written to disk in the test folder, so Dispose removes it.
            var parameters = new CompilerParameters(references) { OutputAssembly = Path.Combine(folder, name + ".dll") };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            // The failure message joins every compiler error, one per line.
            Assert.False(results.Errors.HasErrors, string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>().Select(o => o.ToString())));
            return parameters.OutputAssembly;
        }
    }
}
