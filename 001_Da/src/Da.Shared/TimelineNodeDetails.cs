using Microsoft.FSharp.Core;

namespace Da.Shared
{
    /// <summary>The details pane's content for a timeline node; its network callouts, if it has any.</summary>
    public interface ITimelineNodeDetails
    {
        FSharpValueOption<GeometryCalloutData> CalloutData { get; }
    }
}
