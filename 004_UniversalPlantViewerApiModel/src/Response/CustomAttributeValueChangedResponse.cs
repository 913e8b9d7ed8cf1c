/*
 * Event wrapper for a custom attribute value change; the payload class declares no members.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class CustomAttributeValueChangedEvent
    {
        public CustomAttributeValueChanged CustomAttributeValueChanged { get; set; }
    }

    public class CustomAttributeValueChanged
    {
    }
}
