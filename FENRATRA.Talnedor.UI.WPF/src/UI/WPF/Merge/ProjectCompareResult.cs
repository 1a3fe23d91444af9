using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace FENRATRA
{
    /// <summary>
    /// The differences between two projects, by manager: the objects of the same name whose saved
    /// (exported) properties differ, and the objects that only one project holds.
    /// </summary>
    public interface IProjectCompareResult
    {
        IBaseProject LeftProject { get; }

        IBaseProject RightProject { get; }

        List<ManagerCompareResult> ManagerResults { get; }

        /// <summary>What could not be compared or merged, one message each.</summary>
        List<string> Errors { get; }

        /// <summary>Compares the two projects, filling ManagerResults.</summary>
        void DoCompare();

        /// <summary>The number of property values that differ.</summary>
        int GetTotalConflicts();

        /// <summary>Merges the right project into the left one as the results prefer.</summary>
        void DoMerge();
    }

    /// <summary>The compared objects of one kind of manager.</summary>
    public class ManagerCompareResult
    {
        /// <summary>The manager's object base name (its kind of object).</summary>
        public string ObjectBaseName { get; set; }

        /// <summary>One entry per object that differs or stands on one side only.</summary>
        public List<ObjectCompareResult> Results { get; } = new List<ObjectCompareResult>();
    }

    /// <summary>An object of the left project and its namesake in the right one (either may be null).</summary>
    public class ObjectCompareResult
    {
        public string ObjectType { get; set; }

        public IBaseObject LeftObject { get; set; }

        public IBaseObject RightObject { get; set; }

        /// <summary>The properties whose values differ; empty when the object stands on one side only.</summary>
        public List<PropertyCompareDifference> PropertyDifference { get; } = new List<PropertyCompareDifference>();
    }

    /// <summary>One property whose value differs, as text, and which side the merge keeps.</summary>
    public class PropertyCompareDifference
    {
        public PropertyInfo PropertyInfo { get; set; }

        public string PropertyName { get; set; }

        public string LeftValue { get; set; }

        public string RightValue { get; set; }

        /// <summary>True to take the right value into the merged (left) project.</summary>
        public bool PreferRightValue { get; set; }
    }

    /// <summary>
    /// Compares two opened projects manager by manager and merges the right one into the left:
    /// objects are paired by name; the exported properties of plain types (numbers, text, enums,
    /// and references to other objects by name) are compared; DoMerge writes the right values
    /// preferred into the left objects and adds the objects only the right project holds.
    /// </summary>
    public class ProjectCompareResult : IProjectCompareResult
    {
        public ProjectCompareResult(IBaseProject leftProject, IBaseProject rightProject)
        {
            LeftProject = leftProject ?? throw new ArgumentNullException(nameof(leftProject));
            RightProject = rightProject ?? throw new ArgumentNullException(nameof(rightProject));
        }

        public IBaseProject LeftProject { get; }

        public IBaseProject RightProject { get; }

        public List<ManagerCompareResult> ManagerResults { get; } = new List<ManagerCompareResult>();

        /// <summary>What could not be compared or merged, one message each.</summary>
        public List<string> Errors { get; } = new List<string>();

        public void DoCompare()
        {
            ManagerResults.Clear();
            foreach (var pair in Managers())
            {
                var result = new ManagerCompareResult { ObjectBaseName = pair.Left.ObjectBaseName };
                var rightByName = ByName(pair.Right);
                var leftByName = ByName(pair.Left);
                foreach (var left in leftByName.Values)
                {
                    IBaseObject right;
                    if (!rightByName.TryGetValue(left.Name, out right))
                    {
                        result.Results.Add(new ObjectCompareResult { ObjectType = left.TypeName, LeftObject = left });
                        continue;
                    }
                    try
                    {
                        var compared = Compare(left, right);
                        if (compared.PropertyDifference.Count > 0) result.Results.Add(compared);
                    }
                    catch (Exception ex)
                    {
                        Errors.Add(left.TypeName + " " + left.Name + ": " + ex.Message);
                    }
                }
                foreach (var right in rightByName.Values.Where(r => !leftByName.ContainsKey(r.Name)))
                {
                    result.Results.Add(new ObjectCompareResult { ObjectType = right.TypeName, RightObject = right });
                }
                if (result.Results.Count > 0) ManagerResults.Add(result);
            }
        }

        /// <summary>The number of property values that differ.</summary>
        public int GetTotalConflicts()
        {
            return ManagerResults.Sum(m => m.Results.Sum(r => r.PropertyDifference.Count));
        }

        /// <summary>Writes the preferred right values into the left objects and adds the right-only objects to the left project.</summary>
        public void DoMerge()
        {
            var managers = Managers().ToDictionary(p => p.Left.ObjectBaseName, p => p.Left);
            foreach (var managerResult in ManagerResults)
            {
                foreach (var result in managerResult.Results)
                {
                    try
                    {
                        if (result.LeftObject == null && result.RightObject != null)
                        {
                            IBaseManagerCollection manager;
                            if (managers.TryGetValue(managerResult.ObjectBaseName, out manager))
                            {
                                // A manager of several types (the equipment) makes the object by its type name.
                                ((BaseManagerCollection)manager).NewFromXml(result.RightObject.TypeName, result.RightObject.ToXmlString());
                            }
                            continue;
                        }
                        foreach (var difference in result.PropertyDifference.Where(d => d.PreferRightValue && d.PropertyInfo != null))
                        {
                            var value = difference.PropertyInfo.GetValue(result.RightObject, null);
                            if (value is IBaseObject reference)
                            {
                                value = LeftNamesake(reference);
                            }
                            difference.PropertyInfo.SetValue(result.LeftObject, value, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Errors.Add(managerResult.ObjectBaseName + " " + (result.LeftObject ?? result.RightObject)?.Name + ": " + ex.Message);
                    }
                }
            }
        }

        /// <summary>The managers both projects have, paired by the project property that holds them.</summary>
        private IEnumerable<(IBaseManagerCollection Left, IBaseManagerCollection Right)> Managers()
        {
            var rightType = RightProject.GetType();
            // A manager two properties hold (MyEquipmentTypes, UserEquipmentTypes) is paired once.
            var paired = new HashSet<IBaseManagerCollection>();
            foreach (var property in LeftProject.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!typeof(IBaseManagerCollection).IsAssignableFrom(property.PropertyType) || property.GetIndexParameters().Length > 0) continue;
                // Name and type together pick one property where a project hides its base's (Types).
                var rightProperty = rightType.GetProperty(property.Name, property.PropertyType);
                var left = property.GetValue(LeftProject, null) as IBaseManagerCollection;
                var right = rightProperty?.GetValue(RightProject, null) as IBaseManagerCollection;
                if (left != null && right != null && paired.Add(left)) yield return (left, right);
            }
        }

        private static Dictionary<string, IBaseObject> ByName(IBaseManager manager)
        {
            var objects = new Dictionary<string, IBaseObject>();
            foreach (var item in manager.Objects)
            {
                if (item?.Name != null && !objects.ContainsKey(item.Name)) objects.Add(item.Name, item);
            }
            return objects;
        }

        private static ObjectCompareResult Compare(IBaseObject left, IBaseObject right)
        {
            var result = new ObjectCompareResult { ObjectType = left.TypeName, LeftObject = left, RightObject = right };
            if (left.GetType() != right.GetType()) return result;
            foreach (var property in left.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0) continue;
                if (!ReflectionSupport.IsExported(property) || !IsPlain(property.PropertyType)) continue;
                string leftText = Text(property.GetValue(left, null));
                string rightText = Text(property.GetValue(right, null));
                if (leftText != rightText)
                {
                    result.PropertyDifference.Add(new PropertyCompareDifference
                    {
                        PropertyInfo = property,
                        PropertyName = property.Name,
                        LeftValue = leftText,
                        RightValue = rightText,
                    });
                }
            }
            return result;
        }

        private static bool IsPlain(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(Guid) || typeof(IBaseObject).IsAssignableFrom(type);
        }

        private static string Text(object value)
        {
            if (value is IBaseObject reference) return reference.Name;
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>The left project's object of the same kind and name as the right project's one, or null.</summary>
        private IBaseObject LeftNamesake(IBaseObject rightObject)
        {
            return LeftProject.GetManagerByObjectTypeName(rightObject.TypeName)?.Get(rightObject.Name);
        }
    }
}
