// Stand-in for the ControlLibrary library: the size of a text edit box.
namespace ControlLibrary.Popups.EditBoxes
{
    public enum EditBoxMode
    {
        // Однострочное поле
        NormalEditBox = 0,

        // Большое многострочное поле
        BigEditBox = 1
    }
}
