using System;
using FENRATRA;

namespace FENRATRA.Talnedor.EquipmentEditor.Models
{
    /// <summary>A script message of the running simulation, as the message viewer lists it.</summary>
    public class MessageModel
    {
        public DateTime Date { get; set; }
        public LogType Type { get; set; }
        public string Category { get; set; }
        public string Location { get; set; }
        public string Text { get; set; }
    }
}
