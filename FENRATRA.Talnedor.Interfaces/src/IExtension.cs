using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Read-only description of a loaded extension. Targets is used only by C# extensions, to
    /// decide where the extension is loaded.
    /// </summary>
    public interface IExtension
    {
        /// <summary> Id. Identifier.</summary>
        int Id { get; }
        /// <summary> Display name.</summary>
        string DisplayName { get; }
        /// <summary> Version.</summary>
        string Version { get; }
        /// <summary> Author.</summary>
        string Author { get; }
        /// <summary> Type.</summary>
        ExtensionType ExtensionType { get; }
        /// <summary> Enable.</summary>
        bool Enable { get; }
        /// <summary> Macro file.</summary>
        string MacroFile { get; }
        /// <summary> Language (Lua, C#...).</summary>
        ExtensionLanguage Language { get; }
        /// <summary> Target. Definition used in the C# extension version to decide where to load the extension.</summary>
        List<string> Targets { get; }
    }
}
