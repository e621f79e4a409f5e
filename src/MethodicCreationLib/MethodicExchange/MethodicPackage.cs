using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using DataAccess.Controllers;
using DataAccess.Entities;
using MethodicDescriptionLib;

namespace MethodicCreationLib.MethodicExchange
{
    /// <summary>
    /// Пакет обмена одной методикой: поля строки методики и XML её описания.
    /// Один файл на методику; диалоги выбора файлов - в MethodicPackageExport/MethodicPackageImport
    /// </summary>
    [DataContract(Name = "MethodicPackage", Namespace = "")]
    public class MethodicPackage
    {
        /// <summary>
        /// Расширение файлов пакетов
        /// </summary>
        public const string FileExtension = ".mcpkg";

        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(MethodicPackage));

        #region Properties

        [DataMember(Order = 0)]
        public string Name1 { get; set; }

        [DataMember(Order = 1)]
        public string Name2 { get; set; }

        /// <summary>
        /// Состояние методики (E_MethodicStatus как целое)
        /// </summary>
        [DataMember(Order = 2)]
        public int Status { get; set; }

        /// <summary>
        /// Описание методики (XML MethodicController.Serialize)
        /// </summary>
        [DataMember(Order = 3)]
        public string Description { get; set; }

        /// <summary>
        /// Функция фильтрации методики
        /// </summary>
        [DataMember(Order = 4)]
        public long? IdFilterFunction { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Пакет методики: поля её строки и её описание, прочитанное MethodicController.Load
        /// </summary>
        public static MethodicPackage FromMethodic(Methodic methodic)
        {
            MethodicPackage package = new MethodicPackage();
            package.Name1 = methodic.Name1;
            package.Name2 = methodic.Name2;
            package.Status = methodic.Status;
            package.IdFilterFunction = methodic.IdFilterFunction;
            package.Description = MethodicController.Serialize(MethodicController.Load(methodic));
            return package;
        }

        /// <summary>
        /// Новая (несохранённая) строка методики с полями пакета
        /// </summary>
        public Methodic CreateMethodic()
        {
            Methodic methodic = new Methodic();
            methodic.Name1 = Name1;
            methodic.Name2 = Name2;
            methodic.Status = Status;
            methodic.IdFilterFunction = IdFilterFunction;
            return methodic;
        }

        /// <summary>
        /// Описание методики из пакета
        /// </summary>
        public MethodicDescription GetDescription()
        {
            return MethodicController.Deserialize(Description);
        }

        /// <summary>
        /// Записывает пакет в файл
        /// </summary>
        public void Write(string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                serializer.WriteObject(writer, this);
            }
        }

        /// <summary>
        /// Читает пакет из файла
        /// </summary>
        public static MethodicPackage Read(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (MethodicPackage)serializer.ReadObject(stream);
            }
        }

        #endregion
    }
}
