using System;

namespace FENRATRA.SAF
{
	/// <summary>
	/// Per-user settings store of an application: values and objects' fields under '/'-separated
	/// section paths, kept in memory until Save.
	/// </summary>
	public interface ISettings
	{
		object LoadValue(string pSection);
		object LoadValue(string pSection, Type pType);
		bool LoadParams(string pSection, object pObject);
		bool SaveValue(string pSection, object pObject);
		bool SaveParams(string pSection, object pObject);
		void DeleteValue(string pSection);
		void DeleteValue(string pSection, Type pType);
		bool Save();
		bool Load();
		void LoadFromString(string xml);
		string GetXmlString();
	}
}
