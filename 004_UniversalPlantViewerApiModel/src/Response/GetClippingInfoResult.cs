/*
 * Clipping info result that reuses the ClippingDescriptor parameter contract.
 */
using UniversalPlantViewerApi.Model.Parameter;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetClippingInfoResult
    {
        public ClippingDescriptor Clipping { get; set; }
    }
}
