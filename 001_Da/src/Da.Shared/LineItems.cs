using System;

// What the details pane of a timeline node shows below its title: its description and its line
// items (a list of structure changes, activities, activity delays or relationships, or nothing).
namespace Da.Shared
{
    /// <summary>The kind of a TimelineNodeDetails record (the empty details are Hard).</summary>
    public enum TimelineNodeKind
    {
        Hard
    }

    public interface ITimelineEventDescription
    {
    }

    public interface ITimelineEventLineItems
    {
    }

    public enum StructureChangesLineItemType
    {
        Activity,
        Relationship
    }

    [Serializable]
    public sealed class EmptyLineItems : ITimelineEventLineItems
    {
    }

    [Serializable]
    public sealed class StructureChangesLineItems : ITimelineEventLineItems
    {
        public readonly IListSource structureChangesListSource;

        public StructureChangesLineItems(IListSource structureChangesListSource)
        {
            this.structureChangesListSource = structureChangesListSource;
        }
    }

    [Serializable]
    public sealed class ActivitiesListLineItems : ITimelineEventLineItems
    {
        public readonly IListSource activitiesListSource;

        public ActivitiesListLineItems(IListSource activitiesListSource)
        {
            this.activitiesListSource = activitiesListSource;
        }
    }

    [Serializable]
    public sealed class ActivityDelayListLineItems : ITimelineEventLineItems
    {
        public readonly IListSource activitiyDelaysListSource;

        public ActivityDelayListLineItems(IListSource activitiyDelaysListSource)
        {
            this.activitiyDelaysListSource = activitiyDelaysListSource;
        }
    }

    [Serializable]
    public sealed class RelationshipsListLineItems : ITimelineEventLineItems
    {
        public readonly IListSource relationshipsListSource;

        public RelationshipsListLineItems(IListSource relationshipsListSource)
        {
            this.relationshipsListSource = relationshipsListSource;
        }
    }
}
