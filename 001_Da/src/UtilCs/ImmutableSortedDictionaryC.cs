namespace UtilCs
{
    /// <summary>Helpers over ImmutableSortedDictionary (imported with using static; no member is called yet).</summary>
    public static class ImmutableSortedDictionaryC
    {
    }
}
