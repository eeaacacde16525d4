using System;
using Microsoft.FSharp.Core;

// The small values the details pane's rows carry: a calendar-diff shift label and its kind, and the
// icon a row of an activity shows beside it.
namespace Da.Shared
{
    /// <summary>How a calendar-diff shift label is drawn: a plain label, or a shift removed or added.</summary>
    public enum CalendarDiffShiftLabelType
    {
        Other = 0,
        Removed = 1,
        Added = 2
    }

    /// <summary>One label of a calendar day's shifts in the calendar-diff details.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CalendarDiffShiftLabel : IEquatable<CalendarDiffShiftLabel>
    {
        internal CalendarDiffShiftLabelType _labelType;
        internal string _label;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public CalendarDiffShiftLabelType labelType => _labelType;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string label => _label;

        public CalendarDiffShiftLabel(CalendarDiffShiftLabelType labelType, string label)
        {
            _labelType = labelType;
            _label = label;
        }

        public override string ToString() => $"{{ labelType = {_labelType}; label = {_label} }}";

        public bool Equals(CalendarDiffShiftLabel obj) =>
            obj != null && _labelType == obj._labelType && string.Equals(_label, obj._label);

        public override bool Equals(object obj) => Equals(obj as CalendarDiffShiftLabel);

        public override int GetHashCode() => HashCode.Combine((int)_labelType, _label);
    }

    /// <summary>The icon beside an activity row of the details: none, the plain one, or a recognised relationship.</summary>
    public enum IconMode
    {
        None = 0,
        Normal = 1,
        RecognizedRelationship = 2
    }
}
