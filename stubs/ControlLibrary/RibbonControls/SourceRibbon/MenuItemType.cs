// Stand-in for the ControlLibrary library: how a ribbon menu item is shown.
namespace ControlLibrary.RibbonControls.SourceRibbon
{
    public enum MenuItemType
    {
        // Большая кнопка
        Button = 0,

        // Пункт выпадающего меню
        DropDownButton = 1
    }
}
