// Stand-in for the Utilities library: file exchange with the program's FTP server (FtpWebRequest).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Utilities.FTPHelpers
{
    /// <summary>
    /// Обмен файлами с FTP-сервером; пути на сервере задаются от корня пользователя, через "/"
    /// </summary>
    public static class FileExchanger
    {
        private static string host = "127.0.0.1";
        private static int port = 21;
        private static string user = "anonymous";

        /// <summary>
        /// Задаёт сервер и пользователя (пароль пустой; для anonymous - "anonymous")
        /// </summary>
        public static void InitializeWithUser(string host, int port, string user)
        {
            FileExchanger.host = host;
            FileExchanger.port = port;
            FileExchanger.user = user;
        }

        /// <summary>
        /// Копирует локальный файл на сервер
        /// </summary>
        public static void UploadFile(string localPath, string remotePath)
        {
            FtpWebRequest request = CreateRequest(remotePath, WebRequestMethods.Ftp.UploadFile);
            using (Stream source = File.OpenRead(localPath))
            using (Stream target = request.GetRequestStream())
            {
                source.CopyTo(target);
            }
            Run(request);
        }

        /// <summary>
        /// Копирует файл с сервера в локальный файл
        /// </summary>
        public static void DownloadFile(string remotePath, string localPath)
        {
            FtpWebRequest request = CreateRequest(remotePath, WebRequestMethods.Ftp.DownloadFile);
            using (WebResponse response = request.GetResponse())
            using (Stream source = response.GetResponseStream())
            using (Stream target = File.Create(localPath))
            {
                source.CopyTo(target);
            }
        }

        /// <summary>
        /// Удаляет файл на сервере
        /// </summary>
        public static void DeleteFile(string remotePath)
        {
            Run(CreateRequest(remotePath, WebRequestMethods.Ftp.DeleteFile));
        }

        /// <summary>
        /// Создаёт папку на сервере
        /// </summary>
        public static void CreateDirectory(string remotePath)
        {
            Run(CreateRequest(remotePath, WebRequestMethods.Ftp.MakeDirectory));
        }

        /// <summary>
        /// Удаляет пустую папку на сервере
        /// </summary>
        public static void RemoveDirectory(string remotePath)
        {
            Run(CreateRequest(remotePath, WebRequestMethods.Ftp.RemoveDirectory));
        }

        /// <summary>
        /// Имена файлов и папок в папке сервера (без пути)
        /// </summary>
        public static List<string> ListDirectory(string remotePath)
        {
            FtpWebRequest request = CreateRequest(remotePath.TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectory);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(o => o.Substring(o.LastIndexOf('/') + 1)).ToList();
            }
        }

        private static FtpWebRequest CreateRequest(string remotePath, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(string.Format("ftp://{0}:{1}/{2}", host, port, remotePath.TrimStart('/')));
            request.Method = method;
            request.Credentials = new NetworkCredential(user, user == "anonymous" ? "anonymous" : "");
            request.UseBinary = true;
            request.KeepAlive = false;
            return request;
        }

        private static void Run(FtpWebRequest request)
        {
            using (request.GetResponse())
            {
            }
        }
    }
}
