namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    /// <summary>
    /// Specifies how multiple values should be aggregated.
    /// </summary>
    public enum PropertyAggregationType
    {
        /// <summary>
        /// Default.
        /// </summary>
        Default,

        /// <summary>
        /// First value.
        /// </summary>
        First,

        /// <summary>
        /// Sum.
        /// </summary>
        Sum,

        /// <summary>
        /// Average value.
        /// </summary>
        Average,

        /// <summary>
        /// Date range.
        /// </summary>
        DateRange,

        /// <summary>
        /// Union.
        /// </summary>
        Union,

        /// <summary>
        /// Maximum value.
        /// </summary>
        Max,

        /// <summary>
        /// Lowest value.
        /// </summary>
        Min
    }

    /// <summary>
    /// Specifies a condition operation.
    /// </summary>
    public enum PropertyConditionOperation
    {
        /// <summary>
        /// Implicit.
        /// </summary>
        Implicit,
        /// <summary>
        /// Equal.
        /// </summary>
        Equal,
        /// <summary>
        /// Not equal.
        /// </summary>
        NotEqual,
        /// <summary>
        /// Less than.
        /// </summary>
        LessThan,
        /// <summary>
        /// Greater than.
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Less than or equal.
        /// </summary>
        LessThanOrEqual,
        /// <summary>
        /// Greater than or equal.
        /// </summary>
        GreaterThanOrEqual,
        /// <summary>
        /// Value starts with.
        /// </summary>
        ValueStartsWith,
        /// <summary>
        /// Value ends with.
        /// </summary>
        ValueEndsWith,
        /// <summary>
        /// Value contains.
        /// </summary>
        ValueContains,
        /// <summary>
        /// Value not contains.
        /// </summary>
        ValueNotContains,
        /// <summary>
        /// Wildcard.
        /// </summary>
        DOSWildCards,
        /// <summary>
        /// Word is equal.
        /// </summary>
        WordEqual,
        /// <summary>
        /// Word starts with.
        /// </summary>
        WordStartsWith,
        /// <summary>
        /// Application specific.
        /// </summary>
        ApplicationSpecific
    }

    /// <summary>
    /// Specifies condition types
    /// </summary>
    public enum PropertyConditionType
    {
        /// <summary>
        /// None is zero, so an unset field of this type reads as None rather than String. The named
        /// condition types start at 1.
        /// </summary>
        None = 0,
        /// <summary>
        /// String.
        /// </summary>
        String = 1,
        /// <summary>
        /// Size.
        /// </summary>
        Size = 2,
        /// <summary>
        /// Date time.
        /// </summary>
        DateTime = 3,
        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean = 4,
        /// <summary>
        /// Number.
        /// </summary>
        Number = 5
    }

    /// <summary>
    /// Specifies option flags to control the formatting of property descriptions.
    /// </summary>
    [System.FlagsAttribute]
    public enum PropertyDescriptionFormatOptions
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Prefix name.
        /// </summary>
        PrefixName = 1,
        /// <summary>
        /// File name.
        /// </summary>
        FileName = 2,
        /// <summary>
        /// Always KB.
        /// </summary>
        AlwaysKB = 4,
        /// <summary>
        /// Right to left.
        /// </summary>
        RightToLeft = 8,
        /// <summary>
        /// Short time.
        /// </summary>
        ShortTime = 16,
        /// <summary>
        /// Long time.
        /// </summary>
        LongTime = 32,
        /// <summary>
        /// Hide time.
        /// </summary>
        HideTime = 64,
        /// <summary>
        /// Short date.
        /// </summary>
        ShortDate = 128,
        /// <summary>
        /// Long date.
        /// </summary>
        LongDate = 256,
        /// <summary>
        /// Hide date.
        /// </summary>
        HideDate = 512,
        /// <summary>
        /// Relative date.
        /// </summary>
        RelativeDate = 1024,
        /// <summary>
        /// Use edit invitation.
        /// </summary>
        UseEditInvitation = 2048,
        /// <summary>
        /// Read only.
        /// </summary>
        ReadOnly = 4096,
        /// <summary>
        /// No automatic reading order detection.
        /// </summary>
        NoAutoReadingOrder = 8192,
        /// <summary>
        /// Smart date time.
        /// </summary>
        SmartDateTime = 16384
    }

    /// <summary>
    /// Specifies how to display a property.
    /// </summary>
    public enum PropertyDisplayType
    {
        /// <summary>
        /// String.
        /// </summary>
        String = 0,
        /// <summary>
        /// Number.
        /// </summary>
        Number = 1,
        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean = 2,
        /// <summary>
        /// Date time.
        /// </summary>
        DateTime = 3,
        /// <summary>
        /// Enumerated.
        /// </summary>
        Enumerated = 4
    }

    /// <summary>
    /// Specifies how to group range values.
    /// </summary>
    public enum PropertyGroupingRange
    {
        /// <summary>
        /// Discrete.
        /// </summary>
        Discrete = 0,
        /// <summary>
        /// Alphanumeric.
        /// </summary>
        Alphanumeric = 1,
        /// <summary>
        /// Size.
        /// </summary>
        Size = 2,
        /// <summary>
        /// Dynamic.
        /// </summary>
        Dynamic = 3,
        /// <summary>
        /// Date.
        /// </summary>
        Date = 4,
        /// <summary>
        /// Percent.
        /// </summary>
        Percent = 5,
        /// <summary>
        /// Enumerated.
        /// </summary>
        Enumerated = 6
    }

    /// <summary>
    /// Specifies sorting types for a property description entry.
    /// </summary>
    public enum PropertySortDescription
    {
        /// <summary>
        /// General.
        /// </summary>
        General = 0,
        /// <summary>
        /// Alphabetical.  From A-Z.
        /// </summary>
        AToZ = 1,
        /// <summary>
        /// Least to greatest value.
        /// </summary>
        LowestToHighest = 2,
        /// <summary>
        /// Largest to smallest value.
        /// </summary>
        SmallestToBiggest = 3,
        /// <summary>
        /// Chronological.
        /// </summary>
        OldestToNewest = 4
    }

    /// <summary>
    /// Specifies the state of the cache for a property store.
    /// </summary>
    public enum PropertyStoreCacheState
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Not in source.
        /// </summary>
        NotInSource = 1,
        /// <summary>
        /// Dirty.
        /// </summary>
        Dirty = 2
    }

    /// <summary>
    /// Specifies property type options.
    /// </summary>
    [System.FlagsAttribute]
    public enum PropertyTypeOptions
    {
        /// <summary>
        /// No options.
        /// </summary>
        None = 0,
        /// <summary>
        /// Multiple values.
        /// </summary>
        MultipleValues = 1,
        /// <summary>
        /// Is innate.
        /// </summary>
        IsInnate = 2,
        /// <summary>
        /// Is group.
        /// </summary>
        IsGroup = 4,
        /// <summary>
        /// Can group by.
        /// </summary>
        CanGroupBy = 8,
        /// <summary>
        /// Can stack by.
        /// </summary>
        CanStackBy = 16,
        /// <summary>
        /// Is tree property.
        /// </summary>
        IsTreeProperty = 32,
        /// <summary>
        /// Include in full text query.
        /// </summary>
        IncludeInFullTextQuery = 64,
        /// <summary>
        /// Is viewable.
        /// </summary>
        IsViewable = 128,
        /// <summary>
        /// Is queryable.
        /// </summary>
        IsQueryable = 256,
        /// <summary>
        /// Can be purged.
        /// </summary>
        CanBePurged = 512,
        /// <summary>
        /// This is a system property.
        /// </summary>
        IsSystemProperty = int.MinValue,
        /// <summary>
        /// Mask all.
        /// </summary>
        MaskAll = IsSystemProperty | IsQueryable | IsViewable | IncludeInFullTextQuery | IsTreeProperty | CanStackBy | CanGroupBy | IsGroup | IsInnate | MultipleValues
    }

    /// <summary>
    /// Specifies options about the view of a property.
    /// </summary>
    [System.FlagsAttribute]
    public enum PropertyViewOptions
    {
        /// <summary>
        /// No options.
        /// </summary>
        None = 0,
        /// <summary>
        /// Center align.
        /// </summary>
        CenterAlign = 1,
        /// <summary>
        /// Right align.
        /// </summary>
        RightAlign = 2,
        /// <summary>
        /// Begin new group.
        /// </summary>
        BeginNewGroup = 4,
        /// <summary>
        /// Fill area.
        /// </summary>
        FillArea = 8,
        /// <summary>
        /// Sort descending.
        /// </summary>
        SortDescending = 16,
        /// <summary>
        /// Show only if present.
        /// </summary>
        ShowOnlyIfPresent = 32,
        /// <summary>
        /// Show by default.
        /// </summary>
        ShowByDefault = 64,
        /// <summary>
        /// Show property in the primary list.
        /// </summary>
        ShowInPrimaryList = 128,
        /// <summary>
        /// Show property in the secondary list.
        /// </summary>
        ShowInSecondaryList = 256,
        /// <summary>
        /// Hide the label.
        /// </summary>
        HideLabel = 512,
        /// <summary>
        /// Hide the property.
        /// </summary>
        Hidden = 2048,
        /// <summary>
        /// Can wrap.
        /// </summary>
        CanWrap = 4096,
        /// <summary>
        /// Mask all options.
        /// </summary>
        MaskAll = 1023
    }
}
