using System;
using System.Runtime.InteropServices;

namespace DynamicApiLoading.Api
{
    /// <summary>
    /// Loads a driver library at run time and finds its functions (kernel32's LoadLibrary,
    /// GetProcAddress and FreeLibrary).
    /// </summary>
    public static class NativeLibrary
    {
        [DllImport("kernel32", EntryPoint = "LoadLibraryA", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("kernel32", EntryPoint = "FreeLibrary", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr module);

        /// <summary>The library's handle; a library that can't be loaded throws DllNotFoundException.</summary>
        public static IntPtr load(string fileName)
        {
            IntPtr module = LoadLibrary(fileName);
            if (module == IntPtr.Zero)
                throw new DllNotFoundException("Unable to load '" + fileName + "' (error " + Marshal.GetLastWin32Error() + ")");
            return module;
        }

        /// <summary>The library's function as a delegate of type T; a missing one throws DllNotFoundException.</summary>
        public static T function<T>(IntPtr module, string name) where T : class
        {
            IntPtr address = GetProcAddress(module, name);
            if (address == IntPtr.Zero)
                throw new DllNotFoundException("The driver has no function '" + name + "'");
            return Marshal.GetDelegateForFunctionPointer(address, typeof(T)) as T;
        }

        public static void free(IntPtr module)
        {
            FreeLibrary(module);
        }
    }
}
