using System.Collections.Generic;

namespace MethodicConstructor.CodeGeneration
{
    /// <summary>
    /// Контекст генерации кода для расчётной функции
    /// </summary>
    public class CalcFunctionCodeGenerationContext
    {
        /// <summary>
        /// Описание структуры описания серии
        /// </summary>
        public List<Prop> SerieData;

        /// <summary>
        /// Описание структуры описания канала
        /// </summary>
        public List<Prop> ChannelData;
        

        /// <summary>
        /// Описание структуры описания исследования
        /// </summary>
        public List<ChannelProp> PointData;

        /// <summary>
        /// Описание структуры результата измерения
        /// </summary>
        public List<Prop> MeasureData;

        /// <summary>
        /// Описание структуры привязки реагентов
        /// </summary>
        public List<Prop> ReagentsData;

        /// <summary>
        /// Описание структуры паспорта наборов реагентов
        /// </summary>
        public List<Prop> OldCalibratorsData;

        /// <summary>
        /// Описание структуры прогона
        /// </summary>
        public List<Prop> RunData;

        /// <summary>
        /// Описание структуры прогона для канала
        /// </summary>
        public List<Prop> RunDataForChannel;

        /// <summary>
        /// Описание структуры результата прогона
        /// </summary>
        public List<Prop> RunResultsData;

        /// <summary>
        /// Описание структуры результата исследования-перечисления
        /// </summary>
        public List<Prop> EnumTestResultsData;

        /// <summary>
        /// Описание структуры конечного результата
        /// </summary>
        public List<Prop> EndResultData;

        /// <summary>
        /// Описание структуры результата реагентов
        /// </summary>
        public List<Prop> ReagentsEndResultsData;

        /// <summary>
        /// Описание структуры результатов
        /// </summary>
        public List<Prop> EndResultsData;

        /// <summary>
        /// Описание структуры результата
        /// </summary>
        public List<Prop> SampleAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов канала
        /// </summary>
        public List<Prop> SampleChannelsAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов канала
        /// </summary>
        public List<Prop> SampleChannelAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов пробирки
        /// </summary>
        public List<Prop> SampleMixesAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов пробирки
        /// </summary>
        public List<Prop> SampleMixAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов каналов в пробирке
        /// </summary>
        public List<ChannelProp> SampleChannelsForMixAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов каналов в пробирке
        /// </summary>
        public List<Prop> SampleChannelForMixAdditionalResultData;

        /// <summary>
        /// Описание структуры результата
        /// </summary>
        public List<Prop> RunAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов каналов
        /// </summary>
        public List<ChannelProp> ChannelsAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов канала
        /// </summary>
        public List<Prop> ChannelAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов пробирок
        /// </summary>
        public List<Prop> MixesAdditionalResultData;

        /// <summary>
        /// Описание структуры результатов пробирки
        /// </summary>
        public List<Prop> MixAdditionalResultData;

        /// <summary>
        /// Описание структур результатов каналов в пробирке
        /// </summary>
        public List<ChannelProp> ChannelsForMixAdditionalResultData;

        /// <summary>
        /// Описание структур результатов каналов в пробирке
        /// </summary>
        public List<Prop> ChannelForMixAdditionalResultData;

        /// <summary>
        /// Описание структуры графиков
        /// </summary>
        public Dictionary<string, List<Prop>> Graphs;

        /// <summary>
        /// Описание структуры графика
        /// </summary>
        public List<Prop> GraphData;

        /// <summary>
        /// Описание структуры доступных значений в типе Enum
        /// </summary>
        public Dictionary<string, EnumDescr> TestAvailableValues;

        /// <summary>
        /// Описание структуры биоматериалов
        /// </summary>
        public EnumDescr Biomaterials;
    }
}
