/*
 * Builds the default menu for the methodic constructor as a tree of groups, sub-groups and items,
 * where each item is identified by a string key. The single static factory creates an empty
 * MCUserMenu and fills two groups, one for methodic development and one for administration. Each
 * group is filled through the AddUserMenuItem, AddUserMenuSubGroup and AddUserMenuGroup helpers,
 * which it inherits from UserMenu.
 */
using System.Windows;
using System.Windows.Controls;
using DataAccess.Enums;
using FunctionsManager.Menu;

namespace MethodicConstructor.Menu
{
    public class MCUserMenu : UserMenu
    {
        /// <summary>
        /// Each sub-group is fully populated before it goes to AddUserMenuSubGroup, and each group
        /// before it goes to AddUserMenuGroup. The group and subGroup locals are then pointed at
        /// fresh objects, so nothing is added to an object after it has been attached.
        /// </summary>
        public static MCUserMenu createDefaultMenuForUserRights(E_UserRights rights)
        {
            MCUserMenu defaultMenu = new MCUserMenu();

            UserMenuGroup group = null;
            UserMenuSubGroup subGroup = null;

            group = new UserMenuGroup { DisplayName = "Разработка методик" };
            #region Methodic Manager
            subGroup = new UserMenuSubGroup { DisplayName = "Управление методиками" };
            AddUserMenuItem(subGroup, "MethodicList");
            // Items without a MenuItemType argument get whatever default the helper applies;
            // AddMethodic, ImportMethodic and AddAnalisysTemplate pass DropDownButton explicitly.
            AddUserMenuItem(subGroup, "AddMethodic", ControlLibrary.RibbonControls.SourceRibbon.MenuItemType.DropDownButton);
            AddUserMenuItem(subGroup, "ImportMethodic", ControlLibrary.RibbonControls.SourceRibbon.MenuItemType.DropDownButton);
            AddUserMenuSubGroup(group, subGroup);
            #endregion //Methodic Manager
            #region Dictionaries
            subGroup = new UserMenuSubGroup { DisplayName = "Справочники" };
            AddUserMenuItem(subGroup, "MethodicGroups");
            AddUserMenuItem(subGroup, "MethodicCmptGroups");
            AddUserMenuItem(subGroup, "FilterFunctions");
            AddUserMenuItem(subGroup, "MatrixAutoFill");
            AddUserMenuItem(subGroup, "Biomaterials");
            AddUserMenuItem(subGroup, "EnumerableValues");
            AddUserMenuItem(subGroup, "EnumerableValueGroups");
            AddUserMenuSubGroup(group, subGroup);
            #endregion //Dictionaries
            #region Analisys
            subGroup = new UserMenuSubGroup { DisplayName = "Управление шаблонами проведения анализов" };
            AddUserMenuItem(subGroup, "AnalisysTemplateList");
            AddUserMenuItem(subGroup, "AddAnalisysTemplate", ControlLibrary.RibbonControls.SourceRibbon.MenuItemType.DropDownButton);
            AddUserMenuSubGroup(group, subGroup);
            #endregion //Analisys
            AddUserMenuGroup(defaultMenu, group);

            // The second group holds one sub-group with the same display name, containing only the
            // Users and Settings items.
            group = new UserMenuGroup { DisplayName = "Администрирование" };
            subGroup = new UserMenuSubGroup { DisplayName = "Администрирование"};
            AddUserMenuItem(subGroup, "Users");
            AddUserMenuItem(subGroup, "Settings");
            AddUserMenuSubGroup(group, subGroup);
            AddUserMenuGroup(defaultMenu, group);
            return defaultMenu;
        }
    }
}
