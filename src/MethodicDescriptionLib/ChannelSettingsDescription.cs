namespace MethodicDescriptionLib
{
    /// <summary>
    /// Канал, используемый методикой (один на каждое имя канала её реакционных смесей)
    /// </summary>
    public class ChannelSettingsDescription
    {
        public string ChannelName { get; set; }
    }
}
