/*
 * Flattens a project comparison into rows that the merge view can bind to, and later copies each
 * row's merge direction back into that comparison. Each settable differing property becomes one
 * row whose display values start as the raw values and are replaced when PropertyDisplayHelper
 * resolves readable names. When conflictsOnly is false, objects with no property differences also
 * get a single "-- ALL --" row with no PropertyName. UpdateMergeDirection must run after the rows
 * are built, since it finds each property's choice by matching manager name, object type, left
 * object name and property name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using FENRATRA;
using FENRATRA.Talnedor.UI.WPF.Merge;

namespace FENRATRA.Talnedor.UI.WPF.Model
{
    public class ConflictItems
    {
        public ObservableCollection<ConflictItem> Items { get; set; }

        public ConflictItems()
        {
            Items = new ObservableCollection<ConflictItem>();
        }

        public ConflictItems(IProjectCompareResult projectCompareResult, bool conflictsOnly = true)
        {
            Items = new ObservableCollection<ConflictItem>();
            foreach (var managerResult in projectCompareResult.ManagerResults)
            {
                if (managerResult.Results.Any())
                {                    
                    foreach (var item in managerResult.Results)
                    {
                        // An object with no property differences gets a single "-- ALL --" row,
                        // but only when conflictsOnly is false; with the default true it is
                        // skipped.
                        if (!item.PropertyDifference.Any())
                        {
                            if (conflictsOnly)
                            {
                                continue;
                            }
                            // Whichever side exists names the row; PreferRightValue is true when
                            // only the right object exists.
                            var obj = item.LeftObject != null ? item.LeftObject : item.RightObject;
                            var newItem = new FENRATRA.Talnedor.UI.WPF.Model.ConflictItem
                            {
                                ManagerObjectName = managerResult.ObjectBaseName,
                                ObjectName = obj.Name,
                                ReadableObjectName = PropertyDisplayHelper.GetReadableObjectName(obj),
                                ObjectType = item.ObjectType,
                                LeftValue = item.LeftObject != null ? item.LeftObject.Name : "",
                                RightValue = item.RightObject != null ? item.RightObject.Name : "",
                                PreferRightValue = item.LeftObject == null,
                                PropertyDisplayName = "-- ALL --",
                            };

                            Items.Add(newItem);
                        }

                        foreach (var prop in item.PropertyDifference)
                        {
                            // GetSetMethod() returns only a public setter, so read-only properties
                            // and those with a non-public setter get no row; a difference with a
                            // null PropertyInfo still gets one.
                            if (prop.PropertyInfo != null && prop.PropertyInfo.GetSetMethod() == null)
                            {
                                continue;
                            }

                            // These rows name the object by LeftObject, and GetRightPreferedValue
                            // later matches on that same name.
                            var conflictItem = new FENRATRA.Talnedor.UI.WPF.Model.ConflictItem
                            {
                                ManagerObjectName = managerResult.ObjectBaseName,
                                ObjectType = item.ObjectType,
                                ObjectName = item.LeftObject.Name,
                                ReadableObjectName = PropertyDisplayHelper.GetReadableObjectName(item.LeftObject),
                                PropertyName = prop.PropertyName,
                                PropertyDisplayName = ReflectionSupport.GetPropertyDisplayName(prop.PropertyInfo),
                                LeftValue = prop.LeftValue,
                                LeftDisplayValue = prop.LeftValue,
                                RightValue = prop.RightValue,
                                RightDisplayValue = prop.RightValue,
                                PreferRightValue = prop.PreferRightValue,
                            };

                            string leftDisplay, rightDisplay;
                            // Both projects are cast to ISym3Project for the helper; when it
                            // returns true, its texts replace the display values, while LeftValue
                            // and RightValue keep the raw ones.
                            if (PropertyDisplayHelper.GetDisplayProps((ISym3Project)projectCompareResult.LeftProject,
                                                                      (ISym3Project)projectCompareResult.RightProject,
                                                                      item.LeftObject,
                                                                      item.RightObject,
                                                                      item.ObjectType,
                                                                      prop.PropertyName,
                                                                       out leftDisplay,
                                                                       out rightDisplay))
                            {
                                conflictItem.LeftDisplayValue = leftDisplay;
                                conflictItem.RightDisplayValue = rightDisplay;
                            }
                            Items.Add(conflictItem);
                        }                      
                    }
                }
            }
        }

        /// <summary>
        /// Only property differences are written back; "-- ALL --" rows are never read here, so
        /// their choice does not reach the comparison.
        /// </summary>
        public void UpdateMergeDirection(ref IProjectCompareResult projectCompareResult)
        {
            foreach (var managerResult in projectCompareResult.ManagerResults)
            {
                if (managerResult.Results.Any())
                {
                    foreach (var item in managerResult.Results)
                    {
                        if (item.PropertyDifference.Any())
                        {
                            foreach (var prop in item.PropertyDifference)
                            {
                                // The key fields mirror those set on each row in the constructor,
                                // so a difference finds its row only when both come from the same
                                // comparison data.
                                prop.PreferRightValue = GetRightPreferedValue(managerResult.ObjectBaseName, item.ObjectType, item.LeftObject.Name, prop.PropertyName);
                            }
                        }
                    }
                }
            }
        }

        private bool GetRightPreferedValue(string managerObjName, string objType, string objName, string propName)
        {
            // Rows built as "-- ALL --" have a null PropertyName, so it is compared with the
            // static string.Equals.
            var item = Items.FirstOrDefault(i => i.ManagerObjectName.Equals(managerObjName) && i.ObjectType.Equals(objType) && i.ObjectName.Equals(objName) && string.Equals(i.PropertyName, propName));
            // With no matching row, for example for a read-only property that got no row, the left
            // value stays preferred.
            if (item == null)
            {
                return false;
            }
            return item.PreferRightValue;
        }
    }
}
