// Test fixture: starts the hospital server stand-in (stubs/HospitalServer) on a free local port
// with a fresh data folder, points Comm.DocServComm at it, and stops it on Dispose.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NurEmrMaintain.Tests
{
    /// <summary>
    /// Starts the HospitalServer stub as a child dotnet process on a free loopback port with its
    /// own temporary data folder, blocks until the service answers a WSDL request, and then points
    /// Comm.DocServComm.Url at it so the program's server calls reach it. The constructor builds
    /// the stub only when its Debug output dll is absent, so an existing build is reused as it is.
    /// Output and error lines from the server go into one buffer under a lock, and that buffer is
    /// shown only when startup fails. Dispose kills the process and deletes the data folder. The
    /// startup failure path also calls Dispose, so it has to cope with a half-started state.
    /// </summary>
    public class HospitalServerFixture : IDisposable
    {
        private Process server;
        /// <summary>
        /// Two event threads fill this buffer, one for stdout and one for stderr, so every access
        /// to it takes a lock on it.
        /// </summary>
        private readonly StringBuilder output = new StringBuilder();

        /// <summary>The service URL, e.g. http://127.0.0.1:40123/DocServComm.asmx.</summary>
        public string Url { get; private set; }

        /// <summary>The server's data folder (one JSON file per kind of data).</summary>
        public string DataFolder { get; private set; }

        public HospitalServerFixture()
        {
            // FindRepoRoot throws when no solution file sits above the test assembly, so the
            // fixture cannot start outside the repository layout.
            string root = FindRepoRoot();
            string project = Path.Combine(root, "stubs", "HospitalServer");
            string dll = Path.Combine(project, "bin", "Debug", "net10.0", "HospitalServer.dll");
            if (!File.Exists(dll))
            {
                // Run throws on a non-zero exit code, so a failed build ends the constructor
                // before any port or folder is made.
                Run("build \"" + project + "\"", root);
            }

            int port = FreePort();
            // A GUID-named folder in the temp path gives each fixture instance empty data, so
            // separate runs never see each other's stored files.
            DataFolder = Path.Combine(Path.GetTempPath(), "HospitalServer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            string baseUrl = "http://127.0.0.1:" + port;
            Url = baseUrl + "/DocServComm.asmx";

            // The dll and data folder paths are quoted because the repository or temp path may
            // contain spaces.
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + dll + "\" --urls " + baseUrl + " --DataFolder \"" + DataFolder + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.WorkingDirectory = root;
            server = new Process();
            server.StartInfo = psi;
            // e.Data is null when a stream closes, and AppendLine then adds just an empty line.
            server.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            server.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            server.Start();
            // Asynchronous reading must begin after Start, and it keeps the redirected pipes
            // drained while the server runs.
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();

            WaitUntilAnswering();
            // The URL is set only after the server has answered, so the program's calls never go
            // to a port that is not yet listening.
            NurEmrMaintain.Comm.DocServComm.Url = Url;
            // Mono's file dialog starts on Desktop when its last folder is gone, and then refuses
            // every file name unless that folder exists.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        }

        private void WaitUntilAnswering()
        {
            // The loop polls for up to 60 seconds, and each attempt is bounded by a 2-second
            // request timeout plus a 200 ms pause.
            DateTime until = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < until)
            {
                // A process that has exited will never answer, so the loop stops early and falls
                // through to the failure report.
                if (server.HasExited)
                {
                    break;
                }
                try
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url + "?wsdl");
                    req.Timeout = 2000;
                    using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                    {
                        // A status other than OK that does not throw leads to another attempt
                        // after the pause.
                        if (resp.StatusCode == HttpStatusCode.OK)
                        {
                            return;
                        }
                    }
                }
                catch (WebException)
                {
                }
                Thread.Sleep(200);
            }
            string log;
            // The buffer is copied under the lock because the event handlers may still be writing
            // to it.
            lock (output) log = output.ToString();
            // A constructor that throws leaves no object for the test framework to dispose, so
            // cleanup runs here before the throw.
            Dispose();
            throw new InvalidOperationException("HospitalServer did not answer at " + Url + ":\n" + log);
        }

        private static string FindRepoRoot()
        {
            // The search walks up from the test assembly's folder, and GetDirectoryName returns
            // null at the filesystem root, which ends the loop.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null)
            {
                if (File.Exists(Path.Combine(dir, "NurEmrMaintain.sln")))
                {
                    return dir;
                }
                dir = Path.GetDirectoryName(dir);
            }
            throw new InvalidOperationException("NurEmrMaintain.sln not found above the test assembly");
        }

        private static int FreePort()
        {
            // Port 0 asks the OS for any unused loopback port, and stopping the listener frees
            // that number for the server to bind.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static void Run(string args, string dir)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", args);
            psi.UseShellExecute = false;
            psi.WorkingDirectory = dir;
            // Output is not redirected here, so the build's messages go to the test runner's own
            // console.
            using (Process p = Process.Start(psi))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException("dotnet " + args + " failed with exit code " + p.ExitCode);
                }
            }
        }

        public void Dispose()
        {
            if (server != null)
            {
                try
                {
                    // HasExited and Kill can throw InvalidOperationException when no live process
                    // is attached, and that exception is swallowed so cleanup goes on.
                    if (!server.HasExited)
                    {
                        server.Kill();
                        // The wait of up to 10 seconds lets the process release its files before
                        // the data folder is deleted below.
                        server.WaitForExit(10000);
                    }
                }
                catch (InvalidOperationException)
                {
                }
                server.Dispose();
                // Clearing the field makes a second Dispose call skip the process part.
                server = null;
            }
            try
            {
                if (DataFolder != null && Directory.Exists(DataFolder))
                {
                    // An IOException from a file still in use is swallowed, and the folder then
                    // stays behind in the temp path.
                    Directory.Delete(DataFolder, true);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
