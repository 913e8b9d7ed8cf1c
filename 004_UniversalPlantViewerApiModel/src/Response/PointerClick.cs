namespace UniversalPlantViewerApi.Model.Response
{
    /// <summary>
    /// Event wrapper keyed by PointerClicked.
    /// </summary>
    public class PointerClickedEvent
    {
        public PointerClicked PointerClicked { get; set; }
    }

    /// <summary>
    /// Pointer clicked response details.
    /// </summary>
    public class PointerClicked
    {
        /// <summary>
        /// The button name is kept as a string.
        /// </summary>
        public string Button { get; set; }

        /// <summary>
        ///  Obtains the mouse pointer's horizontal coordinate within the client area of the window when the pointer acted. 
        /// This value is supposed to bi an integer, although it's seralized as a double.
        /// </summary>
        public int X { get; set; }

        /// <summary>
        ///  Obtains the mouse pointers' vertical coordinate within the client area of the window when the pointer acted. 
        ///  This value is supposed to bi an integer, although it's seralized as a double.
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Model position, anchor of the ball
        /// </summary>
        public Vector3? ModelPosition { get; set; }
    }
}
