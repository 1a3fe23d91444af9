using System;
using System.Collections.Generic;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Interop;
using NativeEngine;
using Xunit;

namespace FENRATRA.Tests.Interop
{
    public class InteropTests : IDisposable
    {
        private readonly ISimulationContext context = EngineFactory.CreateSimulationContext(0, "", 1, ".sym3", "", 0, true);

        public void Dispose() => EngineFactory.DestroySimulationContext(context);

        [Fact]
        public void ComponentKeepsTypedPropertiesAndPosition()
        {
            long id = context.FutureObserver.CreateComponent(true, "Conveyor", 1.5, -2, 0, -1);
            IMComponent3D component = context.FutureObserver.GetComponent(id);
            component.SetPropertyDouble("length", 2.25);
            component.SetPropertyBoolean("running", true);
            component.Name = "C1";

            IMComponent3D again = context.FutureObserver.GetComponent("C1");
            Assert.Equal(id, again.ID);
            Assert.Equal("Conveyor", again.TypeName);
            Assert.Equal(2.25, again.GetPropertyDouble("length"));
            Assert.True(again.GetPropertyBoolean("running"));
            Assert.Equal(-2, again.GetPropertyDouble("y"));
            Assert.Equal(-1, again.GetPropertyInteger("never set"));
        }

        [Fact]
        public void CollectionPropertyReadsBackItsItems()
        {
            IMComponent3D component = context.FutureObserver.GetComponent(context.FutureObserver.CreateComponent(true, "Conveyor"));
            component.SetPropertyCollection("unitList_1", new List<object> { 7, null, 12 }, true);

            Assert.Equal(new[] { "7", "12" }, component.GetPropertyCollection("unitList_1", true));
            Assert.Equal(2, component.GetCollectionCount("unitList_1"));
        }

        [Fact]
        public void Int64PropertyNeverSetReadsAsNoIdentifier()
        {
            IMComponent3D component = context.FutureObserver.GetComponent(context.FutureObserver.CreateComponent(true, "Conveyor"));
            Assert.Equal(0L, component.GetPropertyInt64("upstreamConnection"));
        }

        [Fact]
        public void DictionaryPropertyKeepsCommasInsideItsItems()
        {
            IMComponent3D component = context.FutureObserver.GetComponent(context.FutureObserver.CreateComponent(true, "Conveyor"));
            component.SetPropertyDictionary("zones", new Dictionary<object, object> { { "Line 1, Zone A", 3 }, { "Line 2", 4 } }, true, true);

            Assert.Equal(new[] { "<zones>Line 1, Zone A</zones><zones>3</zones>", "<zones>Line 2</zones><zones>4</zones>" },
                component.GetPropertyDictionary("zones", true, true));
        }

        [Fact]
        public void ViewDataGoesToTheViewCameraAndViewsAreDestroyed()
        {
            IView3DData data = EngineFactory.CreateViewData();
            Assert.Equal(50, data.Distance);
            data.Distance = 30;
            data.RotateZ = 0.5;

            IMView3D view = context.Renderer.AddView(context.FutureObserver, IntPtr.Zero, View3DType.Default, "Top");
            IMView3D other = context.Renderer.AddView(context.FutureObserver, IntPtr.Zero, View3DType.Default, "Side");
            view.Matrix = data;
            data.Distance = 99;
            view.ZoomIn();
            Assert.Equal(20, view.Matrix.Distance);
            Assert.Equal(0.5, view.Matrix.RotateZ);
            Assert.Equal(50, other.Matrix.Distance);
            Assert.False(view.IsSameAs(other));

            context.Renderer.RemoveView(view);
            ((IDisposable)other).Dispose();
            Assert.True(view.IsSameAs(other));
            ((IDisposable)data).Dispose();
        }

        [Fact]
        public void PingReportsFailureOnceThenDropsItsHandlers()
        {
            List<bool> results = new List<bool>();
            context.PLCDeviceManager.CreatePLC("plc1");
            context.PLCDeviceManager.OnPingMessageTestComplete += (message, success) => results.Add(success);

            context.PLCDeviceManager.PingPLCWithMessage("plc1");
            context.PLCDeviceManager.PingPLCWithMessage("plc1");

            Assert.Equal(new[] { false }, results);
        }
    }
}
