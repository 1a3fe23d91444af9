using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.TourControl;
using Xunit;

namespace FENRATRA.Tests.Tours
{
    public class TourManagerTests
    {
        /// <summary>A player that records what the tour manager asks of it.</summary>
        class TestPlayer : ITourPlayer
        {
            public DateTime ReplayTime;
            public List<ViewData> ViewPoints = new List<ViewData>();
            public List<TourStateChange> States = new List<TourStateChange>();
            public int Frames;

            public void OnTourChange(string tourXml) { }
            public DateTime OnTourGetCurrentReplayTime() { return ReplayTime; }
            public void OnTourSetCurrentReplayTime(DateTime startTime, bool play) { ReplayTime = startTime; }
            public ViewData OnTourGetCurrentViewPoint() { return new ViewData(); }
            public void OnTourSetCurrentViewPoint(ViewData vd) { ViewPoints.Add(vd); }
            public void OnTourStateChange(TourStateChange stateChange) { States.Add(stateChange); }
            public void OnTourRequestRenderFrame() { Frames++; }
        }

        static readonly DateTime T0 = new DateTime(2020, 5, 1, 10, 0, 0);

        static ViewData View(double angle)
        {
            var layer = new MLayerTransformation { LayerId = 7, XOffset = 2.5 };
            return new ViewData(angle, 1, 2, 3, 1, 1, 1, 10, 20, 30, 50, 1, new List<MLayerTransformation> { layer }, new List<uint> { 7 });
        }

        /// <summary>A tour with waypoints at 0 s, 2 s and 4 s (default dwell).</summary>
        static TourManager ThreeStopTour(ITourPlayer player, out Tour tour)
        {
            var manager = new TourManager(player);
            tour = manager.AddTour(T0);
            for (int i = 0; i < 3; i++)
                tour.Children.Add(new TourWaypoint(tour, View(i * 10), T0.AddSeconds(2 * i)));
            return manager;
        }

        [Fact]
        public void TourIsSavedAndReadBack()
        {
            Tour tour;
            var manager = ThreeStopTour(null, out tour);
            manager.AddTour(T0);
            tour.Children[1].Children[0].Value = "5";

            var read = TourManager.FromXmlString(null, manager.ToXmlString());

            Assert.Equal(new[] { "Tour1", "Tour2" }, new[] { read.Tours[0].Name, read.Tours[1].Name });
            Tour back = read.FindTour("Tour1");
            Assert.Equal(3, back.Children.Count);
            TourWaypoint wp = back.Children[1];
            Assert.Same(back, wp.Parent);
            Assert.Same(wp, wp.Children[0].Parent);
            Assert.Equal(1, wp.Children.Count);
            Assert.Equal(5, wp.DwellTimeSeconds);
            Assert.Equal(T0.AddSeconds(2), wp.StartTime);
            Assert.Equal(10, wp.ViewData.angle);
            Assert.Equal(30, wp.ViewData.translateZ);
            Assert.Equal(new List<uint> { 7 }, wp.ViewData.layers);
            Assert.Equal(2.5, wp.ViewData.layerTransforms[0].XOffset);
        }

        [Fact]
        public void UnreadableXmlGivesNoTours()
        {
            Assert.Empty(TourManager.FromXmlString(null, "<TourManager><Tours>").Tours);
        }

        [Fact]
        public void TourRunFrameByFrameSetsEachWaypointOnThePlayer()
        {
            var player = new TestPlayer();
            Tour tour;
            var manager = ThreeStopTour(player, out tour);

            manager.StartTourAndRender(tour, 500);
            Assert.Equal(T0, player.ReplayTime);
            int steps = 0;
            while (manager.AdvanceTourByTimePeriodAndRender() && steps < 100)
                steps++;

            // The first view is set by the player itself before the run; each later waypoint by the tour.
            Assert.Equal(new[] { tour.Children[1].ViewData, tour.Children[2].ViewData }, player.ViewPoints.ToArray());
            Assert.Equal(8, steps);
            Assert.Equal(steps, player.Frames);
            Assert.Equal(T0.AddSeconds(4), player.ReplayTime);
            Assert.Equal(new[] { TourStateChange.TourStarted, TourStateChange.TourFinished }, player.States.ToArray());
            Assert.False(manager.TourIsRunning);
        }

        [Fact]
        public void DwellTimeHoldsTheWaypointAndCountsInProgress()
        {
            var player = new TestPlayer();
            Tour tour;
            var manager = ThreeStopTour(player, out tour);
            tour.Children[0].Children[0].Value = "1";

            manager.StartTourAndRender(tour, 500);
            manager.AdvanceTourByTimePeriodAndRender();
            // Duration 1 s (dwell) + 2 s + 0 s; half a second in.
            Assert.Equal(0.5 / 3, manager.GetRunningTourProgress(), 6);
            manager.AdvanceTourByTimePeriodAndRender();
            // The dwell ended at 1 s: the replay jumps to the next waypoint's time.
            Assert.Equal(T0.AddSeconds(2), player.ReplayTime);
            Assert.Same(tour.Children[1], manager.GetCurrentWayPoint());
        }
    }
}
