using System.Linq;
using DataAccess.Entities;

namespace DataAccess.Managers
{
    /// <summary>
    /// Операции над методикой вместе со всеми её строками
    /// </summary>
    public static class MethodicManager
    {
        /// <summary>
        /// Удаляет методику и все строки, которые к ней относятся
        /// </summary>
        public static void Remove(Methodic methodic)
        {
            long id = methodic.Id;
            foreach (Test test in Test.All().Where(o => o.IdMethodic == id))
            {
                long idTest = test.Id;
                TestAvailableValue.Delete(o => o.IdTest == idTest);
            }
            Test.Delete(o => o.IdMethodic == id);
            MethodicBiomaterial.Delete(o => o.IdMethodic == id);
            foreach (Matrix matrix in Matrix.All().Where(o => o.IdMethodic == id))
            {
                long idMatrix = matrix.Id;
                MatrixResultColumn.Delete(o => o.IdMatrix == idMatrix);
            }
            Matrix.Delete(o => o.IdMethodic == id);
            Channel.Delete(o => o.IdMethodic == id);
            FilterFunctionParameterValue.Delete(o => o.IdMethodic == id);
            methodic.Delete();
        }
    }
}
