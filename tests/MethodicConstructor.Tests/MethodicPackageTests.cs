/*
 * Round-trips a method through the export package. A Methodic entity whose Description holds a
 * serialized MethodicDescription is packed with MethodicPackage.FromMethodic and written to a
 * file. It is read back with MethodicPackage.Read and turned into a new entity and description.
 * The checks cover the entity's columns and the description, including a matrix column that must
 * reference the description's own test object.
 */
using System.IO;
using DataAccess.Controllers;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicCreationLib.MethodicExchange;
using MethodicDescriptionLib;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The export package of a method: written to a file and read back as the import does.
    /// </summary>
    public class MethodicPackageTests
    {
        [Fact]
        public void PackageFileGivesBackTheSameMethodAndDescription()
        {
            var description = new MethodicDescription() { Name1 = "ВИЧ", Name2 = "HIV" };
            var test = new TestDescription() { Id = 5, Designation = "HIV", Name1 = "ВИЧ", TestType = E_ValueType.Enumerated };
            test.AvailableValues.Add(new EnumerableValueDescription() { Id = 3, Designation = "pos", Value1 = "Обнаружено" });
            description.Tests.Add(test);
            var mix = new ReactionMixDescription() { Designation = "Mix1" };
            // IdTest 5 matches the test's Id, linking the channel to the HIV test.
            mix.Channels.Add(new ChannelDescription() { Name = "FAM", IdTest = 5 });
            description.ReactionMixes.Add(mix);
            var matrix = new ResultInterpretationMatrixDescription() { Name = "Образцы" };
            matrix.ResultColumns.Add(new ResultInterpretationMatrixResultColumnDescription() { Test = test });
            description.SampleMatrices.Add(matrix);
            var methodic = new Methodic() { Name1 = "ВИЧ", Name2 = "HIV", Status = (int)E_MethodicStatus.CompleteForPublish, IdFilterFunction = 4, Description = MethodicController.Serialize(description) };
            // The extension comes from MethodicPackage.FileExtension, so the file has the
            // package's own extension.
            string file = Path.Combine(Path.GetTempPath(), "package-test" + MethodicPackage.FileExtension);

            MethodicPackage.FromMethodic(methodic).Write(file);
            MethodicPackage package = MethodicPackage.Read(file);
            // The file is deleted right after reading, before any assertion runs.
            File.Delete(file);
            Methodic imported = package.CreateMethodic();
            MethodicDescription back = package.GetDescription();

            Assert.Equal(new[] { "ВИЧ", "HIV" }, new[] { imported.Name1, imported.Name2 });
            Assert.Equal((int)E_MethodicStatus.CompleteForPublish, imported.Status);
            Assert.Equal(4L, imported.IdFilterFunction);
            // Comparing the serialized text checks the whole description at once. Assert.Same then
            // checks that the shared test reference was rebuilt as one object.
            Assert.Equal(MethodicController.Serialize(description), MethodicController.Serialize(back));
            Assert.Same(back.Tests[0], back.SampleMatrices[0].ResultColumns[0].Test);
            Assert.Equal("FAM", back.ReactionMixes[0].Channels[0].Name);
        }
    }
}
