// Stand-in for the Utilities library: a temporary application domain for Loader objects, unloaded after use.
using System;

namespace Utilities.AssemblyUtils
{
    /// <summary>
    /// Временный домен приложения для загрузки сборок
    /// </summary>
    public class AssemblyTemporaryLoader
    {
        private AppDomain domain;

        public AssemblyTemporaryLoader(string domainName)
        {
            // Тот же базовый каталог, что у приложения, чтобы в домене находились его сборки
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            domain = AppDomain.CreateDomain(domainName, null, setup);
        }

        /// <summary>
        /// Создаёт загрузчик типа T во временном домене, null если создать не удалось
        /// </summary>
        public T GetLoader<T>() where T : Loader
        {
            try
            {
                return (T) domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// Выгружает временный домен вместе с загруженными в него сборками
        /// </summary>
        public void Unload()
        {
            if (domain != null)
            {
                AppDomain.Unload(domain);
                domain = null;
            }
        }
    }
}
