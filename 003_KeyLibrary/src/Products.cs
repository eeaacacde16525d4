namespace KeyLibrary
{
    /// <summary>
    /// The products a license key can be for; ProductCodes gives each its code(s).
    /// </summary>
    public enum Products
    {
        SPV,
        SPA,
        SPP,
        STT,
        STP,
        SSC,
        LEN,
        PAS,
        SPX,
        CCP,
        JAV,
        RPP,
        SX2,
        VUE,
        VMS,
        VP6,
        SDA,
        AP6
    }
}
