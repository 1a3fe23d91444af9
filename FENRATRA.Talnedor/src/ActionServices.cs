/*
 * Discovers every concrete action type in the loaded assemblies whose product attribute matches
 * the project, and creates instances of them. ActionDefinition wraps one type together with its
 * class name and display name, and it can instantiate that type, optionally loading XML into the
 * new instance. ActionService builds the sorted list of definitions once, in its constructor,
 * including a placeholder named "(None)". It then creates actions by display name, by definition,
 * or from XML whose root element name equals a type name, and assigns each new action its
 * definition and the service's project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FENRATRA;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    public class ActionDefinition : IActionDefinition
    {
        public ActionDefinition(Assembly assembly, Type type)
        {
            Assembly = assembly;
            Type = type;

            // A null type makes this the placeholder entry. It keeps "(None)" as both name and
            // display name, and both CreateInstance overloads return null for it.
            if (type != null)
            {
                Name = type.Name;
            }
            else
            {
                Name = "(None)";
            }

            DisplayName = GetDisplayName(type);
        }

        #region Public members

        public Assembly Assembly { get; private set; }
        public Type Type { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }

        public IBaseAction CreateInstance()
        {
            if (Assembly == null)
            {
                return null;
            }

            if (Type == null)
            {
                return null;
            }

            // Creates the object through the stored assembly by full type name, which requires a
            // public parameterless constructor. A type that is not an IBaseAction yields null
            // through the cast.
            return Assembly.CreateInstance(Type.FullName) as IBaseAction;
        }

        public IBaseAction CreateInstance(string xml)
        {
            if (Assembly == null)
            {
                return null;
            }

            if (Type == null)
            {
                return null;
            }

            var temp = Assembly.CreateInstance(Type.FullName) as IBaseAction;
            if (temp == null)
            {
                return null;
            }

            // Settings are loaded before the caller assigns Project, so FromXmlString
            // implementations cannot rely on the project being set.
            temp.FromXmlString(xml);

            return temp;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Returns the DisplayNameAttribute text declared directly on the type, ignoring inherited
        /// attributes. Otherwise it falls back to Name, which is why the constructor assigns Name
        /// first.
        /// </summary>
        private string GetDisplayName(Type type)
        {
            string result = Name;

            if (type == null)
            {
                return result;
            }

            object[] attributes = type.GetCustomAttributes(false);
            if (attributes == null)
            {
                return result;
            }

            try
            {
                for (int i = 0; i < attributes.Length; i++)
                {
                    if (attributes[i] is DisplayNameAttribute)
                    {
                        return (attributes[i] as DisplayNameAttribute).DisplayName;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        #endregion
    }

    public class ActionService : IActionService
    {
        private IBaseProject baseProject;
        private List<IActionDefinition> actionDefinitions = new List<IActionDefinition>();

        public ActionService(IBaseProject project)
        {
            baseProject = project;

            // The placeholder is added first. After sorting, it stays in the list at the position
            // of its display name "(None)".
            IActionDefinition temp = new ActionDefinition(null, null);
            actionDefinitions.Add(temp);

            ScanPredefinedActions();
        }

        private void ScanPredefinedActions()
        {
            Type iActionType = typeof(IBaseAction);
            // Only assemblies already loaded when the service is constructed are scanned. Action
            // types in assemblies loaded later are not offered.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            for (int i = 0; i < assemblies.Length; i++)
            {
                try
                {
                    // An assembly whose types cannot all be loaded is skipped entirely through the
                    // ReflectionTypeLoadException catch below.
                    Type[] types = assemblies[i].GetTypes();
                    for (int j = 0; j < types.Length; j++)
                    {
                        // This test also matches interfaces and IBaseAction itself.
                        // AddPredefinedAction drops those because they are abstract.
                        if (iActionType.IsAssignableFrom(types[j]))
                        {
                            AddPredefinedAction(assemblies[i], types[j]);
                        }
                    }
                }
                catch (ReflectionTypeLoadException)
                {
                }
            }

            // Sorting by display name uses the default string comparer, which is
            // culture-sensitive.
            actionDefinitions = actionDefinitions.OrderBy(i => i.DisplayName).ToList();
        }

        private void AddPredefinedAction(Assembly assembly, Type type)
        {
            // Check for Abstract
            if (type.IsAbstract)
            {
                return;
            }

            // Check for Product
            var attribute = ReflectionSupport.GetSym3ProductAttribute(type);

            // HasFlag is true when every bit of the project's product is set in the attribute's
            // product. An action without the attribute is not offered.
            if (attribute != null && attribute.Product.HasFlag(baseProject.Product))
            {
                var ad = new ActionDefinition(assembly, type);

                // Duplicates are not rejected. The lookups by name and by display name return the
                // first match in the sorted list.
                actionDefinitions.Add(ad);
            }
        }

        #region Public members

        public List<IActionDefinition> ActionDefinitions
        {
            get { return actionDefinitions; }
        }

        /// <summary>
        /// This goes through the virtual NewActionByDisplayName, so a subclass override also
        /// changes this public entry point.
        /// </summary>
        public IBaseAction NewActionInstance(string displayName)
        {
            return NewActionByDisplayName(displayName);
        }

        public IBaseAction NewActionInstance(IActionDefinition ad)
        {
            if (ad == null)
            {
                return null;
            }

            var temp = ad.CreateInstance();
            if (temp == null)
            {
                return null;
            }

            temp.ActionDefinition = ad;
            temp.Project = baseProject;

            return temp;
        }

        public IBaseAction NewActionInstanceFromXML(string xml)
        {
            // The root element name selects the definition by type Name, so it must equal the
            // _name the action wrote. Malformed XML throws from XElement.Parse, and an unknown
            // name returns null.
            var doc = XElement.Parse(xml);
            return NewAction(doc.Name.ToString(), xml);
        }

        #endregion

        #region Protected members

        public IActionDefinition GetActionByDisplayName(string displayname)
        {
            foreach (var actionDefinition in ActionDefinitions)
            {
                if (actionDefinition.DisplayName == displayname)
                {
                    return actionDefinition;
                }
            }

            return null;
        }

        private IActionDefinition GetActionByName(string name)
        {
            foreach (var actionDefinition in ActionDefinitions)
            {
                if (actionDefinition.Name == name)
                {
                    return actionDefinition;
                }
            }

            return null;
        }

        protected virtual IBaseAction NewActionByDisplayName(string displayName)
        {
            IActionDefinition ad = GetActionByDisplayName(displayName);
            if (ad == null)
            {
                return null;
            }

            IBaseAction temp = ad.CreateInstance();
            if (temp == null)
            {
                return null;
            }

            temp.ActionDefinition = ad;
            temp.Project = baseProject;

            return temp;
        }

        protected virtual IBaseAction NewAction(string name, string xml)
        {
            IActionDefinition ad = GetActionByName(name);

            if (ad == null)
            {
                return null;
            }

            IBaseAction temp = ad.CreateInstance(xml);
            if (temp == null)
            {
                return null;
            }

            temp.ActionDefinition = ad;
            temp.Project = baseProject;

            return temp;
        }
        
        #endregion
    }
}
