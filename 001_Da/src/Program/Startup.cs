using Da.Shared;

namespace Da
{
    public static partial class Program
    {
        // The revision sort keys the sort widgets offer, and their labels (Da.Startup.Program's
        // values, as the module's own values).
        public static RevisionKey[] networkRevisedKeys => Da.Startup.Program.networkRevisedKeys;
        public static string[] networkRevisedKeyLabels => Da.Startup.Program.discontinuityKeyLabels;
        public static RevisionKey[] calendarDefinitionRevisedKeys => Da.Startup.Program.calendarDefinitionRevisedKeys;
        public static string[] calendarDefinitionRevisedKeyLabels => Da.Startup.Program.calendarDefinitionLabels;
        public static RevisionKey[] forecastDurationChangedKeys => Da.Startup.Program.forecastDurationChangedKeys;
        public static string[] forecastDurationChangedKeyLabels => Da.Startup.Program.forecastDurationChangesLabels;
        public static RevisionKey[] activityBeforeAfterFloatKeys => Da.Startup.Program.activityBeforeAfterFloatKeysCopy;
        public static string[] activityBeforeAfterFloatLabels => Da.Startup.Program.activityBeforeAfterFloatLabels;
        public static RevisionKey[] lagChangedKeys => Da.Startup.Program.lagChangedKeys;
        public static string[] lagChangedKeyLabels => Da.Startup.Program.lagChangesLabels;
    }
}
