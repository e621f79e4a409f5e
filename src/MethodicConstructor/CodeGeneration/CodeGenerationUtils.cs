using System;
using System.Text;

namespace MethodicConstructor.CodeGeneration
{
    /// <summary>
    /// Общие для генераторов кода строки: объявление членов класса и копирование значений между
    /// словарями расчётного модуля и типизированными членами
    /// </summary>
    public static class CodeGenerationUtils
    {
        /// <summary>
        /// Объявление члена класса по описанию свойства
        /// </summary>
        public static string MakeDimString(string prefix, string comment, Prop prop)
        {
            return MakeDimString(prefix, prop.PropName, comment, prop.PropType);
        }

        /// <summary>
        /// Объявление члена класса
        /// </summary>
        public static string MakeDimString(string prefix, string name, string comment, string type)
        {
            return String.Format("{0}Public {1} As {2} '{3}", prefix, name, type, comment);
        }

        /// <summary>
        /// Присваивание члену объекта значения из словаря, если в словаре есть такой ключ
        /// </summary>
        public static void GeneratePropAssignment(StringBuilder sb, string prefix, string dstObject, string srcDict, Prop prop)
        {
            sb.AppendLine(String.Format("{0}If {1}.ContainsKey(\"{2}\") Then", prefix, srcDict, prop.PropName));
            sb.AppendLine(String.Format("{0}    {1}.{2} = {3}(\"{2}\")", prefix, dstObject, prop.PropName, srcDict));
            sb.AppendLine(String.Format("{0}End If", prefix));
        }

        /// <summary>
        /// Добавление значения члена объекта в словарь под именем члена
        /// </summary>
        public static void GenerateInvPropAssignment(StringBuilder sb, string prefix, string srcObject, string dstDict, Prop prop)
        {
            sb.AppendLine(String.Format("{0}{1}.Add(\"{2}\", {3}.{2})", prefix, dstDict, prop.PropName, srcObject));
        }
    }
}
