/*
 * Turns one clause cell of a result interpretation matrix into a SourceValueExt for the
 * CalculationLib autofill functions. It reads the cell's column, the column's source, and the mix
 * and channel of that column.
 */
using CalculationLib.MatrixAutoFill;
using DeviceDriverLib;

namespace MethodicDescriptionLib.MatrixCalculation
{
    /// <summary>
    /// Подготовка данных строки матрицы для функций автозаполнения
    /// </summary>
    public static class MatrixCalculationUtils
    {
        /// <summary>
        /// Строит значение для функции автозаполнения из значения графы-условия: значение перечня
        /// (для исследования-перечня) или "+", "-", "?" относительно порогов, источник, смесь и канал графы.
        /// </summary>
        /// <returns>SourceValueExt</returns>
        public static SourceValue MakeSourceValue(ResultInterpretationMatrixClauseValueDescription clauseValue)
        {
            SourceValueExt sourceValue = new SourceValueExt();
            // clauseValue, its column and the column's source must all be non-null, or the
            // following lines throw NullReferenceException.
            ResultInterpretationMatrixClauseColumnDescription column = clauseValue.MatrixClauseColumn;
            ResultIntepretationMatrixSourceDescription source = column.MatrixSource;
            sourceValue.StringValue = null;
            // For an Enum-type test, the cell holds a dictionary value rather than a sign, so
            // Value is cleared and the value object goes to EnumerableValue.
            if (source.Test != null && source.Test.TestType == E_ValueType.Enum)
            {
                sourceValue.Value = null;
                sourceValue.EnumerableValue = clauseValue.AvailableValue;
            }
            else
            {
                sourceValue.EnumValue = null;
                // For threshold cells, "+" gives Positive, "-" gives Negative and "?" gives Error.
                // Any other string, such as an empty cell, leaves Value as the new object had it.
                if (clauseValue.ClauseValue == "+")
                {
                    sourceValue.Value = ThreasholdResultValue.Positive;
                }
                else if (clauseValue.ClauseValue == "-")
                {
                    sourceValue.Value = ThreasholdResultValue.Negative;
                }
                else if (clauseValue.ClauseValue == "?")
                {
                    sourceValue.Value = ThreasholdResultValue.Error;
                }
            }
            // The source kind is chosen by priority: device value, then test, then result function
            // parameter. For example, a non-Enum test with "+" yields Value Positive, ValueSource
            // Test and ValueName set to the test designation. If none is set, neither field is
            // assigned.
            if (source.DeviceValue != null)
            {
                sourceValue.ValueSource = E_ValueSourceType.Device;
                sourceValue.ValueName = source.DeviceValue.Designation;
            }
            else if (source.Test != null)
            {
                sourceValue.ValueSource = E_ValueSourceType.Test;
                sourceValue.ValueName = source.Test.Designation;
            }
            else if (source.ResultFunctionParameter != null)
            {
                sourceValue.ValueSource = E_ValueSourceType.Parameter;
                sourceValue.ValueName = source.ResultFunctionParameter.Designation;
            }
            if (column.ReactionMix != null)
            {
                sourceValue.MixName = column.ReactionMix.Designation;
            }
            // Channel data is copied only for columns bound to a channel; otherwise those fields
            // keep their defaults.
            if (column.Channel != null)
            {
                sourceValue.ChannelName = column.Channel.Name;
                sourceValue.IsVKO = column.Channel.IsVKO;
                sourceValue.ChannelBinding1 = column.Channel.ChannelBinding1;
                sourceValue.ChannelBinding2 = column.Channel.ChannelBinding2;
                sourceValue.IdTestDetecting = column.Channel.IdTest;
            }
            // Callers can cast the result back to SourceValueExt to read EnumerableValue.
            return sourceValue;
        }
    }
}
