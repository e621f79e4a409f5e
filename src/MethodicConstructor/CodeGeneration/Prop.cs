/*
 * Builds name, type-name and comment triples for generated code from several kinds of description
 * objects. Each description constructor copies the designation into PropName, maps the source's
 * E_ValueType to a type-name string and picks a comment. A value type with no mapping throws
 * ArgumentOutOfRangeException. ChannelProp adds a channel name to such a triple, and EnumDescr
 * with EnumValue hold an enumeration name together with its named, commented values.
 */
using System;
using System.Collections.Generic;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicDescriptionLib;

namespace MethodicConstructor.CodeGeneration
{
    /// <summary>
    /// Описание свойства класса, которое в дальнейшем может быть параметром метода, либо типизированным аксессором/свойством.
    /// </summary>
    public class Prop
    {
        /// <summary>
        /// Имя параметра
        /// </summary>
        public string PropName;
        /// <summary>
        /// Типа параметра
        /// </summary>
        public string PropType;
        /// <summary>
        /// Комментарий, который описывает параметр
        /// </summary>
        public string PropComment;

        /// <summary>
        /// Stores the three strings exactly as given; nothing is checked, so null or empty values
        /// pass through unchanged.
        /// </summary>
        public Prop(string propName, string propType, string propComment)
        {
            PropName = propName;
            PropType = propType;
            PropComment = propComment;
        }
        public Prop(ConfigurableParameterDescription cParam)
        {
            PropName = cParam.Designation;
            // Only numeric and string parameters have a type name, Double and String; any other
            // value type, Enumerated included, throws.
            switch (cParam.ParameterType)
            {
                case E_ValueType.NumericValue:
                    PropType = "Double";
                    break;
                case E_ValueType.StringValue:
                    PropType = "String";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            PropComment = cParam.Name1;
        }
        public Prop(TestDescription test)
        {
            PropName = test.Designation;
            // Tests map to result classes rather than plain types: numeric tests become
            // DigitalTestResult, string and enumerated tests share StringTestResult, and other
            // types throw.
            switch (test.TestType)
            {
                case E_ValueType.NumericValue:
                    PropType = "DigitalTestResult";
                    break;
                case E_ValueType.StringValue:
                case E_ValueType.Enumerated:
                    PropType = "StringTestResult";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            PropComment = test.Name1;
        }
        public Prop(DeviceMeasuredValueDescription deviceValue)
        {
            PropName = deviceValue.Designation;
            switch (deviceValue.ValueType)
            {
                case E_ValueType.NumericValue:
                    PropType = "Double";
                    break;
                case E_ValueType.StringValue:
                    PropType = "String";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The scalar type name is fixed first and then marked as a one-dimensional array, so a
            // numeric Array1 value yields "Double()" and a string one "String()"; other dimensions
            // keep the plain name.
            if (deviceValue.ValueDimension == E_ValueDimension.Array1)
                PropType = String.Format("{0}()", PropType);
            // The comment here comes from Name, whereas the other description constructors take
            // Name1.
            PropComment = deviceValue.Name;
        }

        public Prop(ResultCalculationFunctionResultDescription additionalResult)
        {
            PropName = additionalResult.Designation;
            switch (additionalResult.ParameterType)
            {
                case E_ValueType.NumericValue:
                    PropType = "Double";
                    break;
                case E_ValueType.StringValue:
                    PropType = "String";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The source supplies no text, so the comment is built from the designation: a
            // designation of K1 gives "Additional result K1".
            PropComment = String.Format("Additional result {0}", additionalResult.Designation);
        }
    }
    /// <summary>
    /// Описание свойства, связанное с каналом модуля
    /// </summary>
    public class ChannelProp : Prop
    {
        /// <summary>
        /// Имя канала
        /// </summary>
        public string ChannelName;

        /// <summary>
        /// The base constructor already stores the first three arguments; this constructor assigns
        /// them again and adds the channel name.
        /// </summary>
        public ChannelProp(string propName, string propType, string propComment,string channelName): base(propName,propType,propComment)
        {
            PropName = propName;
            PropType = propType;
            PropComment = propComment;
            ChannelName = channelName;
        }
    }
    /// <summary>
    /// Описание перечисления, которое может использоваться в атрибутах параметров, которые в дальнейшем предполагается передавать в метод.
    /// </summary>
    public class EnumDescr
    {
        /// <summary>
        /// Имя перечисления
        /// </summary>
        public string EnumName;
        /// <summary>
        /// Вариаты возможных значений перечисления
        /// </summary>
        public List<EnumValue> EnumValues;
    }
    /// <summary>
    /// Описание одного из возможных значений перечисления
    /// </summary>
    public class EnumValue
    {
        /// <summary>
        /// Имя варианта значения
        /// </summary>
        public string ValName;
        /// <summary>
        /// Комментарий по варианту значения
        /// </summary>
        public string ValComment;

        /// <summary>
        /// Leaves ValName and ValComment null until they are assigned.
        /// </summary>
        public EnumValue()
        {
        }

        public EnumValue(string valName, string valComment)
        {
            ValComment = valComment;
            ValName = valName;
        }
    }
}
