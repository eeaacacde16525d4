using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Controls
{
    /// <summary>
    /// The list control that shows a SuperListBoxController's rows: those not filtered out and not
    /// under a collapsed row, indented by depth (a row's data as its content). A selection the user
    /// makes goes to the controller as a User selection; one the code makes is shown and scrolled
    /// into view. A double click on a row with children collapses or expands it.
    /// </summary>
    public class SuperListBox : ListBox
    {
        public static readonly DependencyProperty ControllerProperty = DependencyProperty.Register(
            nameof(Controller), typeof(SuperListBoxController), typeof(SuperListBox),
            new PropertyMetadata(null, (d, e) => ((SuperListBox)d).OnControllerChanged(
                (SuperListBoxController)e.OldValue, (SuperListBoxController)e.NewValue)));

        private bool showingSelection;

        public SuperListBoxController Controller
        {
            get => (SuperListBoxController)GetValue(ControllerProperty);
            set => SetValue(ControllerProperty, value);
        }

        public SuperListBox()
        {
            DisplayMemberPath = nameof(Row.Text);
            MouseDoubleClick += OnMouseDoubleClick;
        }

        /// <summary>A shown row: the controller's item and its text, indented by depth.</summary>
        public sealed class Row
        {
            public SuperListBoxItem Item { get; }
            public string Text { get; }

            public Row(SuperListBoxItem item, int depth)
            {
                Item = item;
                Text = new string(' ', 4 * depth) + (item.data?.ToString() ?? "");
            }
        }

        private void OnControllerChanged(SuperListBoxController oldController, SuperListBoxController newController)
        {
            if (oldController != null)
            {
                oldController.ItemsChanged -= ShowRows;
                oldController.SelectionChanged -= OnControllerSelectionChanged;
            }
            if (newController != null)
            {
                newController.ItemsChanged += ShowRows;
                newController.SelectionChanged += OnControllerSelectionChanged;
            }
            ShowRows();
        }

        private void ShowRows()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(ShowRows));
                return;
            }
            SuperListBoxController controller = Controller;
            if (controller == null)
            {
                ItemsSource = null;
                return;
            }
            var depthById = new System.Collections.Generic.Dictionary<int, int>();
            var rows = new System.Collections.Generic.List<Row>();
            foreach (SuperListBoxItem item in controller.Items)
            {
                int depth = item.parentId >= 0 && depthById.TryGetValue(item.parentId, out int parentDepth) ? parentDepth + 1 : 0;
                depthById[item.id] = depth;
                if (!item.isFilteredOut && !controller.HasCollapsedAncestor(item.id))
                    rows.Add(new Row(item, depth));
            }
            showingSelection = true;
            ItemsSource = rows;
            showingSelection = false;
            ShowSelection();
        }

        private void OnControllerSelectionChanged(SuperListBoxInteractionSource source)
        {
            if (source == SuperListBoxInteractionSource.Code)
            {
                if (Dispatcher.CheckAccess())
                    ShowSelection();
                else
                    Dispatcher.BeginInvoke(new Action(ShowSelection));
            }
        }

        private void ShowSelection()
        {
            int? selectedId = Controller?.SelectedId;
            Row row = ItemsSource?.Cast<Row>().FirstOrDefault(r => r.Item.id == selectedId);
            showingSelection = true;
            SelectedItem = row;
            showingSelection = false;
            if (row != null && Controller.SelectionOffsetMode != SuperListBoxSelectionOffsetMode.None)
                ScrollIntoView(row);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (showingSelection || Controller == null)
                return;
            if (SelectedItem is Row row && row.Item.isSelectable && !row.Item.isDisabled)
                Controller.Select(row.Item.id, SuperListBoxSelectionOffsetMode.None, SuperListBoxInteractionSource.User);
            else
                ShowSelection();
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SuperListBoxController controller = Controller;
            if (controller != null && SelectedItem is Row row && controller.Items.Any(item => item.parentId == row.Item.id))
            {
                controller.SetIsCollapsed(row.Item.id, !controller.GetIsCollapsed(row.Item.id));
                ShowRows();
            }
        }
    }
}
