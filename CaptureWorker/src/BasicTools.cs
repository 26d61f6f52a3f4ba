using System;
using System.Collections.Generic;
using System.Linq;

namespace DirectShowLib.Utils
{
    /// <summary>
    /// Finds DirectShow filters by their friendly name within a filter category.
    /// </summary>
    public static class BasicTools
    {
        /// <summary>
        /// Binds the first device or compressor of the category with this name to a new filter, or
        /// returns null when there is none.
        /// </summary>
        public static IBaseFilter CreateFilter(Guid category, string friendlyName)
        {
            foreach (var device in DsDevice.GetDevicesOfCat(category))
            {
                if (device.Name == friendlyName)
                {
                    object filter;
                    var iid = typeof(IBaseFilter).GUID;
                    device.Mon.BindToObject(null, null, ref iid, out filter);
                    return (IBaseFilter)filter;
                }
            }

            return null;
        }

        public static List<string> GetVideoCompressors()
        {
            return DsDevice.GetDevicesOfCat(FilterCategory.VideoCompressorCategory).Select(d => d.Name).ToList();
        }

        public static List<string> GetAudioCompressors()
        {
            return DsDevice.GetDevicesOfCat(FilterCategory.AudioCompressorCategory).Select(d => d.Name).ToList();
        }
    }
}
