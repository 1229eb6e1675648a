/*
 * Classifies the device as high performance when its lowercased GPU name starts with any prefix in
 * a fixed list that the static constructor builds once. Because matching is by prefix, an entry
 * such as "Adreno 3" covers every name beginning with those characters, such as "Adreno 330".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenlera
{
    public static class DevicePerformanceHelper
    {
        /// <summary>
        /// Entries keep their display case and are lowercased at comparison time; an empty entry is
        /// skipped, since an empty prefix would match every name.
        /// </summary>
        private static readonly List<string> highPerformanceGPUList;

        static DevicePerformanceHelper()
        {
            highPerformanceGPUList = new List<string>();

            highPerformanceGPUList.Add("Adreno 22");
            highPerformanceGPUList.Add("Adreno 3");
            highPerformanceGPUList.Add("Adreno 4");
            highPerformanceGPUList.Add("Mali 3");
            highPerformanceGPUList.Add("Mali 4");
            highPerformanceGPUList.Add("Mali-T");
            highPerformanceGPUList.Add("PowerVR SGX 554");
            highPerformanceGPUList.Add("PowerVR SGX 544");
            highPerformanceGPUList.Add("PowerVR SGX 545");
            highPerformanceGPUList.Add("PowerVR G");
            highPerformanceGPUList.Add("Adreno 5");
            highPerformanceGPUList.Add("Tegra 3");
            highPerformanceGPUList.Add("Tegra 4");
            highPerformanceGPUList.Add("Tegra K1");
            highPerformanceGPUList.Add("Tegra X");
        }

        /// <summary>
        /// Returns whether or not the UI is performance intensive on this device based on
        /// a list of known GPU name prefixes.
        /// </summary>
        public static bool IsHighPerformanceDevice()
        {
			
			bool isIntensive = false;
			string deviceGPU = SystemInfo.graphicsDeviceName.ToLower();

			Debug.Log("GPU: " + deviceGPU);

			// The loop does not stop at the first match; the result is the same, and the remaining
			// prefixes are still checked.
			foreach (string gpu in highPerformanceGPUList)
			{
				if (gpu.Length > 0 && deviceGPU.StartsWith (gpu.ToLower ())) 
				{
					isIntensive = true;
				}
			}

            return isIntensive;
        }
    }
}
