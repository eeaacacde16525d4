namespace KeyLibrary
{
    /// <summary>
    /// The kind of license a key grants; stored as the last two digits of the key's properties.
    /// </summary>
    public enum LicenseTypes
    {
        Full,
        FullActivated,
        MaintenanceActivated,
        SubscriptionNotActivated,
        SubscriptionActivated,
        TrialOverdemoNotSet,
        TrialOverdemoSet,
        TrialSubscriptionOverdemoNotSet,
        TrialSubscriptionOverdemoSet
    }
}
