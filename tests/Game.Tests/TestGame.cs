using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
    /// The game as the host joins it, for one test: a fresh server stand-in on a free loopback
    /// port (or none), PlayerPrefs in a temp folder, the game's static state back to its start,
    /// the host's scene contents, scene 0 loaded. Frames are stepped without waiting.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        readonly StringBuilder log = new StringBuilder();

        /// <summary>
        /// The running server's address, or null while none runs.
        /// </summary>
        public string ServerAddress { get; private set; }

        public TestGame(bool startServer = true)
        {
            ServerHost.Stop();
            ResetStatics(typeof(GameManager).Assembly);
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
            EngineHost.Reset();
            ServerHost.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_ADDRESS", null);
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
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
        /// Static fields as a fresh process has them: cleared, then the static initializers run
        /// again (called directly: reflection does not run an initializer twice). Read-only statics
        /// keep their values. ProgressionUnlocks reads the signed-in level table in its
        /// initializer, which cannot run before a sign-in: once signed in, its tables are emptied.
        /// </summary>
        static void ResetStatics(Assembly assembly)
        {
            bool signedIn = PlayerProgression.Initialized;
            foreach (Type type in assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;
                if (type == typeof(ProgressionUnlocks))
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public))
                        if (signedIn)
                            ((System.Collections.IDictionary)field.GetValue(null)).Clear();
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                if (type.TypeInitializer != null)
                    unsafe { ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
            }
        }
    }
}
