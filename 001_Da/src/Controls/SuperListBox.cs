using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Controls
{
    /// <summary>
    /// The list control that shows a SuperListBoxController's rows: those not filtered out and not
    /// under a collapsed row, indented by depth (a row's data as its content, shown by the view's
    /// templates for its type). A selection the user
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
            MouseDoubleClick += OnMouseDoubleClick;
        }

        /// <summary>A shown row: the controller's item, its data and its parent row's data, indented by depth.</summary>
        public sealed class Row
        {
            public SuperListBoxItem Item { get; }
            public object Data => Item.data;
            public object ParentData { get; }
            public Thickness Indent { get; }

            public Row(SuperListBoxItem item, int depth, object parentData)
            {
                Item = item;
                ParentData = parentData;
                Indent = new Thickness(16 * depth, 0, 0, 0);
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
            var dataById = new System.Collections.Generic.Dictionary<int, object>();
            var rows = new System.Collections.Generic.List<Row>();
            foreach (SuperListBoxItem item in controller.Items)
            {
                int depth = item.parentId >= 0 && depthById.TryGetValue(item.parentId, out int parentDepth) ? parentDepth + 1 : 0;
                depthById[item.id] = depth;
                dataById[item.id] = item.data;
                if (!item.isFilteredOut && !controller.HasCollapsedAncestor(item.id))
                    rows.Add(new Row(item, depth, dataById.TryGetValue(item.parentId, out object parentData) ? parentData : null));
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
