using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using FENRATRA;
using FENRATRA.Talnedor;

namespace Addin.Extra
{
	/// <summary>
	/// Finds the objects of a project by name, in every manager of the project.
	/// </summary>
	public static class Searcher
	{
		/// <summary>
		/// The objects whose name holds the text: case is ignored unless matchCase; with
		/// matchWholeWord the text must stand as a whole word of the name. An empty text finds nothing.
		/// </summary>
		public static ObservableCollection<IBaseObject> Search(ISym3Project project, string text, bool matchCase, bool matchWholeWord)
		{
			var result = new ObservableCollection<IBaseObject>();
			BaseProject baseProject = project as BaseProject;
			if (baseProject == null || string.IsNullOrEmpty(text))
				return result;

			string pattern = Regex.Escape(text);
			if (matchWholeWord)
				pattern = @"(?<!\w)" + pattern + @"(?!\w)";
			Regex regex = new Regex(pattern, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);

			foreach (IBaseManager manager in baseProject.Managers)
			{
				if (manager.Objects == null)
					continue;
				foreach (IBaseObject obj in manager.Objects.ToList())
				{
					if (obj != null && obj.Name != null && regex.IsMatch(obj.Name))
						result.Add(obj);
				}
			}
			return result;
		}
	}
}
