namespace Controls
{
    /// <summary>How the view scrolls to a newly selected row.</summary>
    public enum SuperListBoxSelectionOffsetMode { None, MoveTo, MoveDown, KeepVisible, ExtremumSelection }

    /// <summary>Which rows a walk yields: every shown row, or only the selectable ones.</summary>
    public enum SuperListBoxSelectableMode { All, Selectable }

    /// <summary>The tree a walk follows: Base is the tree as shown (no row under a collapsed ancestor).</summary>
    public enum SuperListBoxTreeMode { Base }

    /// <summary>Who changed the selection: the user in the view, or the program's code.</summary>
    public enum SuperListBoxInteractionSource { User, Code }

    /// <summary>
    /// One row of a SuperListBox. Rows are given in display order, each after its parent;
    /// parentId is -1 for a top-level row. templateId picks the view's row template.
    /// isHighlighted and isDisabled are read only by the view.
    /// </summary>
    public sealed class SuperListBoxItem
    {
        public readonly int id;
        public readonly object data;
        public readonly int parentId;
        public readonly int templateId;
        public readonly bool isSelectable;
        public readonly bool isFilteredOut;
        public readonly bool isHighlighted;
        public readonly bool isCollapsed;
        public readonly bool isDisabled;

        public SuperListBoxItem(int id, object data, int parentId, int templateId, bool isSelectable,
            bool isFilteredOut, bool isHighlighted, bool isCollapsed, bool isDisabled)
        {
            this.id = id;
            this.data = data;
            this.parentId = parentId;
            this.templateId = templateId;
            this.isSelectable = isSelectable;
            this.isFilteredOut = isFilteredOut;
            this.isHighlighted = isHighlighted;
            this.isCollapsed = isCollapsed;
            this.isDisabled = isDisabled;
        }
    }
}
