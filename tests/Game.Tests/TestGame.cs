using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One engine per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The game as the host joins it, for one test (TestGame.Play): a fresh server stand-in on a
    /// free loopback port (or none), PlayerPrefs in a temp folder, the host's scene contents,
    /// scene 0 loaded. Frames are stepped without waiting.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        const string KEPT_DATA = "GAME_TESTS_KEPT_DATA";
        readonly string dataPath = Environment.GetEnvironmentVariable(KEPT_DATA) ?? NewDataPath();
        readonly StringBuilder log = new StringBuilder();

        /// <summary>
        /// The running server's address, or null while none runs.
        /// </summary>
        public string ServerAddress { get; private set; }

        public TestGame(bool startServer = true)
        {
            EngineHost.Reset();
            Directory.CreateDirectory(dataPath);
            EngineHost.DataPath = dataPath;
            EngineHost.Output = delegate (string line) { lock (log) log.AppendLine(line); };
            if (startServer)
                StartServer();
            else
                Environment.SetEnvironmentVariable("GAME_SERVER_ADDRESS", ClosedAddress());
            Scenes.Register();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Starts the server stand-in and points the game at it.
        /// </summary>
        public string StartServer()
        {
            ServerAddress = ServerHost.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("GAME_SERVER_ADDRESS", ServerAddress);
            return ServerAddress;
        }

        /// <summary>
        /// Everything the game logged so far.
        /// </summary>
        public string Log
        {
            get { lock (log) return log.ToString(); }
        }

        /// <summary>
        /// Steps frames until condition holds; false when maxSeconds of real time pass first
        /// (answers from the server come in real time).
        /// </summary>
        public bool RunUntil(Func<bool> condition, float maxSeconds = 10f)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > maxSeconds)
                    return false;
                EngineHost.Frame();
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>
        /// Steps frames for that much game time.
        /// </summary>
        public void Run(float seconds)
        {
            EngineHost.Run(seconds);
        }

        /// <summary>
        /// The active object at PATH ("A/B/C", as GameObject.Find), or null.
        /// </summary>
        public static GameObject Find(string path)
        {
            return GameObject.Find(path);
        }

        /// <summary>
        /// The text shown at PATH, or null when nothing active shows one there.
        /// </summary>
        public static string TextAt(string path)
        {
            GameObject go = Find(path);
            Text text = go != null ? go.GetComponent<Text>() : null;
            return text != null && text.enabled ? text.text : null;
        }

        /// <summary>
        /// The host's "click PATH": the interactable Button there raises onClick (throws otherwise).
        /// </summary>
        public static void Click(string path)
        {
            Program.Click(path);
        }

        /// <summary>
        /// The host's "screen": the active UI, one line each.
        /// </summary>
        public static string Screen()
        {
            return Program.Screen();
        }

        public void Dispose()
        {
            // As the app quits: the live connection is closed, so it reports nothing to the next test.
            EngineHost.Quit();
            EngineHost.Reset();
            ServerHost.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_ADDRESS", null);
            if (Environment.GetEnvironmentVariable(KEPT_DATA) == null)
                DeleteData(dataPath);
        }

        static string NewDataPath()
        {
            return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        static void DeleteData(string path)
        {
            try { Directory.Delete(path, true); } catch (IOException) { }
        }

        /// <summary>
        /// A loopback address where nothing listens.
        /// </summary>
        static string ClosedAddress()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>
        /// Runs body on a fresh load of the game, its stand-ins and the server stand-in (every
        /// static as in a new process), with a TestGame made for it. body may not capture
        /// variables.
        /// </summary>
        public static void Play(Action<TestGame> body)
        {
            Play(true, body);
        }

        /// <summary>
        /// Runs body, then afterRestart on another fresh load that keeps body's PlayerPrefs folder:
        /// the game quit and started again (with a new server stand-in).
        /// </summary>
        public static void Play(Action<TestGame> body, Action<TestGame> afterRestart)
        {
            string path = NewDataPath();
            Environment.SetEnvironmentVariable(KEPT_DATA, path);
            try
            {
                Play(true, body);
                Play(true, afterRestart);
            }
            finally
            {
                Environment.SetEnvironmentVariable(KEPT_DATA, null);
                DeleteData(path);
            }
        }

        public static void Play(bool startServer, Action<TestGame> body)
        {
            if (body.Target != null && body.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length > 0)
                throw new ArgumentException("the test body may not capture variables");
            FreshLoad context = new FreshLoad();
            try
            {
                Type type = context.LoadFromAssemblyPath(typeof(TestGame).Assembly.Location).GetType(typeof(TestGame).FullName);
                type.GetMethod("PlayHere", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { startServer, body.Method.DeclaringType.FullName, body.Method.Name });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }

        // In the fresh load: the body's own copy runs with a TestGame of this load.
        static void PlayHere(bool startServer, string declaringType, string method)
        {
            Type type = typeof(TestGame).Assembly.GetType(declaringType);
            MethodInfo body = type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            object target = body.IsStatic ? null : type.GetField("<>9", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using (TestGame game = new TestGame(startServer))
            {
                try
                {
                    body.Invoke(target, new object[] { game });
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        /// <summary>
        /// Loads the assemblies beside the tests anew; the framework and xunit stay shared.
        /// </summary>
        class FreshLoad : AssemblyLoadContext
        {
            public FreshLoad() : base(true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(Path.GetDirectoryName(typeof(TestGame).Assembly.Location), name.Name + ".dll");
                if (name.Name.StartsWith("xunit") || !File.Exists(path))
                    return null;
                return LoadFromAssemblyPath(path);
            }
        }
    }
}
