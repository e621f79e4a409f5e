// Stand-in for the Utilities library: the base of objects that inspect assemblies in a temporary domain.
using System;
using System.Reflection;

namespace Utilities.AssemblyUtils
{
    /// <summary>
    /// Объект, создаваемый во временном домене приложения AssemblyTemporaryLoader
    /// </summary>
    public class Loader : MarshalByRefObject
    {
        /// <summary>
        /// Загружает сборку из файла в домен загрузчика, null если загрузить не удалось
        /// </summary>
        protected Assembly LoadFrom(string path)
        {
            try
            {
                return Assembly.LoadFrom(path);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
