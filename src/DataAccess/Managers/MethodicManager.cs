using System.Collections.Generic;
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
            List<long> testIds = Test.All().Where(o => o.IdMethodic == id).Select(o => o.Id).ToList();
            TestAvailableValue.Delete(o => testIds.Contains(o.IdTest));
            Test.Delete(o => o.IdMethodic == id);
            MethodicBiomaterial.Delete(o => o.IdMethodic == id);
            List<long> matrixIds = Matrix.All().Where(o => o.IdMethodic == id).Select(o => o.Id).ToList();
            MatrixResultColumn.Delete(o => matrixIds.Contains(o.IdMatrix));
            Matrix.Delete(o => o.IdMethodic == id);
            Channel.Delete(o => o.IdMethodic == id);
            FilterFunctionParameterValue.Delete(o => o.IdMethodic == id);
            methodic.Delete();
        }
    }
}
