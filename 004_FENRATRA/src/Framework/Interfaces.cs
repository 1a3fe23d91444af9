// Contracts of the project model: objects, managers, projects, their storage and comparison.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA
{
	/// <summary>An object that writes itself as an XML fragment and reads itself back.</summary>
	public interface IStorable
	{
		void Store(StreamWriter writer);
		string ToXmlString();
		void FromXmlString(string xmlText);
		void FromXmlString(XElement rootElement);
		void FromXmlString(IToolXmlToObjectHelper helper);
	}

	/// <summary>Something that belongs to a project.</summary>
	public interface IProjectable
	{
		IBaseProject Project { get; set; }
	}

	/// <summary>An object of the project model: an id, a name and its project.</summary>
	public interface IBaseObject : IStorable, INotifyPropertyChanged
	{
	}

	/// <summary>A manager of one kind of project object.</summary>
	public interface IBaseManager : IBaseObject
	{
	}

	/// <summary>A manager that keeps its objects in a list.</summary>
	public interface IBaseManagerCollection : IBaseManager
	{
	}

	/// <summary>A manager whose objects are shown as a table.</summary>
	public interface IBaseManagerTable : IBaseManagerCollection
	{
	}

	/// <summary>A project: its managers and its file.</summary>
	public interface IBaseProject : IStorable, INotifyPropertyChanged
	{
	}

	/// <summary>One container file holding a stream (an XML document) per manager.</summary>
	public interface ICompoundFile : IDisposable
	{
	}

	/// <summary>Brings the XML of an older project file version up to the current one.</summary>
	public interface IProjectCompatibilityConverter
	{
	}

	/// <summary>The outcome of comparing two objects.</summary>
	public interface ICompareResult
	{
	}

	/// <summary>A language of the project's texts.</summary>
	public interface ILanguage : IBaseObject
	{
	}

	/// <summary>The manager of the project's languages.</summary>
	public interface ILanguageManager : IBaseManagerCollection
	{
	}

	/// <summary>Called while a CSV file is imported, with the line reached and the number of lines.</summary>
	public delegate void CSVImportCallback(int line, int totalLines);

	/// <summary>Raised with the objects added to or removed from a manager.</summary>
	public delegate void BaseObjectsEventHandler(ICollection value);
}
