/*
 * Names export and import roles; implicit values start at Export 0, ending at Never 9.
 */
namespace FENRATRA.Attributes
{
	public enum ExportImportFlag
	{
		Export,
		Import,
		ExportImport,
		Unknown,
		None,
		IGNORE,
		ExcludeContent,
		DontSaveOnExport,
		AlwaysView,
		Never
	};
}
