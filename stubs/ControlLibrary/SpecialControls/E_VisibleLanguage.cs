// Stand-in for the ControlLibrary library: which of the two languages of a record is shown.
namespace ControlLibrary.SpecialControls
{
    public enum E_VisibleLanguage
    {
        // Первый язык (поля с окончанием 1)
        Language1 = 0,

        // Второй язык (поля с окончанием 2)
        Language2 = 1
    }
}
