using System.IO;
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
        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(MethodicDescription), null, int.MaxValue, false, true, null);

        /// <summary>
        /// Описание методики; у новой методики - пустое. Модель прибора берётся из её группы совместимости
        /// </summary>
        public static MethodicDescription Load(Methodic methodic)
        {
            MethodicDescription description = string.IsNullOrEmpty(methodic.Description) ? new MethodicDescription() : Deserialize(methodic.Description);
            MethodicCmptGroup group = methodic.IdMethodicCmptGroup == null ? null : MethodicCmptGroup.SingleOrDefault(o => o.Id == methodic.IdMethodicCmptGroup.Value);
            if (group != null)
            {
                description.MethodicCmptGroup.Id = group.Id;
                description.MethodicCmptGroup.Name = group.Name1;
                description.MethodicCmptGroup.DeviceInfo = DeviceModelManager.GetDeviceModel(group.DeviceModelName);
            }
            return description;
        }

        /// <summary>
        /// Записывает описание и строку методики
        /// </summary>
        public static void Save(Methodic methodic, MethodicDescription description)
        {
            // SKELETON (issue 7): the rows other screens query are to be rewritten from the description here
            methodic.Name1 = description.Name1;
            methodic.Name2 = description.Name2;
            methodic.Description = Serialize(description);
            methodic.Save();
        }

        public static string Serialize(MethodicDescription description)
        {
            var sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb))
            {
                serializer.WriteObject(writer, description);
            }
            return sb.ToString();
        }

        public static MethodicDescription Deserialize(string xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                return (MethodicDescription) serializer.ReadObject(reader);
            }
        }
    }
}
