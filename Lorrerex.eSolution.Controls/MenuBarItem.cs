using System;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>One entry of the menu table (NODE_ID, PARENT_ID, WORD, IMG_PATH, ORDER_NO, CONTROL) as the menu builder reads it.</summary>
    [Serializable]
    public class MenuBarItem
    {
        public int nodeId;
        public int parentId;
        public string item;
        public string imgPath;
        public int orderNo;
        public string control;
    }
}
