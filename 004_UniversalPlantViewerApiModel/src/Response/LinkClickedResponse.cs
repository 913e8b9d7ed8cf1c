/*
 * Event wrapper for a clicked link, giving its URL, template and associated object as strings.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class LinkClickedEvent
    {
        public LinkClicked LinkClicked { get; set; }
    }

    public class LinkClicked
    {
       public string Url { get; set; }
        public string Template { get; set; }
        public string AssociatedObject { get; set; }
    }
}
