/*
 * Describes one stream format by its index, name and format string.
 */
using System;

namespace DxDvrCapture.Core.Classes
{
    public class StreamFormatInfo
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Format { get; set; }
    }
}
