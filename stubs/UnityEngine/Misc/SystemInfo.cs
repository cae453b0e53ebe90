// Stand-in for UnityEngine.SystemInfo: describes the machine the game runs on. This host has no
// graphics device, so the graphics values are those of Unity's null device.
using System;
using System.IO;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Direct3D11 = 2,
        Null = 4,
        OpenGLES2 = 8,
        OpenGLES3 = 11,
        Metal = 16,
        OpenGLCore = 17,
        Direct3D12 = 18,
        Vulkan = 21
    }
}

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static int s_ProcessorFrequency = -1;

        // Physical memory in megabytes.
        public static int systemMemorySize
        {
            // Unity reports installed physical memory, but this stub reports the memory the .NET
            // garbage collector may use, which a container or heap limit can make smaller.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        // In MHz, read from the kernel's CPU list; 0 when it does not say.
        public static int processorFrequency
        {
            get
            {
                if (s_ProcessorFrequency < 0)
                {
                    s_ProcessorFrequency = ReadProcessorFrequency();
                }
                return s_ProcessorFrequency;
            }
        }

        private static int ReadProcessorFrequency()
        {
            try
            {
                if (File.Exists("/proc/cpuinfo"))
                {
                    foreach (string line in File.ReadLines("/proc/cpuinfo"))
                    {
                        if (line.StartsWith("cpu MHz", StringComparison.Ordinal))
                        {
                            string number = line.Substring(line.IndexOf(':') + 1).Trim();
                            double mhz;
                            if (double.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out mhz))
                            {
                                return (int)Math.Round(mhz);
                            }
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return 0;
        }

        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
    }
}
