namespace DataAccess.Entities
{
    /// <summary>
    /// Запись, к которой прикреплён ресурс с файлами
    /// </summary>
    public interface IResourceOwner
    {
        long? IdResource { get; set; }
    }
}
