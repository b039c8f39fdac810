using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CanApp.Tests
{
    /// <summary>
    /// Runs the ELM327 stand-in (stubs/build/elm327) on a port of its own, answering from a copy
    /// of stubs/ecu/vehicle.txt, or another serial stand-in with its file (the GPS receiver and its
    /// track). Opening the port needs stubs/build/libptyioctl.so preloaded.
    /// </summary>
    public sealed class SerialStandIn : IDisposable
    {
        private static int next = new Random().Next(20, 60);
        private readonly Process process;
        public readonly string port;
        public readonly string ecuFile;

        public static string repo()
        {
            return Path.GetDirectoryName(TestData.appData());
        }

        public SerialStandIn(string program = "elm327", string file = "stubs/ecu/vehicle.txt")
        {
            port = "/dev/ttyUSB" + Interlocked.Increment(ref next);
            ecuFile = Path.GetTempFileName();
            File.Copy(Path.Combine(repo(), file), ecuFile, true);
            process = Process.Start(new ProcessStartInfo(Path.Combine(repo(), "stubs/build/" + program), "-l " + port + " -f " + ecuFile)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            File.Delete(port);
        }
    }
}
