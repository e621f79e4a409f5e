// Stand-in for the DeviceManager library: the device models, read from DeviceModels.xml beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DeviceDriverLib;

namespace DeviceManager
{
    /// <summary>
    /// Справочник моделей приборов
    /// </summary>
    public static class DeviceModelManager
    {
        public const string DeviceModelsFileName = "DeviceModels.xml";

        private static List<DeviceModel> deviceModels;

        /// <summary>
        /// Все известные модели приборов (читаются из файла при первом обращении)
        /// </summary>
        public static List<DeviceModel> DeviceModels
        {
            get
            {
                if (deviceModels == null)
                {
                    deviceModels = Load();
                }
                return deviceModels;
            }
        }

        /// <summary>
        /// Модель прибора по названию; null, если такой модели нет
        /// </summary>
        public static DeviceModel GetDeviceModel(string modelName)
        {
            return DeviceModels.Find(o => o.Name == modelName);
        }

        private static List<DeviceModel> Load()
        {
            // CodeBase is the assembly's own place even when the runner works on a shadow copy.
            string folder = Path.GetDirectoryName(new Uri(typeof(DeviceModelManager).Assembly.CodeBase).LocalPath);
            XDocument doc = XDocument.Load(Path.Combine(folder, DeviceModelsFileName));
            List<DeviceModel> result = new List<DeviceModel>();
            foreach (XElement modelElement in doc.Root.Elements("DeviceModel"))
            {
                DeviceModel model = new DeviceModel();
                model.Name = (string)modelElement.Attribute("Name");
                foreach (XElement element in modelElement.Elements())
                {
                    switch (element.Name.LocalName)
                    {
                        case "Channel":
                            model.Channels.Add(new DeviceChannel() { Designation = (string)element.Attribute("Designation"), Name = (string)element.Attribute("Name") });
                            break;
                        case "PointValue":
                            model.MeasuredValuesForPoint.Add(ReadValue(element, true));
                            break;
                        case "RunValue":
                            model.MeasuredValuesForRun.Add(ReadValue(element, false));
                            break;
                    }
                }
                result.Add(model);
            }
            return result;
        }

        private static DeviceMeasuredValueDescription ReadValue(XElement element, bool isForEachPoint)
        {
            DeviceMeasuredValueDescription value = new DeviceMeasuredValueDescription();
            value.Designation = (string)element.Attribute("Designation");
            value.Name = (string)element.Attribute("Name");
            value.ValueType = (E_ValueType)Enum.Parse(typeof(E_ValueType), (string)element.Attribute("ValueType"));
            value.ValueDimension = (E_ValueDimension)Enum.Parse(typeof(E_ValueDimension), (string)element.Attribute("ValueDimension"));
            value.IsForEachChannel = (bool)element.Attribute("IsForEachChannel");
            value.IsForEachPoint = isForEachPoint;
            return value;
        }
    }
}
