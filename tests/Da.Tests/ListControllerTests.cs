using System.Collections.Generic;
using System.Linq;
using Controls;
using Xunit;

namespace Da.Tests
{
    public class ListControllerTests
    {
        static SuperListBoxItem Row(int id, int parentId, bool selectable = true, bool filteredOut = false, bool collapsed = false) =>
            new SuperListBoxItem(id, null, parentId, 0, selectable, filteredOut, false, collapsed, false);

        // 0 ┬ 1 (collapsed) ─ 2 ─ 7;  3 (header, unselectable);  4;  5 (filtered out);  6
        static SuperListBoxController Tree()
        {
            var controller = new SuperListBoxController();
            controller.SetItems(new[] { Row(0, -1), Row(1, 0, collapsed: true), Row(2, 1), Row(7, 2),
                Row(3, -1, selectable: false), Row(4, -1), Row(5, -1, filteredOut: true), Row(6, -1) });
            return controller;
        }

        [Fact]
        public void WalksSkipRowsUnderCollapsedAncestorsFilteredOutRowsAndInSelectableModeUnselectableRows()
        {
            var c = Tree();
            Assert.Equal(new[] { 3, 1, 0 }, c.GetItemIdsUpwardBefore(4, SuperListBoxTreeMode.Base, SuperListBoxSelectableMode.All));
            Assert.Equal(new[] { 1, 0 }, c.GetItemIdsUpwardBefore(4, SuperListBoxTreeMode.Base, SuperListBoxSelectableMode.Selectable));
            Assert.Equal(new[] { 1, 3, 4, 6 }, c.GetItemIdsDownwardAfter(0, SuperListBoxTreeMode.Base, SuperListBoxSelectableMode.All));
            Assert.Equal(new[] { 1, 4, 6 }, c.GetItemIdsDownwardAfter(0, SuperListBoxTreeMode.Base, SuperListBoxSelectableMode.Selectable));
            c.SetIsCollapsed(1, false);
            Assert.Equal(new[] { 2, 7, 3 }, c.GetItemIdsDownwardAfter(1, SuperListBoxTreeMode.Base, SuperListBoxSelectableMode.All).Take(3));
        }

        [Fact]
        public void HasCollapsedAncestorLooksAtEveryAncestorButNotTheRowItself()
        {
            var c = Tree();
            Assert.False(c.HasCollapsedAncestor(1));
            Assert.True(c.HasCollapsedAncestor(2));
            Assert.True(c.HasCollapsedAncestor(7));
            c.SetIsCollapsed(1, false);
            Assert.False(c.HasCollapsedAncestor(7));
            c.SetIsCollapsed(0, true);
            Assert.True(c.HasCollapsedAncestor(7));
        }

        [Fact]
        public void SelectionChangeRaisesSelectionChangedWithTheNewIdAndARemovedRowClearsIt()
        {
            var c = Tree();
            var seen = new List<(SuperListBoxInteractionSource, int?)>();
            c.SelectionChanged += source => seen.Add((source, c.SelectedId));
            c.Select(4, SuperListBoxSelectionOffsetMode.MoveTo);
            c.Select(4, SuperListBoxSelectionOffsetMode.KeepVisible);
            c.Select(6, SuperListBoxSelectionOffsetMode.None, SuperListBoxInteractionSource.User);
            c.SetItems(new[] { Row(0, -1) });
            Assert.Equal(new (SuperListBoxInteractionSource, int?)[] {
                (SuperListBoxInteractionSource.Code, 4), (SuperListBoxInteractionSource.User, 6),
                (SuperListBoxInteractionSource.Code, null) }, seen);
        }
    }
}
