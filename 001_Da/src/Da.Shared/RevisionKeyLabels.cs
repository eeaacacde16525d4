namespace Da.Shared
{
    public static partial class Helpers
    {
        /// <summary>The label of a revision sort key, as the sort widgets list it.</summary>
        public static string getRevisionKeyLabel(RevisionKey key) =>
            new[] { "Float before", "Float after", "Added activities", "Removed activities", "Delta", "Delta (absolute)",
                "Added relationships", "Removed relationships", "Activities on calendar after" }[key.Tag];
    }
}
