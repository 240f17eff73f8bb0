namespace WindowsVersion.Enums {
    /// <summary>
    ///     Windows Os Product Type
    /// </summary>
    public enum WindowsOsProductType {
        /// <summary>
        /// Fallback for any ProductType other than the two exact strings below.
        /// </summary>
        Unknown,
        WinNT,
        ServerNT
    }

    /// <summary>
    ///     Windows Os Version
    /// </summary>
    public enum WindowsOsVersion {
        /// <summary>
        /// First member, so it is also the enum's default value.
        /// </summary>
        NotSupported,
        Windows7,
        Windows8,
        Windows81,
        Windows10,
        WindowsServer2008R2,
        WindowsServer2012R2,
        WindowsServer2016
    }
}
