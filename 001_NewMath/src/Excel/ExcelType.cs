/*
 * Base for wrappers of one Excel object. It keeps the provider and the raw object it wraps;
 * subclasses pass themselves to the provider in every call.
 */
namespace NewMath.Excel
{
	public abstract class ExcelType
	{
        public readonly object ReferencedObject;

        protected readonly IExcelProvider ExcelProvider;

        protected ExcelType(IExcelProvider excelProvider, object referencedObject)
        {
            ExcelProvider = excelProvider;
            ReferencedObject = referencedObject;
        }
    }
}
