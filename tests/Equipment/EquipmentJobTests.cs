using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using Xunit;

namespace FENRATRA.Tests.Equipment
{
    /// <summary>Designer projects on the engine stand-in, as the Designer makes them once its licence is checked.</summary>
    internal static class Designer
    {
        public static ISym3Project NewProject()
        {
            ISym3Project project = Factory.CreateDesignerProject(DistanceUnit.Metric);
            ((Sym3BaseProject)project).Init(false);
            return project;
        }

        /// <summary>An operator project (templates are the operator's) with its simulation context.</summary>
        public static ISym3Project NewOperatorProject()
        {
            ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            ((Sym3OperatorProject)project).CreateSimulationContext("");
            return project;
        }

        public static string TempFile(string extension)
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "equipment_" + Guid.NewGuid().ToString("N") + extension);
        }
    }

    public class EquipmentJobTests
    {
        [Fact]
        public void EachEquipmentType_PropertySetReachesTheEngineComponent()
        {
            ISym3Project project = Designer.NewProject();
            TypeManager types = (TypeManager)project.Types;
            // Products are made by generators and schedules while the simulation runs.
            List<string> typeNames = types.StandardEquipmentTypes.Select(t => t.ComponentTypeName)
                .Concat(types.PhysicsEquipmentTypes.Select(t => t.ComponentTypeName)).Where(n => n != "Product").ToList();
            Assert.Equal(34, typeNames.Count);

            foreach (string typeName in typeNames)
            {
                IBaseEquipment equipment = project.Equipment.New(typeName) as IBaseEquipment;
                Assert.True(equipment != null, typeName);
                equipment.Y = 2.5;
                Assert.Equal(2.5, equipment.ManagedComponent3D.GetPropertyDouble("y"));
                Assert.Equal(2.5, equipment.Y);
            }

            IConveyor conveyor = project.Equipment.NewConveyor();
            conveyor.Height = 0.75;
            Assert.Equal(0.75, conveyor.ManagedComponent3D.GetPropertyDouble("height"));
            ICrossBeltSorter sorter = project.Equipment.NewCrossBeltSorter();
            sorter.IslandWidth = 0.9;
            Assert.Equal(0.9, sorter.ManagedComponent3D.GetPropertyDouble("islandWidth"));
        }

        [Fact]
        public void ProjectWithEquipment_SavedAndOpenedAgain_HasTheSameObjectsUnitAndProperties()
        {
            // In an imperial project distances are shown in feet; the engine keeps metres.
            ISym3Project project = Factory.CreateDesignerProject(DistanceUnit.Imperial);
            ((Sym3BaseProject)project).Init(false);
            ILayer layer = (ILayer)project.Layers.New("Conveyors");
            IBaseScript script = (IBaseScript)project.SimulationScripts.New("Startup");
            script.SourceCode = "function start() { return 1 < 2 && 'a' != \"b\"; }";
            IConveyor conveyor = project.Equipment.NewConveyor();
            conveyor.Name = "Infeed";
            conveyor.Length = 4.5;
            conveyor.Height = 0.8;
            conveyor.X = 10;
            conveyor.Layer = layer;
            ITiltTraySorter sorter = project.Equipment.NewTiltTraySorter();
            sorter.TrayWidth = 0.7;
            sorter.AddSection(12, 0, 0, 0);
            project.ClearedIdentifiedColor = (IResourceColor)project.Colors.New("Cleared");
            project.Equipment.NewLabel().Style = LabelStyle.SingleColorFont;
            // A new piece starts with its own values, a minimum below its maximum among them.
            Assert.Equal(2.5, project.Equipment.NewXRayMachine().MinScreeningTime);
            project.Equipment.NewDiverge();
            string file = Designer.TempFile(".s3d");
            try
            {
                project.SaveAs(file);
                Assert.Equal(ProjectModificationState.Unmodified, project.ModificationState);

                ISym3Project reopened = Designer.NewProject();
                List<string> errors = new List<string>();
                reopened.Open(file, null, ref errors);

                Assert.True(errors.Count == 0, string.Join("\n", errors));
                Assert.Equal(System.IO.Path.GetFileNameWithoutExtension(file), reopened.Name);
                Assert.Equal(DistanceUnit.Imperial, reopened.DistanceUnit);
                Assert.Equal(ProjectModificationState.Unmodified, reopened.ModificationState);
                Assert.Equal(script.SourceCode, ((IBaseScript)reopened.SimulationScripts.Get("Startup")).SourceCode);
                IConveyor conveyorAgain = reopened.Equipment.Conveyors.Single(c => c.Name == "Infeed");
                Assert.Same(reopened.Layers.Get("Conveyors"), conveyorAgain.Layer);
                Assert.Equal(4.5, conveyorAgain.Length, 6);
                Assert.Equal(0.8, conveyorAgain.Height, 6);
                Assert.Equal(10, conveyorAgain.X, 6);
                Assert.Equal(0.8 * 0.3048, conveyorAgain.ManagedComponent3D.GetPropertyDouble("height"), 6);
                ITiltTraySorter sorterAgain = reopened.Equipment.TiltTraySorters.Single();
                Assert.Equal(0.7, sorterAgain.TrayWidth, 6);
                Assert.Equal(12, sorterAgain.Length, 6);
                Assert.Same(reopened.Colors.Get("Cleared"), reopened.ClearedIdentifiedColor);
                Assert.Equal(LabelStyle.SingleColorFont, reopened.Equipment.Labels.Single().Style);
                Assert.Equal(2.5, reopened.Equipment.XRayMachines.Single().MinScreeningTime);
                IDiverge divergeAgain = reopened.Equipment.Diverges.Single();
                IPESensor decisionSensor = reopened.Equipment.PESensors.Single(s => s.Name == divergeAgain.Name + "_DecisionPE");
                Assert.Equal(decisionSensor.Identifier, divergeAgain.ManagedComponent3D.GetPropertyInt64("decisionPESensor"));
            }
            finally
            {
                File.Delete(file);
                Sym3DistanceUnit.UseImperialMeasurements = false;
            }
        }

        [Fact]
        public void ViewNeverOpened_SavedAndOpenedAgain_KeepsItsCamera()
        {
            ISym3Project project = Designer.NewProject();
            IView3D view = (IView3D)project.Views.New("Top");
            ((Camera)view.Camera).Distance = 42.5;
            string file = Designer.TempFile(".s3d");
            try
            {
                project.SaveAs(file);
                ISym3Project reopened = Designer.NewProject();
                List<string> errors = new List<string>();
                reopened.Open(file, null, ref errors);

                Assert.Equal(42.5, ((Camera)((IView3D)reopened.Views.Get("Top")).Camera).Distance);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void EquipmentNamedWithAnAmpersandQuotesAndBrackets_SavedAndOpenedAgain_KeepsItsName()
        {
            ISym3Project project = Designer.NewProject();
            string[] typeNames = { "OperatorGroup", "Path", "ShoeSorter", "PESensor", "Polyline", "PhysicsConveyor", "PhysicsPESensor", "PhysicsBasicShape", "ProductGenerator", "ProductSchedule", "Rack", "XRayMachine", "Label", "Conveyor", "Chute", "FreeRollerConveyor", "Merge", "Diverge", "Diverter", "HighSpeedDiverter", "CamPusher", "ATR", "BasicShape", "Composite", "ConveyorController", "DivertRule", "Grid", "EStop", "VerticalSorter" };
            foreach (string typeName in typeNames)
            {
                ((IBaseEquipment)project.Equipment.New(typeName)).Name = "Sort & \"Pack\" <" + typeName + ">";
            }
            string file = Designer.TempFile(".s3d");
            try
            {
                project.SaveAs(file);

                ISym3Project reopened = Designer.NewProject();
                List<string> errors = new List<string>();
                reopened.Open(file, null, ref errors);

                Assert.True(errors.Count == 0, string.Join("\n", errors));
                foreach (string typeName in typeNames)
                {
                    Assert.NotNull(reopened.Equipment.Get("Sort & \"Pack\" <" + typeName + ">"));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TwoConveyors_EndToStart_AreConnected()
        {
            ISym3Project project = Designer.NewProject();
            IConveyor first = project.Equipment.NewConveyor();
            first.Length = 3;
            IConveyor second = project.Equipment.NewConveyor();
            second.Length = 2;
            second.X = 3;
            IConveyor apart = project.Equipment.NewConveyor();
            apart.X = 20;

            project.ConnectEquipment();

            Assert.Same(second, first.ConnectionDestination);
            Assert.Same(first, second.ConnectionSource);
            Assert.Equal(3, second.ConnectionSourceDistance, 6);
            Assert.Null(second.ConnectionDestination);
            Assert.Null(apart.ConnectionSource);
        }

        [Fact]
        public void ProjectWithoutSimulationContext_SelectsEquipment()
        {
            ISym3Project project = Factory.CreateDesignerProject(DistanceUnit.Metric, false);
            ((Sym3BaseProject)project).Init(false);
            IConveyor conveyor = project.Equipment.NewConveyor();
            project.Equipment.Select(conveyor);
            Assert.True(conveyor.Selected);
        }

        [Fact]
        public void Connection_WrittenUnderACommaCulture_ReadsBackTheSameDistance()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                string xml = new Connection { Id = 42, Distance = 1.5 }.ToXmlString();
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Connection read = new Connection();
                read.FromXmlString(xml);
                Assert.Equal(1.5, read.Distance);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AConveyorEndingAtAMergesEntry_IsConnectedToTheMerge()
        {
            ISym3Project project = Designer.NewProject();
            IMerge merge = project.Equipment.NewMerge();
            merge.X = 20;
            IConveyor feed = project.Equipment.NewConveyor();
            feed.Length = 4;
            feed.X = 16;

            project.ConnectEquipment();

            Assert.Contains(feed.ConnectionDestination, ((IBaseEquipment)merge).Children);
        }
    
        [Fact]
        public void DivertRuleWithCondition_HandlerAndOperatorGroups_ScheduleWithPeriods()
        {
            ISym3Project project = Designer.NewProject();
            IConveyor lane = project.Equipment.NewConveyor();

            IDivertRule rule = project.Equipment.New("DivertRule") as IDivertRule;
            rule.NewCondition();
            List<IDivertRuleCondition> conditions = rule.Conditions;
            conditions[0].DestinationNumber1 = 4;
            conditions[0].Identified = 1;
            rule.Conditions = conditions;
            Assert.Equal(4, rule.Conditions.Single().DestinationNumber1);
            Assert.Equal(1, rule.Conditions.Single().Identified);

            IHandlerGroup handlers = project.Equipment.New("HandlerGroup") as IHandlerGroup;
            handlers.NoOfHandlers = 3;
            handlers.MoveFrom = new List<IBaseEquipment> { lane };
            handlers.Rule = rule;
            Assert.Equal(3, handlers.ManagedComponent3D.GetPropertyInteger("numberOfPersonnel"));
            Assert.Same(lane, handlers.MoveFrom.Single());
            Assert.Same(rule, handlers.Rule);

            IOperatorGroup operators = project.Equipment.New("OperatorGroup") as IOperatorGroup;
            operators.NoOfOperators = 2;
            operators.HandleFrom = new List<IBaseEquipment> { lane };
            Assert.Equal(2, operators.NoOfOperators);
            Assert.Same(lane, operators.HandleFrom.Single());

            string schedule = "<Component3D type=\"ProductSchedule\" name=\"Morning\"><SchedulePeriods>"
                + "<Item><StartTime>0</StartTime><EndTime>36000000000</EndTime><ProductInterval>20000000</ProductInterval></Item>"
                + "<Item><StartTime>36000000000</StartTime><EndTime>72000000000</EndTime><ProductInterval>10000000</ProductInterval></Item>"
                + "</SchedulePeriods><TotalProducts>500</TotalProducts></Component3D>";
            IProductSchedule productSchedule = project.Equipment.NewFromXml("ProductSchedule", schedule) as IProductSchedule;
            Assert.Equal(2, productSchedule.SchedulePeriods.Count);
            Assert.Equal(36000000000L, productSchedule.SchedulePeriods[1].StartTime);
            Assert.Equal(10000000L, productSchedule.SchedulePeriods[1].ProductInterval);
            Assert.Contains(productSchedule, project.Equipment.ProductSchedules);
        }

        [Fact]
        public void ProductShape_UsedByAProductGenerator_ThatGeneratesAProduct()
        {
            ISym3Project project = Designer.NewProject();
            string model = Designer.TempFile(".obj");
            File.WriteAllText(model, "o Box\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            try
            {
                IProductShape shape = project.ProductShapes.New("Box") as IProductShape;
                shape.SetModelFromFile(model, true);
                Assert.True(File.Exists(shape.ModelFile));
                Assert.Equal(".obj", shape.ModelExtension);
                Assert.Contains(shape, project.ProductShapes.Objects);

                IProductGenerator generator = project.Equipment.NewProductGenerator();
                generator.Shape = shape;
                generator.Length = 0.6;
                Assert.Same(shape, generator.Shape);
                Assert.Equal("Box", generator.ManagedComponent3D.GetPropertyString("shape"));
                Assert.Equal(0.6, generator.ManagedComponent3D.GetPropertyDouble("length"), 6);

                List<string> actions = new List<string>();
                generator.OnBeforeActionExecution += (sender, action, e) => { actions.Add((string)e); return true; };
                generator.ActionGenerateProduct();
                Assert.Equal(new[] { "Generate Product" }, actions);
            }
            finally
            {
                File.Delete(model);
            }
        }

        [Fact]
        public void EquipmentTemplate_MadeAndApplied_SetsAndFollowsItsValues()
        {
            ISym3Project project = Designer.NewOperatorProject();
            ITemplate template = project.Templates.NewEquipmentTemplate("Conveyor");
            ITemplateSetter height = template.NewSetter("Height", 0.9);
            template.NewSetter("ShowArrows", false);
            IConveyor conveyor = project.Equipment.NewConveyor();

            conveyor.Template = template;

            Assert.Same(template, conveyor.Template);
            Assert.Equal(0.9, conveyor.ManagedComponent3D.GetPropertyDouble("height"), 6);
            Assert.Equal(typeof(double), height.PropertyType);
            height.Value = 1.1;
            Assert.Equal(1.1, conveyor.Height, 6);
        }

        [Fact]
        public void CustomEquipmentTypes_FromABasicShapeAndFromAStandardType_MakePieces()
        {
            ISym3Project project = Designer.NewProject();
            string model = Designer.TempFile(".obj");
            File.WriteAllText(model, "o Lid\nv 0 0 1\nv 1 0 1\nv 0 1 1\nf 1 2 3\no Base\nv 0 0 0\nv 1 0 0\nv 0 1 0\nf 4 5 6\n");
            try
            {
                ITypeMyEquipmentFromShape shapeType = project.MyEquipmentTypes.NewFromShape(model, null, true);
                Assert.Equal(new[] { "Lid", "Base" }, shapeType.ModelParts.Select(p => p.PartName));
                IBaseEquipment box = project.Equipment.NewFromDefinition(shapeType, 1, 2, 0);
                Assert.IsAssignableFrom<IMyEquipmentInstanceFromShape>(box);
                Assert.Same(shapeType, box.TypeEquipment);
                Assert.True(box.IsMyEquipmentMaster);
                ReflectionSupport.SetPropertyValue(box, "LidVisible", false);
                Assert.Equal(new[] { false, true }, box.ManagedComponent3D.GetPropertyBoolArray("visualPartVisibilities"));

                ITypeMyEquipmentFromType conveyorType = project.MyEquipmentTypes.NewFromStandardType("Conveyor");
                IBaseEquipment special = project.Equipment.NewFromDefinition(conveyorType, 5, 0, 0);
                Assert.IsType<Conveyor>(special);
                Assert.Same(conveyorType, special.TypeEquipment);
                Assert.Equal(conveyorType.Name, special.TypeName);
                Assert.Equal(5, special.ManagedComponent3D.GetPropertyDouble("x"), 6);
            }
            finally
            {
                File.Delete(model);
            }
        }

        [Fact]
        public void CreateMacroOfACustomType_RunsForTheNewComponent()
        {
            ISym3Project project = Designer.NewProject();
            ITypeMyEquipmentFromType type = project.MyEquipmentTypes.NewFromStandardType("Conveyor");
            type.MacroOnCreate = "function OnCreate(component, type) { component.Alias = 'made by ' + type.Name; component.Height = 1.25; }";
            type.HasMacroOnCreate = true;

            IBaseEquipment piece = project.Equipment.NewFromDefinition(type, 0, 0, 0, null, null, true);

            Assert.Equal("made by " + type.Name, piece.Alias);
            Assert.Equal("made by " + type.Name, piece.ManagedComponent3D.GetPropertyString("alias"));
            Assert.Equal(1.25, piece.ManagedComponent3D.GetPropertyDouble("height"), 6);
        }

        [Fact]
        public void EquipmentPropertiesImportedFromCsv_BadLineReported()
        {
            ISym3Project project = Designer.NewProject();
            IConveyor first = project.Equipment.NewConveyor();
            IConveyor second = project.Equipment.NewConveyor();
            string file = Designer.TempFile(".csv");
            File.WriteAllLines(file, new[]
            {
                "Id,Name,Height,Width,LayerId",
                first.Id + ",Infeed,0.9,1.2,",
                "not-an-id,Lost,0.5,0.5,",
                second.Id + ",Outfeed,0.4,0.8,",
            });
            try
            {
                List<string> errors = new List<string>();
                project.ImportProperties(file, ref errors);

                Assert.Equal(new[] { "Line 2: ID is incorrect" }, errors);
                Assert.Equal("Infeed", first.Name);
                Assert.Equal(0.9, first.ManagedComponent3D.GetPropertyDouble("height"), 6);
                Assert.Equal(1.2, first.ManagedComponent3D.GetPropertyDouble("width"), 6);
                Assert.Equal("Outfeed", second.Name);
                Assert.Equal(0.4, second.Height, 6);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CamPusherWithoutSimulationContext_ConnectionsSet_AreWrittenToItsXml()
        {
            ISym3Project project = Factory.CreateDesignerProject(DistanceUnit.Metric, false);
            ((Sym3BaseProject)project).Init(false);
            IConveyor infeed = project.Equipment.NewConveyor();
            IConveyor outfeed = project.Equipment.NewConveyor();
            ICamPusher pusher = project.Equipment.NewCamPusher();
            pusher.ConnectionSource = infeed;
            pusher.ConnectionDestination = outfeed;

            IToolXmlToObjectHelper saved = new ToolXmlToObjectHelper(pusher.ToXmlString());
            Assert.Equal(infeed.Identifier, saved.GetLong("ConnectionSource"));
            Assert.Equal(outfeed.Identifier, saved.GetLong("ConnectionDestination"));
        }

        [Fact]
        public void PathSection_WrittenAsFileXml_ReadsBackItsNameLinksAndPoints()
        {
            PathSection section = new PathSection { Name = "Bend", PreviousSection = "Infeed", NextSection = "Outfeed" };
            section.AddPoint(1.5, 2, 0, 0.25);

            PathSection read = new PathSection();
            read.FromFileXmlString(section.ToFileXmlString());

            Assert.Equal("Bend", read.Name);
            Assert.Equal("Infeed", read.PreviousSection);
            Assert.Equal("Outfeed", read.NextSection);
            Assert.Equal(1.5, read.Points.Single().X, 6);
            Assert.Equal(0.25, read.Points.Single().Bulge, 6);
        }

        [Fact]
        public void SavedValuesCheckedAgainstEachOther_ReadBelowTheDefaults_AreTaken()
        {
            ISym3Project project = Designer.NewProject();
            IProductSchedule schedule = project.Equipment.New("ProductSchedule") as IProductSchedule;
            schedule.CompareFromXmlString("<Component3D><MinProductLength>0.1</MinProductLength><MaxProductLength>0.3</MaxProductLength>"
                + "<MinProductWidth>0.1</MinProductWidth><MaxProductWidth>0.2</MaxProductWidth>"
                + "<MinProductHeight>0.05</MinProductHeight><MaxProductHeight>0.1</MaxProductHeight>"
                + "<MinLateralOffset>-0.2</MinLateralOffset><MaxLateralOffset>-0.1</MaxLateralOffset></Component3D>");
            ProductSchedule read = (ProductSchedule)schedule;
            Assert.Equal(new[] { 0.1, 0.3, 0.1, 0.2, 0.05, 0.1, -0.2, -0.1 }, new[] { read.MinProductLength, read.MaxProductLength, read.MinProductWidth, read.MaxProductWidth,
                read.MinProductHeight, read.MaxProductHeight, read.MinLateralOffset, read.MaxLateralOffset }.Select(v => Math.Round(v, 6)));

            // A gap that fits the saved 5 by 5 cells, though not the 25 by 25 of a new rack.
            IRack rack = project.Equipment.New("Rack") as IRack;
            rack.CompareFromXmlString("<Component3D><Length>10</Length><Height>10</Height><CellGap>0.5</CellGap><NumCellH>5</NumCellH><NumCellV>5</NumCellV></Component3D>");
            Assert.Equal(0.5, rack.CellGap, 6);
            Assert.Equal(5, rack.NumCellH);
        }

        [Fact]
        public void DiverterLeftArmDeployed_UndoneAndRedone_RightArmStaysRetracted()
        {
            ISym3Project project = Designer.NewProject();
            IDiverter diverter = project.Equipment.New("Diverter") as IDiverter;
            FENRATRA.Undo.UndoRedo undo = new FENRATRA.Undo.UndoRedo(project) { Enabled = true };
            BaseObject edited = (BaseObject)diverter;
            undo.ObjectEditBefore(diverter.Id, "DeployLeft", edited.MakeUndoableEdit("DeployLeft", false));
            diverter.DeployLeft = true;
            undo.ObjectEditAfter(diverter.Id, "DeployLeft", edited.MakeUndoableEdit("DeployLeft", true));
            undo.Commit("Deploy left arm");

            undo.Undo();
            Assert.False(diverter.DeployLeft);
            Assert.False(diverter.DeployRight);
            undo.Redo();
            Assert.True(diverter.DeployLeft);
            Assert.False(diverter.DeployRight);
        }

        [Fact]
        public void PhysicsConveyorInAnImperialProject_GivesItsCurrentSpeedInFeet()
        {
            ISym3Project project = Factory.CreateDesignerProject(DistanceUnit.Imperial);
            ((Sym3BaseProject)project).Init(false);
            try
            {
                IPhysicsConveyor conveyor = project.Equipment.New("PhysicsConveyor") as IPhysicsConveyor;
                // As the engine reports the speed while the simulation runs, in metres per second.
                conveyor.ManagedComponent3D.SetPropertyDouble("reportCurrentSpeed", 1.25);

                Assert.Equal(1.25 / 0.3048, ((PhysicsConveyor)conveyor).CurrentSpeed, 6);
            }
            finally
            {
                Sym3DistanceUnit.UseImperialMeasurements = false;
            }
        }

        [Fact]
        public void ChuteAndShoeSorter_SensorListLoadedTwice_KeepTheirSensors()
        {
            ISym3Project project = Designer.NewProject();
            string xml = "<Component3D><PESensors><Item><PESensorId>7</PESensorId><Distance>0.5</Distance></Item></PESensors></Component3D>";
            Chute chute = (Chute)project.Equipment.New("Chute");
            ShoeSorter sorter = (ShoeSorter)project.Equipment.New("ShoeSorter");

            // As a custom type's changed settings are applied to its instances, once and again.
            chute.CompareFromXmlString(xml);
            chute.CompareFromXmlString(xml);
            sorter.CompareFromXmlString(xml);
            sorter.CompareFromXmlString(xml);

            Assert.Equal(new Dictionary<long, double> { { 7, 0.5 } }, chute.PESensorIds);
            Assert.Equal(new Dictionary<long, double> { { 7, 0.5 } }, sorter.PESensorIds);
        }
}
}
