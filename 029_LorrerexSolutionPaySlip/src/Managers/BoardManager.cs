/*
 * Supplies dashboard content for the PaySlip module. LoadBoard and LoadHighlight both return empty
 * content, so the module adds no board entries and no highlight details.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.PaySlip.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.PaySlip.Managers
{
    /// <summary>
    /// Board的情报管理类
    /// </summary>
    public class BoardManager : BaseHandler
    {
        public BoardManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public BoardItem[] LoadBoard(bool isCheckMethodExist = false)
        {
            // When the caller only probes whether the method exists, this returns a one-slot array
            // whose element is null. Callers must not dereference that element.
            if (isCheckMethodExist)
            {
                //根据存在的方法，生成条数，页面产生更多按钮
                return new BoardItem[1];
            }

            // Normal calls get an empty array, not null.
            List<BoardItem> boardItems = new List<BoardItem>();
            return boardItems.ToArray();
        }

        private BoardItem GetBoardItem(string role, string queryString, string argument, int count)
        {
            BoardItem bi = new BoardItem();

            return bi;
        }

        private BoardItem GetBoardItem2(string role, string empNo, string leaveCode, DateTime date)
        {
            BoardItem bi = new BoardItem();

            return bi;
        }

        /// <summary>
        /// 得到界面上的插件
        /// </summary>
        public HighlightItem LoadHighlight()
        {
            var year = CredentialToken.Year;
            // ToInt converts the credential year. The DateTime constructor throws
            // ArgumentOutOfRangeException unless that year is between 1 and 9999.
            DateTime start = new DateTime(year.ToInt(), 1, 1);
            DateTime end = new DateTime(year.ToInt(), 12, 31);

            // Items is an empty list rather than null, so callers can enumerate it without a null
            // check.
            var highlightItem = new HighlightItem
            {
                Module = "PaySlip",
                Title = "PaySlip",
                SubTitle = "",
                Items = new List<HighlightItemDetail>()
            };
            return highlightItem;
        }
    }
}
