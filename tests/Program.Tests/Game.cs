// Drives the game as examples/Play does: a fresh session with its own save folder, typed commands,
// and the screen as look prints it.
using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    public sealed class Game : IDisposable
    {
        public readonly string SaveFolder;
        public Session Session;

        public Game(params string[] args) : this(null, args) { }

        private Game(string saveFolder, string[] args)
        {
            SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Session = new Session(args, SaveFolder, 7);
        }

        /// <summary>Starts the program again on the same save, as a second run would.</summary>
        public Game Restart(params string[] args) => new Game(SaveFolder, args);

        /// <summary>Plays the level as the map starts it: the start window's Ok, then the click that starts the clock.</summary>
        public static Game Level(string number)
        {
            var game = new Game("Game", number);
            game.Do("click Ok", "click Ground");
            return game;
        }

        public static int Count(Resource.Types type) => GameResourceManager.I.GetCountResource(type, GameResourceManager.I.Resources);

        public static int Coins => Count(Resource.Types.Coin);

        public static T Object<T>() where T : BaseInObject => GameManager.I.GetObjects<T>().FirstOrDefault();

        /// <summary>Selects the object and clicks its action with that picture.</summary>
        public void Order(BaseInObject target, string icon)
        {
            Click(target);
            Press(icon);
        }

        /// <summary>Clicks the first shown button with that picture, by its number in look.</summary>
        public void Press(string icon)
        {
            Wait(0.5f);
            var button = Look().Split('\n').First(x => x.StartsWith("  [") && x.EndsWith(" " + icon));
            Do("click " + button.Substring(3, button.IndexOf(']') - 3));
        }

        public string Look() => Session.Look();

        public void Do(params string[] commands)
        {
            foreach (var c in commands)
            {
                var output = Session.Execute(c);
                Assert.True(!output.StartsWith("no such"), output);
            }
        }

        public void Wait(float seconds) => Session.Wait(seconds);

        /// <summary>Lets frames pass until the condition holds; fails after the given seconds.</summary>
        public void WaitUntil(Func<bool> condition, float seconds = 30f)
        {
            for (float t = 0; !condition(); t += Session.FrameSeconds)
            {
                Assert.True(t < seconds, "timed out");
                Player.Frame(Session.FrameSeconds);
            }
        }

        /// <summary>Clicks an object of the game itself, as the player would click it on screen.</summary>
        public void Click(Component target)
        {
            Player.Click(target.gameObject);
            Player.Frame(Session.FrameSeconds);
        }

        public GameObject Find(string name) => Session.Find(name);

        public void Dispose()
        {
            Assert.Empty(Player.Errors);
        }
    }
}
