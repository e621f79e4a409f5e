/*
 * Pins down how the threshold source converter maps text to E_ThreasholdSourceType and back. Both
 * enum names and display texts parse, unrecognised text parses as StaticValue, and values render
 * as display text.
 */
using System;
using DataAccess.Enums;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The rules of the threshold source converter that the matrix threshold editor relies on.
    /// </summary>
    public class ThreasholdSourceTypeConverterTests
    {
        /// <summary>
        /// The conversions are called with a null context and culture, so they must not depend on
        /// either.
        /// </summary>
        private readonly E_ThreasholdSourceTypeTypeConverter converter = new E_ThreasholdSourceTypeTypeConverter();

        /// <summary>
        /// Text that matches no name or display text, as in the last case, falls back to
        /// StaticValue instead of throwing.
        /// </summary>
        [Theory]
        [InlineData("StaticValue", E_ThreasholdSourceType.StaticValue)]
        [InlineData("ReagentsSerie", E_ThreasholdSourceType.ReagentsSerie)]
        [InlineData("CalculationFunction", E_ThreasholdSourceType.CalculationFunction)]
        [InlineData("Функция расчёта", E_ThreasholdSourceType.CalculationFunction)]
        [InlineData("Параметры серии", E_ThreasholdSourceType.ReagentsSerie)]
        [InlineData("Другое", E_ThreasholdSourceType.StaticValue)]
        public void ConvertFromText(string text, E_ThreasholdSourceType expected)
        {
            Assert.Equal(expected, converter.ConvertFrom(null, null, text));
        }

        /// <summary>
        /// StaticValue renders as a display text that differs from its name, and an undefined value
        /// such as 7 renders as an empty string.
        /// </summary>
        [Theory]
        [InlineData(E_ThreasholdSourceType.StaticValue, "Значение")]
        [InlineData(E_ThreasholdSourceType.ReagentsSerie, "Параметры серии")]
        [InlineData(E_ThreasholdSourceType.CalculationFunction, "Функция расчёта")]
        [InlineData((E_ThreasholdSourceType)7, "")]
        public void ConvertToDisplayText(E_ThreasholdSourceType value, string expected)
        {
            Assert.Equal(expected, converter.ConvertTo(null, null, value, typeof(string)));
        }
    }
}
