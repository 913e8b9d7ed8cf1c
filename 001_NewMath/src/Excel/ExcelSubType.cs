/*
 * Base for helper objects that belong to a parent object and forward their calls, with that
 * parent, to a shared provider.
 */
namespace NewMath.Excel
{
	public abstract class ExcelSubType<TParent>
	{
        protected readonly IExcelProvider ExcelProvider;
        protected readonly TParent Parent;

        protected ExcelSubType(IExcelProvider excelProvider, TParent parent)
        {
            ExcelProvider = excelProvider;
            Parent = parent;
        }
    }
}
