namespace UniversalPlantDesignerShared.SerializationContainer
{
    /// <summary>
    /// These values are stored in files; members must only be appended, because inserting one
    /// renumbers the ones after it.
    /// </summary>
    public enum FeatureTypes
    {
        Unknown = 0,

        // Geometry based
        Sketch,
        Markup,
        IntellipidSketch,

        // Schedule based
        AnimationConfiguration,
        AnimationDefinition,

        // Catalogue / Symbol  
        Catalogue,
        Symbol,

        // xml based text payloads
        MarkupContainer,
        Orm,
        Spraying,
        Comment,
        View,
        Package,
        Folder,
        CommentSvg,
        Screenshot,
        Photo,
        TwoDToThreeD,
        PointOfInterest,
        Drawing,
        Files,

        MeasurementSnapshot,

        IntelliPidLegendPositions,
        IsolationPlan,
        /// <summary>
        /// Catalogue placement is not supported any longer, but still might be present in old files.
        /// </summary>
        [System.Obsolete("Catalogue placement is not supported any longer, but still might be present in old files (or its ID 25).")]
        CataloguePlacement,
        DrawingComment,
        AppControl,
        Report
    }
}
