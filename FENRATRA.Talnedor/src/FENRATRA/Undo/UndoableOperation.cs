namespace FENRATRA.Undo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Controls;

    /// <summary>
    /// Contains all changes for an operation (change, add and remove)
    /// </summary>
    public class UndoableOperation : IUndoableOperation
    {
        /// <summary>
        /// Static counter shared by all operations, so Ids increase across the whole process and
        /// UndoTo and RedoTo can stop on a given Id. It is not reset with the history.
        /// </summary>
        private static int _Id = 0;

        /// <summary>
        /// Gets or sets the Unique ID of the operation
        /// </summary>
        public int Id { get; set; } = ++_Id;

        /// <summary>
        /// Gets or sets the timestamp for the operation.  This value is when all Additions/Deletions or Edits Initial and Final value were
        /// set respectively.
        /// </summary>
        public DateTime TimeStamp { get; set; } = DateTime.Now;

        /// <summary>
        /// Gets a friendly version of the timestamp in hh:mm:ss format
        /// </summary>
        public string FriendlyTimeStamp => TimeStamp.ToString("HH:mm:ss");

        /// <summary>
        /// Gets or sets the commit message for the change
        /// </summary>
        public string CommitMessage { get; set; } = "";

        /// <summary>
        /// Gets or sets the detailed description (we just use ToString method for now)
        /// </summary>
        public string DetailedDescription => this.ToString();

        /// <summary>
        /// Gets or sets a dictionary of edits (changes to object properties) where keys are the object ID
        /// and valie is and Undoable Change for the edit
        /// </summary>
        public Dictionary<Tuple<Guid, string>, IUndoableChange> Edits { get; set; } = new Dictionary<Tuple<Guid, string>, IUndoableChange>();

        /// <summary>
        /// Gets or sets the list of additions
        /// </summary>
        public List<IUndoableObject> Additions { get; set; } = new List<IUndoableObject>();

        /// <summary>
        /// Gets or sets the list of deletions
        /// </summary>
        public List<IUndoableObject> Deletions { get; set; } = new List<IUndoableObject>();

        /// <summary>
        /// Returns string representation of the operation
        /// </summary>
        /// <returns>The string representation of the operation</returns>
        public override string ToString()
        {
            // Divides by 1024 only, so the value labelled MB is actually kilobytes. For example,
            // 2048 bytes shows as 2.
            double mbs = this.SizeInBytes() / (1024.0);
            return $"Size (MB): {mbs:0.##}";
        }

        /// <summary>
        /// Returns a detailed string representation of the operation
        /// </summary>
        /// <returns>Detailed string representation of the operation</returns>
        public string DetailedString()
        {
            StringBuilder sb = new StringBuilder($"{CommitMessage} id: {Id}: Additions: {Additions.Count} Deletions: {Deletions.Count} Edits: {Edits.Count}\n");

            // Lists at most 3 additions, 3 deletions and 50 edits, and reports the rest as a
            // count.
            int addsNumToShow = this.Additions.Count > 3 ? 3 : this.Additions.Count;
            int deletesNumToShow = this.Deletions.Count > 3 ? 3 : this.Deletions.Count;
            int editsNumToShow = this.Edits.Count > 50 ? 50 : this.Edits.Count;

            int addsNumToNotShow = this.Additions.Count - addsNumToShow;
            int deletesNumToNotShow = this.Deletions.Count - deletesNumToShow;
            int editsNumToNotShow = this.Edits.Count - editsNumToShow;

            for (int i = 0; i < addsNumToShow; i++)
            {
                sb.AppendLine("Added " + Additions[i].ToString());
            }

            if (addsNumToNotShow > 0)
            {
                sb.AppendLine($"{addsNumToNotShow} not shown");
            }

            for (int i = 0; i < deletesNumToShow; i++)
            {
                sb.AppendLine("Deleted " + Deletions[i].ToString());
            }

            if (deletesNumToNotShow > 0)
            {
                sb.AppendLine($"{deletesNumToNotShow} not shown");
            }

            int numChanges = 0;

            foreach (var key in Edits.Keys)
            {
                var change = Edits[key];

                sb.AppendLine($"Changed {key.Item1.ToString()}.{key.Item2} from {change.Before?.PropertyValue ?? ""} to {change.After?.PropertyValue ?? ""}");

                numChanges++;

                // Stops once editsNumToShow lines are written. When there are no edits the loop
                // body never runs, so no zero check is needed.
                if (numChanges >= editsNumToShow)
                {
                    break;
                }
            }

            if (editsNumToNotShow > 0)
            {
                sb.AppendLine($"{editsNumToNotShow} not shown");
            }

            // Trim removes the trailing newline left by the last AppendLine.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Estimates the memory (RAM) size of the undoable operation and all its contents and child objects
        /// </summary>
        /// <returns>The estimated size of the operation in bytes</returns>
        public long SizeInBytes()
        {
            long additionsSize = this.Additions.Sum(x => x.SizeInBytes());
            long deletionsSize = this.Deletions.Sum(x => x.SizeInBytes());

            long editsSize = 0;

            foreach (var key in this.Edits.Keys)
            {
                // Each key's Guid and name count toward the total, as well as the change itself.
                editsSize += UndoHelpers.SizeOfObject(key.Item1);
                editsSize += UndoHelpers.SizeOfObject(key.Item2);
                editsSize += this.Edits[key].SizeInBytes();
            }

            return additionsSize + editsSize + deletionsSize;
        }
    }
}
