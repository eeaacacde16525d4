using System;
using System.Collections.Generic;
using System.Linq;

namespace Controls
{
    /// <summary>
    /// The state behind a SuperListBox, free of WPF: its rows (a tree given in display order),
    /// which rows are collapsed, their template ids and the selected row. The timeline and the
    /// report's table of contents each hold one; the view shows what it holds.
    /// </summary>
    public sealed class SuperListBoxController
    {
        private SuperListBoxItem[] items = new SuperListBoxItem[0];
        private readonly Dictionary<int, int> indexById = new Dictionary<int, int>();
        private bool[] collapsed = new bool[0];
        private int[] templateIds = new int[0];

        public int? SelectedId { get; private set; }

        /// <summary>How the view should scroll to the last selection.</summary>
        public SuperListBoxSelectionOffsetMode SelectionOffsetMode { get; private set; }

        public event Action<SuperListBoxInteractionSource> SelectionChanged;

        /// <summary>Raised by ScrollToTop (true) and ScrollToBottom (false), for the view to scroll.</summary>
        public event Action<bool> ScrollRequested;

        public void ScrollToTop() => ScrollRequested?.Invoke(true);

        public void ScrollToBottom() => ScrollRequested?.Invoke(false);

        /// <summary>Raised after SetItems, so a view shows the new rows.</summary>
        public event Action ItemsChanged;

        public IReadOnlyList<SuperListBoxItem> Items => items;

        /// <summary>Replaces the rows; a selection whose row is gone is cleared.</summary>
        public void SetItems(IEnumerable<SuperListBoxItem> newItems)
        {
            items = newItems.ToArray();
            indexById.Clear();
            for (int i = 0; i < items.Length; i++)
                indexById.Add(items[i].id, i);
            collapsed = items.Select(item => item.isCollapsed).ToArray();
            templateIds = items.Select(item => item.templateId).ToArray();
            if (SelectedId.HasValue && !indexById.ContainsKey(SelectedId.Value))
                Select(null, SuperListBoxSelectionOffsetMode.None);
            ItemsChanged?.Invoke();
        }

        public void Select(int? id, SuperListBoxSelectionOffsetMode offsetMode,
            SuperListBoxInteractionSource source = SuperListBoxInteractionSource.Code)
        {
            SelectionOffsetMode = offsetMode;
            if (SelectedId != id)
            {
                SelectedId = id;
                SelectionChanged?.Invoke(source);
            }
        }

        public bool GetIsCollapsed(int id) => collapsed[indexById[id]];

        public void SetIsCollapsed(int id, bool isCollapsed) => collapsed[indexById[id]] = isCollapsed;

        public bool HasCollapsedAncestor(int id)
        {
            int parentId = items[indexById[id]].parentId;
            while (parentId >= 0)
            {
                int index = indexById[parentId];
                if (collapsed[index])
                    return true;
                parentId = items[index].parentId;
            }
            return false;
        }

        public bool GetIsFilteredOut(int id) => items[indexById[id]].isFilteredOut;

        public int GetTemplateId(int id) => templateIds[indexById[id]];

        public void UpdateTemplateId(int id, int templateId) => templateIds[indexById[id]] = templateId;

        /// <summary>Ids of the shown rows above the row id, nearest first.</summary>
        public IEnumerable<int> GetItemIdsUpwardBefore(int id, SuperListBoxTreeMode treeMode, SuperListBoxSelectableMode selectableMode)
        {
            for (int i = indexById[id] - 1; i >= 0; i--)
                if (IsYielded(items[i], selectableMode))
                    yield return items[i].id;
        }

        /// <summary>Ids of the shown rows below the row id, nearest first.</summary>
        public IEnumerable<int> GetItemIdsDownwardAfter(int id, SuperListBoxTreeMode treeMode, SuperListBoxSelectableMode selectableMode)
        {
            for (int i = indexById[id] + 1; i < items.Length; i++)
                if (IsYielded(items[i], selectableMode))
                    yield return items[i].id;
        }

        private bool IsYielded(SuperListBoxItem item, SuperListBoxSelectableMode selectableMode) =>
            !item.isFilteredOut && !HasCollapsedAncestor(item.id)
            && (selectableMode == SuperListBoxSelectableMode.All || item.isSelectable);
    }
}
