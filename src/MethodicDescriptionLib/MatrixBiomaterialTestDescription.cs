/*
 * Pairs a biomaterial with a test for which a matrix yields a result. With IsReference, both
 * members can point at objects shared with other parts of the same description.
 */
using System.Runtime.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Исследование по биоматериалу, для которого матрица даёт результат
    /// </summary>
    [DataContract(IsReference = true)]
    public class MatrixBiomaterialTestDescription : DescriptionBase
    {
        private BiomaterialDescription biomaterial;
        private TestDescription test;

        [DataMember]
        public BiomaterialDescription Biomaterial { get { return biomaterial; } set { Set(ref biomaterial, value, "Biomaterial"); } }

        [DataMember]
        public TestDescription Test { get { return test; } set { Set(ref test, value, "Test"); } }
    }
}
