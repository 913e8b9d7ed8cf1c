/*
 * Dialog title and button choices; Custom is zero, each enum's default.
 */
namespace UniversalPlantViewerApi.Model.Parameter
{
	public enum TitleTypes
	{
		Custom = 0,
		Info = 1,
		Warning = 2,
		Error = 3,
	};

	public enum ButtonTypes
	{
		Custom = 0,
		Ok = 1,
		YesNo = 2,
		YesNoCancel = 3
	};
}
