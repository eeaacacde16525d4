using System;

namespace Da.Shared
{
    /// <summary>The open-project dialog's status hint (DatasetManagement/Bindings.Closures.cs Caption).</summary>
    [Serializable]
    public sealed class OpenProjectCaption
    {
        private OpenProjectCaption(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public override string ToString() => Text;

        public static OpenProjectCaption ErrorLabel { get; } = new OpenProjectCaption("Working...");
        public static OpenProjectCaption PreparingLabel { get; } = new OpenProjectCaption("Some files or folders can't be read; remove or exclude them.");
        public static OpenProjectCaption ParsingLabel { get; } = new OpenProjectCaption("Include at least two snapshots to analyse.");
        public static OpenProjectCaption LogLabel { get; } = new OpenProjectCaption("Some included snapshots share a data date; exclude all but one.");
        public static OpenProjectCaption CreatingSnapshotsLabel { get; } = new OpenProjectCaption("Some included snapshots can't be analysed; see their errors.");
        public static OpenProjectCaption ReadingFilesLabel { get; } = new OpenProjectCaption("Ready to load.");
        public static OpenProjectCaption IdleLabel { get; } = new OpenProjectCaption("Add XER files or a folder.");
    }
}
