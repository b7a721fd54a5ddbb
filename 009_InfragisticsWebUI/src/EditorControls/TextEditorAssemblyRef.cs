/*
 * Holds string constants only: the client-side script type name for each editor kind, plus the
 * script file name and the resource folder names it is loaded from.
 */
namespace Infragistics.Web.UI.EditorControls
{
    internal class TextEditorAssemblyRef
    {
        // JS
        internal const string TextEditorTypeName = "Infragistics.Web.UI.WebTextEditor";
        /// <summary>
        /// Each editor type name shares the same namespace prefix as TextEditorTypeName, so
        /// renaming that namespace means changing every constant here.
        /// </summary>
        internal const string MaskEditorTypeName = "Infragistics.Web.UI.WebMaskEditor";
        internal const string DateTimeEditorTypeName = "Infragistics.Web.UI.WebDateTimeEditor";
        internal const string NumericEditorTypeName = "Infragistics.Web.UI.WebNumericEditor";
        internal const string CurrencyEditorTypeName = "Infragistics.Web.UI.WebCurrencyEditor";
        internal const string PercentEditorTypeName = "Infragistics.Web.UI.WebPercentEditor";
        internal const string DatePickerTypeName = "Infragistics.Web.UI.WebDatePicker";

        internal const string TextEditorBehavior = "igTextEditor.js";
        internal const string TextEditorFolder = "Infragistics.Web.UI.EditorControls.WebTextEditor.js";
        /// <summary>
        /// This differs from TextEditorFolder only by its suffix; nothing here chooses between the
        /// two.
        /// </summary>
        internal const string TextEditorFolder_release = "Infragistics.Web.UI.EditorControls.WebTextEditor.js_obf";
    }
}
