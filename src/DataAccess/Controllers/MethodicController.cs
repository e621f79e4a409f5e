/*
 * Loads and saves a methodic's full description, which is kept as XML in the Description column of
 * its Methodic row. Load deserializes that XML, or builds a bare description from the row's names,
 * then refreshes the compatibility group and its device model from the current group row. Save
 * copies names and group back to the row and inserts the row first if it is new, so that its Id
 * exists. It then rewrites the dependent rows, which assigns test and matrix Ids inside the
 * description, and finally serializes the description. Every lookup goes through ActiveRecord,
 * which reads a whole table and filters it in memory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using DataAccess.Entities;
using DeviceManager;
using MethodicDescriptionLib;

namespace DataAccess.Controllers
{
    /// <summary>
    /// Чтение и запись полного описания методики (XML в строке таблицы Methodic)
    /// </summary>
    public static class MethodicController
    {
        /// <summary>
        /// Shared by Serialize and Deserialize. The object graph limit is raised to int.MaxValue,
        /// and object references are preserved, so an object reached from several places in the
        /// description is written once and read back as one shared instance.
        /// </summary>
        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(MethodicDescription), null, int.MaxValue, false, true, null);

        /// <summary>
        /// Описание методики; у новой методики - пустое. Модель прибора берётся из её группы совместимости
        /// </summary>
        public static MethodicDescription Load(Methodic methodic)
        {
            MethodicDescription description;
            // An empty Description marks a methodic that was never saved with a description, so
            // only its names are carried over.
            if (string.IsNullOrEmpty(methodic.Description))
            {
                description = new MethodicDescription() { Name1 = methodic.Name1, Name2 = methodic.Name2 };
            }
            else
            {
                description = Deserialize(methodic.Description);
            }
            // If IdMethodicCmptGroup points to no row, group stays null and the description keeps
            // whatever group its XML held.
            MethodicCmptGroup group = methodic.IdMethodicCmptGroup == null ? null : MethodicCmptGroup.SingleOrDefault(o => o.Id == methodic.IdMethodicCmptGroup.Value);
            if (group != null)
            {
                // Overwrites the group stored in the XML with the current row, so a renamed group
                // or a changed device model shows up on load.
                SetCmptGroup(description, group);
            }
            return description;
        }

        /// <summary>
        /// Задаёт описанию методики группу совместимости (null - без группы) и модель прибора этой группы
        /// </summary>
        public static void SetCmptGroup(MethodicDescription description, MethodicCmptGroup group)
        {
            // Id 0 stands for "no group"; Save turns 0 back into a null IdMethodicCmptGroup.
            description.MethodicCmptGroup.Id = group == null ? 0 : group.Id;
            description.MethodicCmptGroup.Name = group == null ? null : group.Name1;
            description.MethodicCmptGroup.DeviceInfo = group == null ? null : DeviceModelManager.GetDeviceModel(group.DeviceModelName);
        }

        /// <summary>
        /// Записывает строку методики, её описание (XML) и строки, по которым другие экраны ищут
        /// использование справочников: тесты и их доступные значения, биоматериалы, матрицы и графы
        /// результатов, каналы (с сохранением приоритета калибровки), значения параметров функции
        /// фильтрации. Статус, группа методик и функция фильтрации (IdFilterFunction) берутся из самой
        /// строки methodic как есть.
        /// </summary>
        public static void Save(Methodic methodic, MethodicDescription description)
        {
            methodic.Name1 = description.Name1;
            methodic.Name2 = description.Name2;
            methodic.IdMethodicCmptGroup = description.MethodicCmptGroup.Id == 0 ? (long?)null : description.MethodicCmptGroup.Id;
            // The row must have its database Id before the dependent rows below can reference it.
            if (methodic.Id == 0)
            {
                methodic.Save();
            }
            long id = methodic.Id;
            // Order matters: SaveTests remaps channel test Ids before SaveChannels runs, and Ids
            // are assigned before the XML is written.
            SaveTests(id, description);
            SaveBiomaterials(id, description);
            SaveMatrices(id, description);
            SaveChannels(id, description);
            SaveFilterFunctionParameterValues(id, description);
            // Идентификаторы тестов и матриц присвоены выше, поэтому XML пишется последним
            methodic.Description = Serialize(description);
            // The row already has an Id here, so this call writes only the changed columns (names,
            // group and Description).
            methodic.Save();
        }

        #region Rows of the description

        /// <summary>
        /// Тесты методики и их доступные значения. Строка теста сохраняет свой Id (на него ссылаются
        /// каналы и функции автозаполнения); новый тест получает Id строки, и каналы, ссылавшиеся на его
        /// прежний (временный или чужой) Id, переводятся на новый
        /// </summary>
        private static void SaveTests(long id, MethodicDescription description)
        {
            // All available-value rows of the old tests are removed up front and re-inserted from
            // the description below.
            List<Test> oldTests = Test.All().Where(o => o.IdMethodic == id).ToList();
            List<long> oldIds = oldTests.Select(o => o.Id).ToList();
            TestAvailableValue.Delete(o => oldIds.Contains(o.IdTest));
            Dictionary<long, long> changedIds = new Dictionary<long, long>();
            foreach (TestDescription testDescription in description.Tests)
            {
                // A description whose Id matches none of this methodic's tests (Id 0 or any other
                // value) gets a new row.
                Test test = oldTests.FirstOrDefault(o => o.Id == testDescription.Id);
                if (test == null)
                {
                    test = new Test() { IdMethodic = id };
                }
                else
                {
                    // Matched tests are taken out of the list, so what remains after the loop is
                    // the set of tests no longer described, and those are deleted.
                    oldTests.Remove(test);
                }
                test.Designation = testDescription.Designation;
                test.Name1 = testDescription.Name1;
                test.Name2 = testDescription.Name2;
                test.TestType = (int)testDescription.TestType;
                test.Save();
                // Example: a test described with Id 17 that is not among this methodic's tests is
                // saved as new row 42. Then changedIds[17] = 42, the description's Id becomes 42,
                // and channels that referred to 17 are moved to 42. Id 0 is not recorded.
                if (testDescription.Id != test.Id)
                {
                    if (testDescription.Id != 0)
                    {
                        changedIds[testDescription.Id] = test.Id;
                    }
                    testDescription.Id = test.Id;
                }
                foreach (EnumerableValueDescription value in testDescription.AvailableValues)
                {
                    // Values without a positive Id are skipped and get no row.
                    if (value.Id > 0)
                    {
                        new TestAvailableValue() { IdTest = test.Id, IdEnumerableValue = value.Id }.Save();
                    }
                }
            }
            foreach (Test test in oldTests)
            {
                test.Delete();
            }
            // Runs after every test is saved, so changedIds is complete. It also runs before
            // serialization, so the XML holds the new Ids.
            foreach (ReactionMixDescription mix in description.ReactionMixes)
            {
                foreach (ChannelDescription channel in mix.Channels)
                {
                    if (channel.IdTest.HasValue && changedIds.ContainsKey(channel.IdTest.Value))
                    {
                        channel.IdTest = changedIds[channel.IdTest.Value];
                    }
                }
            }
        }

        private static void SaveBiomaterials(long id, MethodicDescription description)
        {
            // Replace-all: every link row is deleted and one is inserted per listed biomaterial.
            // Duplicates in the list are not filtered.
            MethodicBiomaterial.Delete(o => o.IdMethodic == id);
            foreach (BiomaterialDescription biomaterial in description.Biomaterials)
            {
                new MethodicBiomaterial() { IdMethodic = id, IdBiomaterial = biomaterial.Id }.Save();
            }
        }

        /// <summary>
        /// Реагентные и пробирные матрицы и их графы результатов
        /// </summary>
        private static void SaveMatrices(long id, MethodicDescription description)
        {
            List<Matrix> oldMatrices = Matrix.All().Where(o => o.IdMethodic == id).ToList();
            List<long> oldIds = oldMatrices.Select(o => o.Id).ToList();
            // Result columns of every old matrix are deleted first and rewritten from the
            // description, including those of matrices deleted below.
            MatrixResultColumn.Delete(o => oldIds.Contains(o.IdMatrix));
            // Reagent and sample matrices share one table: reagent matrices are saved first, then
            // sample matrices.
            foreach (ResultInterpretationMatrixDescription matrixDescription in description.ReagentMatrices.Concat(description.SampleMatrices))
            {
                Matrix matrix = oldMatrices.FirstOrDefault(o => o.Id == matrixDescription.Id);
                if (matrix == null)
                {
                    matrix = new Matrix() { IdMethodic = id };
                }
                else
                {
                    oldMatrices.Remove(matrix);
                }
                matrix.Name = matrixDescription.Name;
                matrix.Save();
                // The Id is written back so the serialized XML refers to the saved row.
                matrixDescription.Id = matrix.Id;
                foreach (ResultInterpretationMatrixResultColumnDescription column in matrixDescription.ResultColumns)
                {
                    new MatrixResultColumn() { IdMatrix = matrix.Id, Name = GetColumnName(column), IdMatrixAutoFill = column.IdMatrixAutoFill }.Save();
                }
            }
            foreach (Matrix matrix in oldMatrices)
            {
                matrix.Delete();
            }
        }

        /// <summary>
        /// Наименование графы результата: обозначение теста, в реагентной матрице - с обозначением реагента
        /// </summary>
        private static string GetColumnName(ResultInterpretationMatrixResultColumnDescription column)
        {
            string testDesignation = column.Test == null ? null : column.Test.Designation;
            // Example: reagent "R1" and test "HBV" give "R1 HBV"; without a reagent the result is
            // "HBV", or null when there is no test either. A reagent without a test gives "R1 "
            // because String.Format writes null as empty.
            return column.Reagent == null ? testDesignation : String.Format("{0} {1}", column.Reagent.Designation, testDesignation);
        }

        /// <summary>
        /// Один канал на смесь и имя канала; у уже записанного канала остаётся его приоритет калибровки
        /// </summary>
        private static void SaveChannels(long id, MethodicDescription description)
        {
            // Rows are keyed by the pair (mix designation, channel name); the test a channel
            // detects is not stored in this table.
            List<Channel> oldChannels = Channel.All().Where(o => o.IdMethodic == id).ToList();
            List<Channel> channels = new List<Channel>();
            foreach (ReactionMixDescription mix in description.ReactionMixes)
            {
                foreach (ChannelDescription channelDescription in mix.Channels)
                {
                    Func<Channel, bool> isSame = o => o.MixDesignation == mix.Designation && o.ChannelDesignation == channelDescription.Name;
                    // A pair that occurs again in the description is ignored after its first
                    // occurrence.
                    if (channels.Exists(o => isSame(o)))
                    {
                        continue;
                    }
                    // An existing row is reused without saving, so its CalibrationPriority stays
                    // as it was.
                    Channel channel = oldChannels.FirstOrDefault(isSame);
                    if (channel == null)
                    {
                        channel = new Channel() { IdMethodic = id, MixDesignation = mix.Designation, ChannelDesignation = channelDescription.Name };
                        // A new channel starts with the default CalibrationPriority of 0.
                        channel.Save();
                    }
                    else
                    {
                        oldChannels.Remove(channel);
                    }
                    channels.Add(channel);
                }
            }
            // Rows whose pair is no longer described are deleted, together with their priority.
            foreach (Channel channel in oldChannels)
            {
                channel.Delete();
            }
        }

        private static void SaveFilterFunctionParameterValues(long id, MethodicDescription description)
        {
            // Replace-all, like the biomaterials. Values are formatted with the invariant culture,
            // so the stored text does not depend on the machine's regional settings.
            FilterFunctionParameterValue.Delete(o => o.IdMethodic == id);
            foreach (FilterFunctionParameterValueDescription value in description.FilterFunctionParameterValues)
            {
                new FilterFunctionParameterValue() { IdMethodic = id, IdFilterFunctionParameter = value.IdFilterFunctionParameter, Value = value.Value.ToString(CultureInfo.InvariantCulture) }.Save();
            }
        }

        #endregion

        public static string Serialize(MethodicDescription description)
        {
            var sb = new StringBuilder();
            // The writer is disposed before the text is read, which flushes all buffered output
            // into the StringBuilder.
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                serializer.WriteObject(writer, description);
            }
            return sb.ToString();
        }

        public static MethodicDescription Deserialize(string xml)
        {
            // Reads with the same serializer settings that Serialize uses, so shared object
            // references are restored.
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                return (MethodicDescription) serializer.ReadObject(reader);
            }
        }
    }
}
