// Stand-in for the FunctionsManager library: the main menu layout (groups, sub-groups, items).
using System.Collections.Generic;
using ControlLibrary.RibbonControls.SourceRibbon;

namespace FunctionsManager.Menu
{
    /// <summary>
    /// Меню пользователя: вкладки ленты
    /// </summary>
    public class UserMenu
    {
        private readonly List<UserMenuGroup> groups = new List<UserMenuGroup>();

        public List<UserMenuGroup> Groups
        {
            get { return groups; }
        }

        protected static void AddUserMenuItem(UserMenuSubGroup subGroup, string functionSystemName)
        {
            AddUserMenuItem(subGroup, functionSystemName, MenuItemType.Button);
        }

        protected static void AddUserMenuItem(UserMenuSubGroup subGroup, string functionSystemName, MenuItemType itemType)
        {
            subGroup.Items.Add(new UserMenuItem { SystemName = functionSystemName, ItemType = itemType });
        }

        protected static void AddUserMenuSubGroup(UserMenuGroup group, UserMenuSubGroup subGroup)
        {
            group.SubGroups.Add(subGroup);
        }

        protected static void AddUserMenuGroup(UserMenu menu, UserMenuGroup group)
        {
            menu.Groups.Add(group);
        }
    }

    /// <summary>
    /// Группа меню (вкладка ленты)
    /// </summary>
    public class UserMenuGroup
    {
        private readonly List<UserMenuSubGroup> subGroups = new List<UserMenuSubGroup>();

        public string DisplayName { get; set; }

        public List<UserMenuSubGroup> SubGroups
        {
            get { return subGroups; }
        }
    }

    /// <summary>
    /// Подгруппа меню (группа кнопок на вкладке)
    /// </summary>
    public class UserMenuSubGroup
    {
        private readonly List<UserMenuItem> items = new List<UserMenuItem>();

        public string DisplayName { get; set; }

        public List<UserMenuItem> Items
        {
            get { return items; }
        }
    }

    /// <summary>
    /// Пункт меню: зарегистрированная функция и вид её кнопки
    /// </summary>
    public class UserMenuItem
    {
        public string SystemName { get; set; }

        public MenuItemType ItemType { get; set; }
    }
}
