/*
 * Looks up a GPS manager by name in a Windsor container configured from the Gps.xml file, so the
 * GPS backend in use is chosen by configuration.
 */
using System;
using Castle.Windsor;
using Castle.Windsor.Configuration.Interpreters;
using DxDvrCapture.GpsManager.Interfaces;
using log4net;

namespace DxDvrCapture.GpsManager.Factories
{
    public static class GpsFactory
    {
        private static readonly WindsorContainer m_Container = new WindsorContainer(new XmlInterpreter("Gps.xml"));

        public static readonly ILog LogManual = LogManager.GetLogger("Logger");

        public static IGpsManager GetGpsManager(string gpsLibraryName)
        {
            try
            {
                // The name must match a component id in Gps.xml. Any resolve failure is logged as
                // fatal and null is returned, so callers must check the result.
                return m_Container.Resolve<IGpsManager>(gpsLibraryName);
            }
            catch (Exception ex)
            {
                LogManual.Fatal("Loading GPS library failed.");
                LogManual.Fatal(ex);
            }

            return null;
        }

    }
}
