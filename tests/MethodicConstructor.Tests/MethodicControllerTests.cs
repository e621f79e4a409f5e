/*
 * Runs MethodicController.Save and Load and MethodicManager.Remove against the database named by
 * the MethodicConstructorCS connection string. The constructor initializes database access and
 * saves dictionary rows: two enumerable values, a biomaterial, an auto-fill function and a
 * compatibility group. They are marked with a per-instance GUID tag, and Dispose deletes them
 * again. MakeDescription builds a method that references those rows. The tests then compare what
 * Save writes, what Load rebuilds and what a second Save and Remove leave behind. Each test ends
 * by removing the method it saved, so by the time Dispose runs no method row should still point at
 * the dictionary rows.
 */
using System;
using System.Configuration;
using System.Linq;
using DataAccess.Controllers;
using DataAccess.Entities;
using DataAccess.Managers;
using DeviceDriverLib;
using MethodicDescriptionLib;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The method editor's store: MethodicController.Save / Load and MethodicManager.Remove against
    /// the PostgreSQL test database, with the rows the usage checks of the dictionaries look for.
    /// </summary>
    public class MethodicControllerTests : IDisposable
    {
        /// <summary>
        /// The tag marks this instance's rows in a shared database. It is later matched through the
        /// method's Name1 to prove which rows the usage lookups reach.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N");
        private readonly EnumerableValue value1;
        private readonly EnumerableValue value2;
        private readonly Biomaterial biomaterial;
        private readonly MatrixAutoFillFunction autoFill;
        private readonly MethodicCmptGroup group;

        public MethodicControllerTests()
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["MethodicConstructorCS"];
            // Initialization runs in every constructor because xUnit creates a new instance for
            // each test.
            MethodicConstructorDB.Initialize(cs.ConnectionString, cs.ProviderName);
            value1 = new EnumerableValue { Designation = "Pos", Value1 = tag };
            value1.Save();
            value2 = new EnumerableValue { Designation = "Neg", Value1 = tag };
            value2.Save();
            biomaterial = new Biomaterial { Designation = "B", Name1 = tag };
            biomaterial.Save();
            autoFill = new MatrixAutoFillFunction { Name = tag };
            autoFill.Save();
            group = new MethodicCmptGroup { Name1 = tag, DeviceModelName = "Амплификатор 96" };
            group.Save();
        }

        /// <summary>
        /// Deletes the dictionary rows created in the constructor. It runs after the test body,
        /// which has already called MethodicManager.Remove if it got that far.
        /// </summary>
        public void Dispose()
        {
            value1.Delete();
            value2.Delete();
            biomaterial.Delete();
            autoFill.Delete();
            group.Delete();
        }

        /// <summary>
        /// A method as the editor builds it: new tests carry temporary negative ids that its channels use.
        /// </summary>
        private MethodicDescription MakeDescription()
        {
            MethodicDescription description = new MethodicDescription { Name1 = tag, Name2 = "второе", IsAllowReuseCalibration = true, PrintTemplate1 = "a.rdlc" };
            // Only the group's Id is set. The first test expects Load to report the device model
            // "Амплификатор 96", which is the DeviceModelName saved on that group.
            description.MethodicCmptGroup.Id = group.Id;
            description.Biomaterials.Add(new BiomaterialDescription { Id = biomaterial.Id, Designation = "B", Name1 = tag });
            // Id -1 is the temporary id that the Fam channel's IdTest uses. After Save the first
            // test expects the channel's IdTest to equal the test's new row id.
            TestDescription enumTest = new TestDescription { Id = -1, Designation = "Hbv", Name1 = "ВГВ", TestType = E_ValueType.Enumerated };
            enumTest.AvailableValues.Add(new EnumerableValueDescription { Id = value1.Id, Designation = "Pos" });
            enumTest.AvailableValues.Add(new EnumerableValueDescription { Id = value2.Id, Designation = "Neg" });
            description.Tests.Add(enumTest);
            description.Tests.Add(new TestDescription { Id = -2, Designation = "Ct", TestType = E_ValueType.NumericValue });
            ReactionMixDescription mix = new ReactionMixDescription { Designation = "M1", Name1 = "Смесь" };
            mix.Channels.Add(new ChannelDescription { Name = "Fam", IdTest = -1 });
            // Hex has no IdTest; it carries the IsVKO flag and a binding, which must survive the
            // round trip.
            mix.Channels.Add(new ChannelDescription { Name = "Hex", IsVKO = true, ChannelBinding1 = "ВКО" });
            description.ReactionMixes.Add(mix);
            ReagentDescription reagent = new ReagentDescription { Designation = "R1", Type = E_ReagentType.Calibrator };
            description.Reagents.Add(reagent);
            description.ConfigurableParameters.Add(new ConfigurableParameterDescription { Designation = "P1", ParameterType = E_ValueType.StringValue });
            ResultInterpretationMatrixDescription reagentMatrix = new ResultInterpretationMatrixDescription { Name = "RM" };
            // The first test expects this column's stored Name to be "R1 Hbv", the reagent
            // designation and the test designation joined by a space. Its IdMatrixAutoFill points
            // at the saved auto-fill row.
            reagentMatrix.ResultColumns.Add(new ResultInterpretationMatrixResultColumnDescription { Reagent = reagent, Test = enumTest, IdMatrixAutoFill = autoFill.Id });
            description.ReagentMatrices.Add(reagentMatrix);
            ResultInterpretationMatrixDescription sampleMatrix = new ResultInterpretationMatrixDescription { Name = "SM" };
            sampleMatrix.ResultColumns.Add(new ResultInterpretationMatrixResultColumnDescription { Test = enumTest });
            description.SampleMatrices.Add(sampleMatrix);
            // The row stores the value as text; the first test reads back "1.5".
            description.FilterFunctionParameterValues.Add(new FilterFunctionParameterValueDescription { IdFilterFunctionParameter = 5, Designation = "K", Value = 1.5 });
            return description;
        }

        [Fact]
        public void Save_LoadsBackEqual_AndWritesTheRowsTheUsageChecksQuery()
        {
            // Status and IdFilterFunction are set on the entity, while names and the group id
            // reach the row from the description, as the row check shows.
            Methodic methodic = new Methodic { Status = (int)E_MethodicStatus.CompleteForPublish, IdFilterFunction = 3 };
            MethodicController.Save(methodic, MakeDescription());

            Methodic row = Methodic.SingleOrDefault(o => o.Id == methodic.Id);
            // Object arrays compare element by element with Equals, so the expected values must
            // have the same boxed types. 3L matches a long IdFilterFunction, and the status is
            // cast to int.
            Assert.Equal(new object[] { tag, "второе", (int)E_MethodicStatus.CompleteForPublish, 3L, group.Id }, new object[] { row.Name1, row.Name2, row.Status, row.IdFilterFunction, row.IdMethodicCmptGroup });
            MethodicDescription loaded = MethodicController.Load(row);
            Assert.Equal(new object[] { tag, true, "a.rdlc", "Амплификатор 96" }, new object[] { loaded.Name1, loaded.IsAllowReuseCalibration, loaded.PrintTemplate1, loaded.MethodicCmptGroup.DeviceInfo.Name });
            Assert.Equal(new[] { biomaterial.Id }, loaded.Biomaterials.Select(o => o.Id));
            TestDescription enumTest = loaded.Tests[0];
            Assert.Equal(new[] { "Hbv", "Ct" }, loaded.Tests.Select(o => o.Designation));
            Assert.Equal(new[] { value1.Id, value2.Id }, enumTest.AvailableValues.Select(o => o.Id));
            // Tests got the ids of their rows, and the channel follows its test's new id.
            Assert.Equal(Test.All().Where(o => o.IdMethodic == methodic.Id).Select(o => o.Id), loaded.Tests.Select(o => o.Id));
            ChannelDescription[] channels = loaded.ReactionMixes.Single().Channels.ToArray();
            // Fam's IdTest must equal the id that the enum test received from Save, not the -1 it
            // was built with.
            Assert.Equal(new object[] { "Fam", enumTest.Id, "Hex", true, "ВКО" }, new object[] { channels[0].Name, channels[0].IdTest, channels[1].Name, channels[1].IsVKO, channels[1].ChannelBinding1 });
            Assert.Equal(E_ReagentType.Calibrator, loaded.Reagents.Single().Type);
            Assert.Equal(E_ValueType.StringValue, loaded.ConfigurableParameters.Single().ParameterType);
            Assert.Equal(1.5, loaded.FilterFunctionParameterValues.Single().Value);
            // Matrix columns keep pointing at the method's own test and reagent objects.
            Assert.Same(enumTest, loaded.ReagentMatrices.Single().ResultColumns.Single().Test);
            Assert.Same(loaded.Reagents[0], loaded.ReagentMatrices.Single().ResultColumns.Single().Reagent);
            Assert.Same(enumTest, loaded.SampleMatrices.Single().ResultColumns.Single().Test);

            // The rows that the delete checks of values, biomaterials and auto-fill functions follow to the
            // method's name, the compatibility-group editor's channels and the filter parameter values.
            Assert.Equal(tag, TestAvailableValue.SingleOrDefault(o => o.IdEnumerableValue == value2.Id).Test.Methodic.Name1);
            Assert.Equal(tag, MethodicBiomaterial.SingleOrDefault(o => o.IdBiomaterial == biomaterial.Id).Methodic.Name1);
            MatrixResultColumn column = MatrixResultColumn.SingleOrDefault(o => o.IdMatrixAutoFill == autoFill.Id);
            // "R1 Hbv" comes from the reagent designation "R1" and the test designation "Hbv".
            Assert.Equal(new object[] { "R1 Hbv", "RM", tag }, new object[] { column.Name, column.Matrix.Name, column.Matrix.Methodic.Name1 });
            // Each channel row carries its mix designation and its channel designation, in the
            // mix's channel order.
            Assert.Equal(new[] { "M1 Fam", "M1 Hex" }, Channel.All().Where(o => o.IdMethodic == methodic.Id).Select(o => o.MixDesignation + " " + o.ChannelDesignation));
            Assert.Equal("1.5", FilterFunctionParameterValue.SingleOrDefault(o => o.IdMethodic == methodic.Id && o.IdFilterFunctionParameter == 5).Value);

            MethodicManager.Remove(row);
        }

        [Fact]
        public void SecondSave_KeepsPriorityAndIdsAndDropsRemovedRows_RemoveLeavesNone()
        {
            Methodic methodic = new Methodic();
            MethodicDescription description = MakeDescription();
            MethodicController.Save(methodic, description);
            // Save has set the entity's Id and replaced the description's temporary ids with row
            // ids; these values are used below to follow the same rows.
            long id = methodic.Id;
            long testId = description.Tests[0].Id;
            long matrixId = description.ReagentMatrices[0].Id;
            // CalibrationPriority is changed on the row directly, outside the description, to see
            // whether a second Save keeps it.
            Channel fam = Channel.SingleOrDefault(o => o.IdMethodic == id && o.ChannelDesignation == "Fam");
            fam.CalibrationPriority = 700;
            fam.Save();

            // The reload is then edited: the Ct test, the Neg value and Hex are dropped, Rox and a
            // second Fam are added, and the sample matrices are cleared.
            description = MethodicController.Load(Methodic.SingleOrDefault(o => o.Id == id));
            description.Tests.RemoveAt(1);
            description.Tests[0].AvailableValues.RemoveAt(1);
            ReactionMixDescription mix = description.ReactionMixes[0];
            mix.Channels.RemoveAt(1);
            mix.Channels.Add(new ChannelDescription { Name = "Rox" });
            // The channels are now Fam, Rox, Fam. The expected rows "Fam 700" and "Rox 0" show
            // that the duplicate Fam becomes no new row and the existing row keeps its priority.
            mix.Channels.Add(new ChannelDescription { Name = "Fam" });
            description.SampleMatrices.Clear();
            MethodicController.Save(methodic, description);

            Assert.Equal(new[] { "Fam 700", "Rox 0" }, Channel.All().Where(o => o.IdMethodic == id).Select(o => o.ChannelDesignation + " " + o.CalibrationPriority));
            Assert.Equal(new[] { testId }, Test.All().Where(o => o.IdMethodic == id).Select(o => o.Id));
            Assert.Equal(new[] { value1.Id }, TestAvailableValue.All().Where(o => o.IdTest == testId).Select(o => o.IdEnumerableValue));
            // The reagent matrix keeps its original row id, and the cleared sample matrix leaves
            // no row.
            Assert.Equal(new[] { matrixId }, Matrix.All().Where(o => o.IdMethodic == id).Select(o => o.Id));
            Assert.Single(MatrixResultColumn.All(), o => o.IdMatrix == matrixId);

            // Remove must clear every table that references the method, while the dictionary rows
            // stay for Dispose.
            MethodicManager.Remove(methodic);

            Assert.False(Methodic.Exists(o => o.Id == id));
            Assert.False(Test.Exists(o => o.IdMethodic == id));
            Assert.False(TestAvailableValue.Exists(o => o.IdTest == testId));
            Assert.False(MethodicBiomaterial.Exists(o => o.IdMethodic == id));
            Assert.False(Matrix.Exists(o => o.IdMethodic == id));
            Assert.False(MatrixResultColumn.Exists(o => o.IdMatrix == matrixId));
            Assert.False(Channel.Exists(o => o.IdMethodic == id));
            Assert.False(FilterFunctionParameterValue.Exists(o => o.IdMethodic == id));
        }
    }
}
