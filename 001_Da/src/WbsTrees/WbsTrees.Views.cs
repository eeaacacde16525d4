using System;
using Da.Shared;
using Microsoft.FSharp.Collections;

// The WBS tree the views show beside the network (the legend of the WBS colouring): one view per
// unified WBS node, with its colour, its children and whether it is expanded.
public static partial class WbsTrees
{
    /// <summary>How a WBS node is drawn: its colour (the colour of its top-level branch).</summary>
    [Serializable]
    public sealed class WbsNodeStyle
    {
        public readonly Color color;

        public WbsNodeStyle(Color color)
        {
            this.color = color;
        }
    }

    /// <summary>What a WBS node's row shows: its code and name.</summary>
    [Serializable]
    public sealed class WbsNodeViewModel
    {
        public string Code { get; }
        public string Name { get; }

        public WbsNodeViewModel(string code, string name)
        {
            Code = code;
            Name = name;
        }
    }

    [Serializable]
    public sealed class WbsNodeView
    {
        public int Id { get; }
        public string ActivityId { get; }
        public int Level { get; }
        public WbsNodeViewModel Data { get; }
        public WbsNodeStyle Style { get; }
        public FSharpList<WbsNodeView> Children { get; internal set; }
        public bool IsExpanded { get; set; }

        public WbsNodeView(int id, string activityId, int level, WbsNodeViewModel data, WbsNodeStyle style, FSharpList<WbsNodeView> children, bool isExpanded)
        {
            Id = id;
            ActivityId = activityId;
            Level = level;
            Data = data;
            Style = style;
            Children = children;
            IsExpanded = isExpanded;
        }
    }
}
