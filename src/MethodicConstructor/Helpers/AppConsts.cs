/*
 * Builds the application's folder paths under the system temp directory. Each getter creates its
 * folder if it is missing, so callers always receive a directory that exists at the time of the
 * read.
 */
using System.IO;

namespace MethodicConstructor.Helpers
{
    public class AppConsts
    {
        public static string TempPath
        {
            get
            {
                string tempPath = Path.Combine(Path.GetTempPath(), "MethodicConstructor");
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                return tempPath;
            }            
        }

        /// <summary>
        /// Путь размещения временных шаблонов анализа
        /// </summary>
        public static string AnalisysTemplatesTempPath
        {
            get
            {
                // Reading TempPath first also creates the parent folder. The existence check and
                // creation repeat on every read of this property.
                string tempPath = Path.Combine(TempPath, "AnalisysTemplates");
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                return tempPath;
            }            
        }
    }
}
