using System;
using System.Collections.Generic;

namespace Lorrerex.Web.Misc
{
    /// <summary>
    /// One instruction to the portal's menu: Action ("VisibleRoleMenu", "VisibleMenuItem") applied
    /// to a module's menu for a role, with the item and the value it sets ("true").
    /// </summary>
    [Serializable]
    public class MenuActionItem
    {
        public string Action { get; set; }
        public string Module { get; set; }
        public string Role { get; set; }
        public string Item { get; set; }
        public string Value { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// The menu instructions a module's SolutionProcess gives the left menu. Arguments follow the
    /// callers: (action, module, role, value or item, value).
    /// </summary>
    [Serializable]
    public class MenuActionItemList : List<MenuActionItem>
    {
        public void AddItem(string action, string module, string role, string item, string value)
        {
            Add(new MenuActionItem { Action = action, Module = module, Role = role, Item = item, Value = value });
        }
    }

    /// <summary>
    /// The menu instructions a module gives the portal's top and mobile menus; url optionally
    /// points the item somewhere else.
    /// </summary>
    [Serializable]
    public class MenuList : List<MenuActionItem>
    {
        public void AddItem(string action, string module, string role, string item, string value, string url = null)
        {
            Add(new MenuActionItem { Action = action, Module = module, Role = role, Item = item, Value = value, Url = url });
        }
    }
}
