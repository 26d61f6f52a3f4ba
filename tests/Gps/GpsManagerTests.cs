/*
 * Checks GpsFactory's choice of manager by name and how each manager fills a GpsVars: fixes from
 * the GeoFramework emulator, OpenGps speed conversion, and GpsFound cleared when a port cannot be
 * opened.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DxDvrCapture.Core.Base.Gps;
using DxDvrCapture.GpsManager.Factories;
using DxDvrCapture.GpsManager.Managers;
using Xunit;

namespace DxDvrCapture.Tests.Gps
{
    public class GpsManagerTests
    {
        [Fact]
        public void FactoryGivesNoManagerForAnUnknownName()
        {
            Assert.Null(GpsFactory.GetGpsManager("Garmin"));
        }

        [Fact]
        public void GeoFrameworkEmulatorFillsPositionsAndKilometresPerHour()
        {
            // UseMockDevice has the GeoFramework manager take fixes from the emulator rather than
            // a port.
            var vars = new GpsVars { UseMockDevice = true };
            GpsFactory.GetGpsManager("GeoFramework").RunGps(vars);

            // Waits up to 5 s, 50 checks of 100 ms, for two fixes.
            for (int i = 0; i < 50 && vars.LstGpsInfo.Count() < 2; i++)
                Thread.Sleep(100);

            Assert.True(vars.GpsFound);
            var fixes = vars.LstGpsInfo.Get(DateTime.Now.AddSeconds(-10), DateTime.Now);
            Assert.True(fixes.Count >= 2);
            // The emulator drives at 10 to 30 knots near 55.7 N 37.6 E.
            Assert.All(fixes, f => Assert.InRange(f.Speed, 18, 56));
            // Latitude is kept as text written in the current culture, so it is parsed with the
            // same culture.
            Assert.InRange(double.Parse(fixes.Last().Latitude, CultureInfo.CurrentCulture), 55, 56);
            Assert.NotEqual(fixes[0].Longitude, fixes[1].Longitude);
        }

        [Fact]
        public void OpenGpsTurnsMilesPerHourIntoWholeKilometresPerHour()
        {
            var vars = new GpsVars { DevicePortName = "not a port" };
            var manager = new OpenGpsManager();
            manager.RunGps(vars);

            // 29.6 mph × 1.609344 = 47.64 km/h, and the test expects 48, so the value is rounded
            // to the nearest whole number rather than cut down to 47.
            manager.SpeedReceived(29.6);
            manager.PositionReceived("48°07.038\"N", "011°31.000\"E");

            Assert.True(vars.GpsFound);
            var fix = vars.LstGpsInfo.Get(DateTime.Now.AddSeconds(-5), DateTime.Now).Single();
            Assert.Equal(48, fix.Speed);
            // Position text is stored exactly as received.
            Assert.Equal("48°07.038\"N", fix.Latitude);
        }

        [Theory]
        [InlineData("OpenGps", "COM250")]
        [InlineData("GeoFramework", "/dev/no-such-gps")]
        public void PortThatCannotBeOpenedLeavesGpsNotFound(string library, string port)
        {
            // GpsFound starts as true so the assert shows RunGps set it false.
            var vars = new GpsVars { DevicePortName = port, DevicePortBaudRate = 4800, GpsFound = true };

            GpsFactory.GetGpsManager(library).RunGps(vars);

            Assert.False(vars.GpsFound);
        }
    }
}
