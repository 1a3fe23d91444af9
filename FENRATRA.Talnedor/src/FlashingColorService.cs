/*
 * Tracks which subscriber parts are assigned to each flashing project color, and when a color
 * raises its flash event, starts an asynchronous color change for every part assigned to that
 * color. The constructor hooks the project's color add and remove events and registers the colors
 * already present. Registering a color gives it its own assignment table and hooks its flash
 * event; removing a color undoes both. AssignColor moves a part between these per-color tables,
 * and Dispose unhooks every event and drops the project reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Service which applies alert coloring to displayed symbols.
    /// </summary>
    internal class FlashingColorService : IDisposable, IFlashingColorService
    {
        private ISym3Project project;
        /// <summary>
        /// Maps each color Id to a Hashtable of ComponentPart entries keyed by
        /// "SubscriberId;partName". A key sits in at most one inner table, because AssignColor
        /// removes it from any table before adding it.
        /// </summary>
        private Hashtable assignedComponentsTable = new Hashtable();
        /// <summary>
        /// Colors whose flash event is hooked, kept so that Dispose can unhook each one.
        /// </summary>
        private List<IResourceColor> colors = new List<IResourceColor>();

        public FlashingColorService(IBaseProject project)
        {
            // If the project is not an ISym3Project or has no Colors, no colors are registered, so
            // AssignColor later stores nothing.
            this.project = project as ISym3Project;
            if (this.project == null)
                return; //Error
            if (this.project.Colors == null)
                return; //Error

            this.project.Colors.OnObjectsAdded += new BaseObjectsEventHandler(Colors_OnObjectsAdded);
            this.project.Colors.OnObjectsRemoved += new BaseObjectsEventHandler(Colors_OnObjectsRemoved);

            foreach (IResourceColor color in this.project.Colors.Objects)
            {
                this.AddColor(color);
            }
        }

        /// <summary>
        /// Assigns the color.
        /// </summary>
        /// <param name="component">The component parts subscriber.</param>
        /// <param name="partName">The name of the part.</param>
        /// <param name="colorToAssign">The color to assign.</param>
        public void AssignColor(IFlashingColorSubscriber component, string partName, IResourceColor colorToAssign)
        {
            // Same form as ComponentPart.Key: subscriber "7" with part "Body" gives "7;Body".
            String key = component.SubscriberId + ";" + partName;

            // Clears this part's earlier assignment under whichever color held it, so passing null
            // or a non-flashing color simply unassigns the part.
            foreach (Hashtable table in this.assignedComponentsTable.Values)
            {
                if (table == null)
                    continue;
                if (table[key] is ComponentPart)
                {
                    table.Remove(key);
                    break;
                }
            }

            if (colorToAssign == null)
                return;

            // Only flashing colors keep assignments; a steady color leaves the part with none.
            if (!colorToAssign.Flash)
                return;

            //# The entry in the "flashing color" table for this color setting
            Hashtable assignedComponentsOfColor = this.assignedComponentsTable[colorToAssign.Id] as Hashtable;
            // A color that was never registered has no table, so the assignment is dropped without
            // error.
            if (assignedComponentsOfColor != null)
            {
                ComponentPart assignment = new ComponentPart();

                assignment.PartName = partName;
                assignment.Component = component;
                assignment.ColorId = colorToAssign.Id;

                // Hashtable.Add throws on a duplicate key, which cannot happen here because the
                // key was removed above.
                assignedComponentsOfColor.Add(key, assignment);
            }
        }

        ~FlashingColorService()
        {
            Dispose(false);
        }

        private class ComponentPart
        {
            public string Key
            {
                get
                {
                    if (this.Component == null)
                        return null;
                    if (string.IsNullOrEmpty(this.PartName))
                        return null;
                    return this.Component.SubscriberId + ";" + this.PartName;
                }
            }
            public string PartName { get; set; }
            public IFlashingColorSubscriber Component { get; set; }
            public Guid ColorId { get; set; }
        }

        /// <summary>
        /// Only the explicit Dispose path does any work; the finalizer passes false. An exception
        /// while unhooking ends the cleanup early and leaves the project reference set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    foreach (IResourceColor color in this.colors)
                    {
                        color.OnColorFlash -= new EventHandler(flashColor_OnColorFlash);
                    }

                    if (this.project != null && this.project.Colors != null)
                    {
                        this.project.Colors.OnObjectsAdded -= new BaseObjectsEventHandler(Colors_OnObjectsAdded);
                        this.project.Colors.OnObjectsRemoved -= new BaseObjectsEventHandler(Colors_OnObjectsRemoved);
                    }


                    this.project = null;
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public IBaseProject BaseProject
        {
            get
            {
                return this.project;
            }
        }

        #region Method Events
        private void Colors_OnObjectsAdded(ICollection value)
        {
            if (value == null)
                return;

            foreach (IResourceColor color in value)
            {
                AddColor(color);
            }
        }

        private void AddColor(IResourceColor colorToAdd)
        {
            // Duplicate Ids are ignored, so a color seen by the constructor's scan and reported
            // again by OnObjectsAdded is hooked only once.
            if (this.assignedComponentsTable.Contains(colorToAdd.Id))
                return;

            this.assignedComponentsTable.Add(colorToAdd.Id, new Hashtable());
            this.colors.Add(colorToAdd);
            colorToAdd.OnColorFlash += new EventHandler(flashColor_OnColorFlash);
        }

        private void Colors_OnObjectsRemoved(ICollection value)
        {
            if (value == null)
                return;

            foreach (IResourceColor color in value)
            {
                RemoveColor(color);
            }
        }

        private void RemoveColor(IResourceColor colorToRemove)
        {
            colorToRemove.OnColorFlash -= new EventHandler(flashColor_OnColorFlash);

            // Dropping the table discards every part assigned to this color, so those parts get no
            // further flash updates.
            this.assignedComponentsTable.Remove(colorToRemove.Id);
            this.colors.Remove(colorToRemove);
        }

        private void flashColor_OnColorFlash(object sender, EventArgs e)
        {
            IResourceColor flashingColor = sender as IResourceColor;
            if (flashingColor == null)
                return;

            // The color's Id selects the table of parts to update; a color with no table is
            // ignored.
            Hashtable componentParts = this.assignedComponentsTable[flashingColor.Id] as Hashtable;
            if (componentParts == null)
                return;

            try
            {
                // Each part gets its own worker, started through the delegate's BeginInvoke with
                // no callback, so the handler returns without waiting for the color changes.
                foreach (ComponentPart part in componentParts.Values)
                {
                    ChangeColorWorker worker = new ChangeColorWorker();

                    ChangeComponentColorCaller caller = new ChangeComponentColorCaller(
                        worker.ChangeComponentColor);

                    caller.BeginInvoke(part.Component, part.PartName, flashingColor, null, null);
                }
            }
            catch (Exception) { }
        }
        #endregion
    }
}
