using System;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>The common look of the left-menu controls, applied after a caller has set its own.</summary>
    public class ControlUtil
    {
        /// <summary>
        /// The collapsed and hover header take from the expanded header what they do not set themselves,
        /// so the header keeps its size and border as it opens and closes.
        /// </summary>
        public static void FormatWebPanel(WebPanel wpnl)
        {
            wpnl.Header.CollapsedAppearance.Styles.MergeWith(wpnl.Header.ExpandedAppearance.Styles);
            wpnl.Header.HoverAppearance.Styles.MergeWith(wpnl.Header.CollapsedAppearance.Styles);
        }

        /// <summary>The menu tree fills its panel's width.</summary>
        public static void FormatWebTree(UltraWebTree utrMenuBar)
        {
            utrMenuBar.Width = Unit.Percentage(100);
        }
    }
}
