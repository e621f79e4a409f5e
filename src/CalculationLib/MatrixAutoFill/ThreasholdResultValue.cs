namespace CalculationLib.MatrixAutoFill
{
    /// <summary>
    /// Значение относительно порогов
    /// </summary>
    public enum ThreasholdResultValue
    {
        /// <summary>"+"</summary>
        Positive,
        /// <summary>"-"</summary>
        Negative,
        /// <summary>"?"</summary>
        Error
    }
}
