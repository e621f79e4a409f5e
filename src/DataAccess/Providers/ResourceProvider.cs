using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataAccess.Entities;
using Utilities.FTPHelpers;

namespace DataAccess.Providers
{
    /// <summary>
    /// Файлы записей: строка Resource (Name - имена файлов через запятую) и сами файлы на
    /// файловом сервере в папке files/&lt;Id ресурса&gt;/
    /// </summary>
    public static class ResourceProvider
    {
        /// <summary>
        /// Сохраняет ресурс записи с данными файлами (прежние файлы ресурса удаляются) и задаёт
        /// записи IdResource; саму запись не сохраняет
        /// </summary>
        public static void SaveFiles(IResourceOwner record, List<string> files)
        {
            Resource resource = null;
            if (record.IdResource != null)
            {
                long idResource = record.IdResource.Value;
                resource = Resource.SingleOrDefault(o => o.Id == idResource);
            }
            if (resource == null)
            {
                resource = new Resource();
            }
            resource.Name = string.Join(",", files.Select(o => Path.GetFileName(o)));
            resource.Save();
            record.IdResource = resource.Id;

            string folder = GetFolder(resource.Id);
            DeleteFolder(folder);
            FileExchanger.CreateDirectory(folder);
            foreach (string file in files)
            {
                FileExchanger.UploadFile(file, string.Format("{0}/{1}", folder, Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// Копирует файлы ресурса записи в локальную папку (ничего, если ресурса нет)
        /// </summary>
        public static void GetFiles(string folder, IResourceOwner record)
        {
            if (record.IdResource == null)
            {
                return;
            }
            long idResource = record.IdResource.Value;
            Resource resource = Resource.SingleOrDefault(o => o.Id == idResource);
            if (resource == null || string.IsNullOrEmpty(resource.Name))
            {
                return;
            }
            foreach (string name in resource.Name.Split(','))
            {
                FileExchanger.DownloadFile(string.Format("{0}/{1}", GetFolder(idResource), name), Path.Combine(folder, name));
            }
        }

        /// <summary>
        /// Копирует файлы ресурса записи во временную папку и возвращает их полные пути, чтобы
        /// изменённый список файлов записи можно было проверить и сохранить вместе с ними
        /// </summary>
        public static List<string> GetLocalFiles(IResourceOwner record)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            GetFiles(folder, record);
            return Directory.GetFiles(folder).ToList();
        }

        /// <summary>
        /// Удаляет файлы ресурса с сервера и строку ресурса
        /// </summary>
        public static void DeleteFile(long idResource)
        {
            DeleteFolder(GetFolder(idResource));
            Resource.Delete(o => o.Id == idResource);
        }

        private static string GetFolder(long idResource)
        {
            return string.Format("files/{0}", idResource);
        }

        /// <summary>
        /// Удаляет папку сервера с её файлами, если она есть
        /// </summary>
        private static void DeleteFolder(string folder)
        {
            string name = folder.Substring(folder.LastIndexOf('/') + 1);
            if (!FileExchanger.ListDirectory("files").Contains(name))
            {
                return;
            }
            foreach (string file in FileExchanger.ListDirectory(folder))
            {
                FileExchanger.DeleteFile(string.Format("{0}/{1}", folder, file));
            }
            FileExchanger.RemoveDirectory(folder);
        }
    }
}
