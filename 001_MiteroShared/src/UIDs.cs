/*
 * Holds string constants that label interface parts: a border, a close cross, a search box and its
 * border, a clear button, a placeholder, six tab items, a library items control, an icon, a
 * checkbox, a data grid and numeric up/down buttons. All eighteen values are distinct. Their mix
 * of spaces and letter case means any lookup must match them exactly.
 */
namespace Mitero.Shared
{
    public static class UIDs
    {
        public const string CONTROLBORDER = "control border";
        public const string CROSSCLOSE = "Cross Close";
        public const string SEARCHBOX = "searchbox";
        public const string CLEARTEXTBOX = "clear textbox";
        public const string SEARCHBOXBORDER = "searchboxborder";
        public const string PLACEHOLDER = "placeholder";
        /// <summary>
        /// The six tab ids differ only in a trailing digit from 0 through 5, and no constant exists
        /// for a seventh.
        /// </summary>
        public const string TABITEM0 = "tabitem 0";
        public const string TABITEM1 = "tabitem 1";
        public const string TABITEM2 = "tabitem 2";
        public const string TABITEM3 = "tabitem 3";
        public const string TABITEM4 = "tabitem 4";
        public const string TABITEM5 = "tabitem 5";
        public const string LIBITEMSCONTROL = "Lib Items Control";
        public const string ICONELEMENT = "iconelement";
        public const string CHECKBOX = "checkbox";
        public const string UIDATAGRID = "UiDataGrid";
        public const string NUMERICUP = "numericup";
        public const string NUMERICDOWN = "numericdown";
    }
}
