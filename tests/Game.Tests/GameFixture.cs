using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Hampster_Raid;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Game1 as the program runs it, with its protected frame reachable.
    /// </summary>
    public class TestGame : Game1
    {
        /// <summary>
        /// One frame with these keys held: Update, then Draw, 1/60 s each.
        /// </summary>
        public void Frame(params Keys[] held)
        {
            Hold(held);
            GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
            Update(time);
            Draw(time);
        }

        /// <summary>
        /// What Keyboard.GetState reads from now on: MonoGame keeps the keys held down in a list
        /// that the window's key events fill.
        /// </summary>
        public static void Hold(params Keys[] held)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(held) });
        }

        public void Frames(int count, params Keys[] held)
        {
            for (int i = 0; i < count; i++)
                Frame(held);
        }

        /// <summary>
        /// The colours last drawn in a rectangle of the 1920x1080 virtual screen, row by row, in
        /// the window's pixels.
        /// </summary>
        public Color[] Pixels(int x, int y, int width, int height)
        {
            var vp = GraphicsDevice.Viewport;
            Rectangle r = new Rectangle(vp.X + x * vp.Width / 1920, vp.Y + y * vp.Height / 1080,
                Math.Max(1, width * vp.Width / 1920), Math.Max(1, height * vp.Height / 1080));
            Color[] data = new Color[r.Width * r.Height];
            GraphicsDevice.GetBackBufferData(r, data, 0, data.Length);
            return data;
        }

        public Color Pixel(int x, int y)
        {
            return Pixels(x, y, 1, 1)[0];
        }

        /// <summary>
        /// A new round in play (status 2), as Space on the list screen starts it. Keys held by an
        /// earlier test are let go first (the input handler sees it three ticks late), and its
        /// bounce block and drift run out (resetgame leaves them). One frame has run: the cart
        /// stands at (100, 100), facing right.
        /// </summary>
        public void Play()
        {
            Priv.Set(this, "status", 2);
            resetgame();
            Frames(10);
            while (Priv.Get<float>(Player, "isDrifting") > 0)
                Frame();
            resetgame();
            Frame();
        }

        /// <summary>
        /// Goods of the pool that are on no shelf, on the floor or in the cart.
        /// </summary>
        internal IEnumerable<Item> Free()
        {
            HashSet<Item> used = new HashSet<Item>(Shelves.SelectMany(s => s.ContainedItems)
                .Concat(Market.FloorItems).Concat(Player.CollectedItems));
            return Pool.Where(i => !used.Contains(i));
        }

        /// <summary>
        /// Lays an item on the floor at a point, its box there too.
        /// </summary>
        internal void Drop(Item item, Vector2 at)
        {
            item.Position = at;
            item.CollisionObject.update(at);
            Market.FloorItems.Add(item);
        }

        internal Player Player { get { return Priv.Get<Player>(this, "_player"); } }
        internal Supermarkt Market { get { return Priv.Get<Supermarkt>(this, "_supermarkt"); } }
        internal Kasse Kasse { get { return Priv.Get<Kasse>(this, "kasse"); } }
        internal List<Item> Pool { get { return Priv.Get<List<Item>>(this, "testitems"); } }
        internal List<ShopInterieur> Shelves { get { return Priv.Get<List<ShopInterieur>>(Market, "regale"); } }
    }

    /// <summary>
    /// Reads and sets the private fields of the game's objects.
    /// </summary>
    public static class Priv
    {
        private static FieldInfo field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo f = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (f != null)
                    return f;
            }
            throw new MissingFieldException(name);
        }

        public static T Get<T>(object o, string name)
        {
            return (T)field(o.GetType(), name).GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            field(o.GetType(), name).SetValue(o, value);
        }
    }

    /// <summary>
    /// One game for all tests (MonoGame allows one a process), on a thread of its own that owns
    /// its window and GL context; it has run its first frame (Initialize, LoadContent, a tick).
    /// </summary>
    public class GameFixture : IDisposable
    {
        private BlockingCollection<Action> work = new BlockingCollection<Action>();
        private Thread thread;
        private TestGame game;

        public GameFixture()
        {
            thread = new Thread(() =>
            {
                foreach (Action a in work.GetConsumingEnumerable())
                    a();
            });
            thread.Start();
            Run(_ =>
            {
                game = new TestGame();
                game.RunOneFrame();
            });
        }

        public void Run(Action<TestGame> test)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { test(game); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
        }

        public void Dispose()
        {
            work.Add(() => game?.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
