using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace xna.Tests
{
    // The game under test: xna.Game itself, with its protected state and steps in reach.
    public sealed class TestGame : Game
    {
        public const float Frame = 1f / 60f;

        public LoadedContent Loaded { get { return loaded; } }
        public ControllerUtils Controller { get { return loaded.controller_utils; } }
        public Menu Menu { get { return menu; } }
        public Level Level { get { return level; } }
        public StorageDevice Device { get { return device; } }

        // Back to the state the game starts in: no menu, no level, no controller, no device.
        public void Restart()
        {
            // MediaPlayer is static, so a track from an earlier test would otherwise keep playing.
            MediaPlayer.Stop();
            menu = null;
            level = null;
            device = null;
            devices_shown = false;
            request_device = false;
            async_result = null;
            loaded.level = 1;
            loaded.controller_utils.detected = false;
        }

        // The main menu as Start leaves it: controller detected, storage device chosen.
        public void ToMainMenu()
        {
            Restart();
            Controller.detected = true;
            // The first frame chooses the storage device after Start, and the second opens the
            // main menu.
            Step();
            Step();
            Assert.IsType<MainMenu>(menu);
        }

        public T Play<T>(T level) where T : Level
        {
            // Menu is cleared so that only the level runs.
            menu = null;
            this.level = level;
            return level;
        }

        // One frame of the game's own Update and Draw.
        public void Step(float elapsed = Frame)
        {
            // Only elapsed time matters here; Frame gives about 16.7 ms.
            var time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(elapsed));
            Update(time);
            Draw(time);
        }

        public void Steps(int count, float elapsed = Frame)
        {
            for (int i = 0; i < count; i++)
            {
                Step(elapsed);
            }
        }

        // One frame of the current level or menu with the controller flags that press sets,
        // as Update runs it after reading the controller. Returns what the menu returns (true:
        // quit the game).
        public bool Input(Action<ControllerUtils> press, float elapsed = Frame)
        {
            press(loaded.controller_utils);
            if (level != null)
            {
                level.Update(elapsed);
                return false;
            }
            // Needs a level or a menu; with neither this throws NullReferenceException.
            return menu.Update(elapsed);
        }

        // A button pressed for one frame, then the game's own frame, which acts on the choice.
        public bool Press(Action<ControllerUtils> press)
        {
            bool exit = Input(press);
            Step();
            return exit;
        }

        // A stick pushed long enough for one step of a menu cursor, wheel or the level's cursor:
        // two frames longer than their input delays.
        public void Nav(Action<ControllerUtils> press)
        {
            Input(press, 0.11f);
            Input(press, 0.11f);
            Step();
        }

        public void Save() { SaveGame(); }
        public void Load() { LoadGame(); }

        public void SignOut()
        {
            var gamer = Gamer.SignedInGamers[loaded.controller_utils.player_index];
            HandleSignOut(this, new SignedOutEventArgs(gamer));
        }
    }

    // The one game of the test run, on a thread of its own: its GL context belongs to the
    // thread that created it, so every test runs its body there.
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;
        private TestGame game;

        public string SaveFolder { get; private set; }

        public GameFixture()
        {
            var data_home = Path.Combine(Path.GetTempPath(), "defend-earth-tests-" + Environment.ProcessId);
            // The folder is per process so runs don't share saves. It is set before the game is
            // created, so SaveFolder below is where the game writes and what Dispose deletes.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data_home);
            SaveFolder = Path.Combine(data_home, "Defend Earth or Die!");
            thread = new Thread(() =>
            {
                foreach (var job in work.GetConsumingEnumerable())
                {
                    job();
                }
            });
            thread.Start();
            // The game is built on the worker thread, which then owns its GL context. RunOneFrame
            // initializes it, loads content and runs one frame, so every test finds content
            // loaded.
            Run(_ =>
            {
                game = new TestGame();
                game.RunOneFrame();
            });
        }

        public void Run(Action<TestGame> test)
        {
            // An exception is caught on the game thread and rethrown here with its original stack,
            // so it fails the calling test instead of ending the process as an unhandled thread
            // exception would.
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        test(game);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                // Blocks until the job has run, so only one test body runs on the game at a time.
                done.Wait();
            }
            error?.Throw();
        }

        public void Dispose()
        {
            // The game is disposed on its own thread. CompleteAdding then ends the consuming loop
            // so Join returns.
            Run(g => g.Dispose());
            work.CompleteAdding();
            thread.Join();
            if (Directory.Exists(Path.GetDirectoryName(SaveFolder)))
            {
                Directory.Delete(Path.GetDirectoryName(SaveFolder), true);
            }
        }
    }

    /// <summary>
    /// One GameFixture, and so one game, serves every test in the "game" collection. Test
    /// parallelization is off for the assembly.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    // The levels' and menus' own state, which the game keeps protected.
    public static class Fields
    {
        public static T Get<T>(this object target, string name)
        {
            // A T that doesn't match the field's type throws InvalidCastException.
            return (T)Find(target, name).GetValue(target);
        }

        public static void Set(this object target, string name, object value)
        {
            Find(target, name).SetValue(target, value);
        }

        private static FieldInfo Find(object target, string name)
        {
            // Walks up the base types because GetField on a derived type does not return a base
            // class's private fields. The most derived match wins, so a field that hides a base
            // one is the one used.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
