// Stand-in for INGEAR's Logix Program and TagTemplate: a program (or the controller scope, with an
// empty name) holding tag templates; a template is an atomic value, a string, a structure with
// member templates, or an array of up to three dimensions of any of these.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Logix
{
    public class Program
    {
        private readonly List<TagTemplate> tags = new List<TagTemplate>();

        public Program(string name, string dataScope)
        {
            Name = name;
            DataScope = dataScope;
        }

        /// <summary>The program's name, empty for the controller scope.</summary>
        public string Name { get; }

        /// <summary>The scope of the program's data ("Controller" for the controller scope).</summary>
        public string DataScope { get; }

        /// <summary>Adds a tag of this scope; a program's tag is named "PROGRAM:name.tag".</summary>
        public TagTemplate Add(TagTemplate tag)
        {
            tags.Add(tag);
            return tag;
        }

        /// <summary>
        /// The tags whose name and type name match the patterns ('*' matches any text); system tags
        /// (names starting "$" or "__") only with includeSystemTags.
        /// </summary>
        public IEnumerable<TagTemplate> TagItems(string namePattern, string typeNamePattern, bool includeSystemTags)
        {
            return tags.Where(t => Matches(t.Name, namePattern) && Matches(t.TypeName, typeNamePattern)
                && (includeSystemTags || !(t.Name.StartsWith("$") || t.Name.StartsWith("__") || LocalName(t.Name).StartsWith("__"))));
        }

        internal Program Copy()
        {
            var copy = new Program(Name, DataScope);
            copy.tags.AddRange(tags);
            return copy;
        }

        private static string LocalName(string name)
        {
            int dot = name.StartsWith("PROGRAM:") ? name.IndexOf('.') : -1;
            return dot < 0 ? name : name.Substring(dot + 1);
        }

        private static bool Matches(string text, string pattern)
        {
            if (string.IsNullOrEmpty(pattern) || pattern == "*") return true;
            return Regex.IsMatch(text ?? "", "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
        }
    }

    public class TagTemplate
    {
        private static readonly string[] AtomicTypes = { "BOOL", "SINT", "INT", "DINT", "LINT", "REAL", "LREAL" };

        /// <summary>A tag of the type named; arraySize gives up to three dimensions (none: not an array).</summary>
        public TagTemplate(string name, string typeName, params int[] arraySize)
        {
            Name = name;
            TypeName = typeName;
            ArrayDims = arraySize.Length;
            for (int i = 0; i < arraySize.Length && i < 3; i++) ArraySize[i] = arraySize[i];
        }

        public string Name { get; }

        public string TypeName { get; }

        public bool IsAtomic { get { return AtomicTypes.Contains(TypeName); } }

        public bool IsString { get { return TypeName == "STRING"; } }

        public bool IsArray { get { return ArrayDims > 0; } }

        /// <summary>How many dimensions the array has (0 to 3).</summary>
        public int ArrayDims { get; }

        /// <summary>The size of each dimension; unused dimensions are 0.</summary>
        public int[] ArraySize { get; } = new int[3];

        /// <summary>The characters a STRING holds.</summary>
        public int StringSize { get; set; } = 82;

        /// <summary>The members of a structure.</summary>
        public List<TagTemplate> Members { get; } = new List<TagTemplate>();
    }
}
