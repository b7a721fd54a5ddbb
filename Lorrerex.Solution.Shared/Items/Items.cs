using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    /// <summary>
    /// A role a module gives the user; QueryCode names the employee filter of a user-made role.
    /// </summary>
    [Serializable]
    public class RoleItem
    {
        public string RoleCode { get; set; }
        public string Description { get; set; }
        public string FlowType { get; set; }
        public string QueryCode { get; set; }
    }

    /// <summary>
    /// An entry of a module's dashboard board.
    /// </summary>
    [Serializable]
    public class BoardItem
    {
        public string Module { get; set; }
        public string Role { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// A module's highlight panel on the dashboard.
    /// </summary>
    [Serializable]
    public class HighlightItem
    {
        public string Module { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public List<HighlightItemDetail> Items { get; set; }
    }

    [Serializable]
    public class HighlightItemDetail
    {
        public string Title { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// What a mobile page posts back as its event argument (JSON): the action and its sort order.
    /// </summary>
    [Serializable]
    public class ActionItem
    {
        public string Action { get; set; }
        public string SortBy { get; set; }
    }
}
