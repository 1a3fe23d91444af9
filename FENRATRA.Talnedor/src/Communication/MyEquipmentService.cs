/*
 * Exposes the editor's equipment-type operations as a WCF service: each call is forwarded
 * unchanged to the ISym3BaseEditor passed to the constructor. Because the instance mode is Single,
 * one service object, and so one editor reference, answers every client.
 */
using System;
using System.Linq;
using System.ServiceModel;

namespace FENRATRA.Talnedor.Communication
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class MyEquipmentService : IMyEquipmentService
    {
        private ISym3BaseEditor editor;
        public MyEquipmentService(ISym3BaseEditor editor)
        {
            this.editor = editor;
        }

        public void OnConnected(int processId)
        {
            editor.MyEquipmentEditorConnected(processId);
        }

        public string GetMyEquipmentProjectFile()
        {
            return editor.Project.MyEquipmentTypes.GetMyEquipmentProjectFile();
        }

        public void SetMyEquipmentFromProjectFile(string file)
        {
            // The file is passed straight to the editor, which updates existing instances from it;
            // nothing is checked here.
            editor.ActionUpdateMyEquipmentExistingIntances(file);
        }

        public bool HasInstance(string myEquipmentName) { 
            return editor.Project.MyEquipmentTypes.HasInstance(myEquipmentName);
        }
    }
}
