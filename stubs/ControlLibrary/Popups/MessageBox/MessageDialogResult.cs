// Stand-in for the ControlLibrary library: the answers of MessageDialog.AskQuestion.
namespace ControlLibrary.Popups.MessageBox
{
    /// <summary>
    /// Ответы на вопрос MessageDialog.AskQuestion
    /// </summary>
    public static class MessageDialogResult
    {
        public const bool YES = true;
        public const bool NO = false;
    }
}
