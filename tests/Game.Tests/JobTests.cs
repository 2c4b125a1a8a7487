/*
 * Runs the game one frame at a time through the shared fixture and checks each gameplay job from
 * the outside. Checks read public state, the static GameStats counters, private fields reached by
 * name through Priv, and colours sampled from the rendered frame. The tests share the "game"
 * collection, so xUnit runs them one after another against the same fixture. Each test therefore
 * sets up what it relies on (status, Play, positions, speeds, GameStats values) instead of
 * trusting what an earlier test left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hampster_Raid;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MonoGame.Extended.Animations;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One test for each job of the game, each through the running Game1.
    /// </summary>
    [Collection("game")]
    public class JobTests
    {
        // The flat colours of the placeholder art under src/Content/TestGFX.
        private static readonly Color TitleColour = new Color(0x30, 0x50, 0xa0);
        /// <summary>
        /// Each of these must fill the sampled pixel in its state: the list screen, the score
        /// screen, and the cart, which is drawn at the centre of the view.
        /// </summary>
        private static readonly Color ListColour = new Color(0xa0, 0xc0, 0x60);
        private static readonly Color ScoreColour = new Color(0xf0, 0xe8, 0xc0);
        private static readonly Color CartColour = new Color(0xe0, 0xa0, 0x40);

        /// <summary>
        /// Supplied by xUnit for the collection; Run hands each test the live game.
        /// </summary>
        private GameFixture fixture;

        public JobTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Read afresh on every call, so the expected sizes follow the display mode in force when
        /// the assertion runs.
        /// </summary>
        private static Point display()
        {
            DisplayMode mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            return new Point(mode.Width, mode.Height);
        }

        [Fact]
        public void StartOpensResizableHalfDisplayWindowOnTitleWithLoopingSong()
        {
            fixture.Run(game =>
            {
                // Status 0 is forced because the shared game may still be on another screen; one
                // frame then renders the title.
                Priv.Set(game, "status", 0);
                game.Frame();
                Assert.True(game.Window.AllowUserResizing);
                // Integer halves of the display, so an odd width such as 1921 expects 960.
                Assert.Equal(display().X / 2, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(display().Y / 2, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.True(MediaPlayer.IsRepeating);
                Assert.Equal(TitleColour, game.Pixel(960, 540));
            });
        }

        [Fact]
        public void SpaceStepsFromTitleToListToPlay()
        {
            fixture.Run(game =>
            {
                // GameStats is static and outlives each test; the countdown test leaves gameover
                // true, which would otherwise show the score screen.
                GameStats.gameover = false;
                Priv.Set(game, "status", 0);
                game.Frame();
                game.Frame(Keys.Space);
                Assert.Equal(ListColour, game.Pixel(960, 540));
                // Held down, Space counts once.
                game.Frames(3, Keys.Space);
                Assert.Equal(1, Priv.Get<int>(game, "status"));
                Assert.Equal(ListColour, game.Pixel(960, 540));

                // Moved off the start so that seeing (100, 100) afterwards proves that play resets
                // the cart.
                game.Player.Position = new Vector2(500, 200);
                // A frame with no keys releases Space, so the next frame is a fresh press.
                game.Frame();
                game.Frame(Keys.Space);
                Assert.Equal(2, Priv.Get<int>(game, "status"));
                Assert.Equal(new Vector2(100, 100), game.Player.Position);
                // Entering play already cost one tick of 16 from the clock.
                Assert.Equal(GameStats.initialtime - 16, GameStats.timeleft);
                Assert.Equal(CartColour, game.Pixel(960, 540));
            });
        }

        [Fact]
        public void ArrowKeysDriveTheCartThreeTicksLateAndTheCameraFollows()
        {
            fixture.Run(game =>
            {
                game.Play();
                Player player = game.Player;

                // Input takes effect three frames late, so three frames of Up leave the cart
                // standing.
                game.Frames(3, Keys.Up);
                Assert.Equal(Vector2.Zero, player.Speed);
                game.Frame(Keys.Up);
                Assert.True(player.Speed.X > 0);
                // Speed gains only X, so a heading of zero points along +X.
                Assert.Equal(0, player.Speed.Y, 4);

                game.Frames(20, Keys.Up);
                Assert.True(player.Position.X > 130);
                // The cart stays in the middle of the boxed view.
                Assert.Equal(CartColour, game.Pixel(960, 540));
                Viewport vp = game.GraphicsDevice.Viewport;
                // The viewport keeps 16:9 within one pixel of rounding. For example, with a 960 by
                // 600 back buffer it is 960 by 540 at Y 30, and 2 × 30 + 540 = 600, which centres
                // it.
                Assert.InRange(vp.Height - vp.Width * 9 / 16, -1, 1);
                Assert.Equal(game.GraphicsDevice.PresentationParameters.BackBufferHeight, 2 * vp.Y + vp.Height);
                Assert.Equal(game.GraphicsDevice.PresentationParameters.BackBufferWidth, 2 * vp.X + vp.Width);

                // Up lets go three ticks after Down is pressed; then the brake bites.
                game.Frames(3, Keys.Down);
                float speed = player.Speed.X;
                game.Frame(Keys.Down);
                // The speed must fall below 99 % of the earlier value, so this fourth Down frame
                // has to slow the cart more than multiplying by 0.99 would.
                Assert.True(player.Speed.X < speed * 0.99f);

                game.Frames(4, Keys.Left);
                // Three lagged frames still carry Down and the fourth turns once, so one turn step
                // is 0.1 rad.
                Assert.Equal(-0.1f, player.DirectionRad, 4);
                // Left goes on turning for the three ticks it takes to let go.
                game.Frames(4, Keys.Right);
                // Three lagged Left frames take it to -0.4 and the one Right frame adds 0.1,
                // giving -0.3.
                Assert.Equal(-0.3f, player.DirectionRad, 4);
            });
        }

        [Fact]
        public void MarketHasFloorWallsAndStockedShelvesAndWallsBounceTheCart()
        {
            fixture.Run(game =>
            {
                game.Play();
                Supermarkt market = game.Market;
                int[,] floor = Priv.Get<int[,]>(market, "floorTileIndice");
                // Every floor tile index lies in 0 to 7, and at least two different ones are used.
                Assert.All(floor.Cast<int>(), tile => Assert.InRange(tile, 0, 7));
                Assert.True(floor.Cast<int>().Distinct().Count() > 1);
                Assert.Equal(4, Priv.Get<CollisionObject[]>(market, "WorldCollisionBounds").Length);

                // 15 rows of 10 shelves, one or two taken out of each row.
                List<ShopInterieur> shelves = game.Shelves;
                Assert.InRange(shelves.Count, 15 * 8, 15 * 9);
                // Shelf Y must be 400 plus a multiple of 400: 400, 800, 1200 and so on.
                Assert.All(shelves, s => Assert.Equal(0, ((int)s.Position.Y - 400) % 400));
                Assert.All(shelves, s => Assert.InRange(s.ContainedItems.Count, 0, 40));
                // More than 2000 goods over at most 135 shelves means roughly 15 or more per shelf
                // on average.
                Assert.True(shelves.Sum(s => s.ContainedItems.Count) > 2000);
                Assert.All(shelves.SelectMany(s => s.ContainedItems), i => Assert.Contains(i, game.Pool));

                // Into the left wall: pushed out by 2, sent back at 70 % and spinning.
                Player player = game.Player;
                player.Position = new Vector2(70, 200);
                // Trace: speed 5 × 0.99 × 0.7 = 3.465, reversed to point right. Position ends at
                // 67, three left of 70.
                player.Speed = new Vector2(-5, 0);
                game.Frame();
                Assert.Equal(67, player.Position.X, 3);
                Assert.Equal(5 * 0.99f * 0.7f, player.Speed.X, 3);
                game.Frame();
                // The spin is checked only after a second frame has run.
                Assert.NotEqual(0f, player.DirectionRad);
            });
        }

        [Fact]
        public void CrashIntoShelfShakesGoodsAndThrowsSomeThatSlideOut()
        {
            fixture.Run(game =>
            {
                game.Play();
                // Below the first row, so that goods thrown up stay clear of the cart parked at
                // (100, 100) below.
                ShopInterieur shelf = game.Shelves.First(s => s.ContainedItems.Count >= 10 && s.Position.Y >= 800);
                // Copies are taken first because the shelf's own list changes during the crash.
                // Rotations are stored by index in that copy.
                List<Item> before = new List<Item>(shelf.ContainedItems);
                List<float> rotations = before.Select(i => i.Rotation).ToList();

                // From above, into the shelf's top edge, at speed (6, 4).
                Player player = game.Player;
                player.Position = shelf.Position + new Vector2(-6, -119);
                player.Speed = new Vector2(6, 4);
                game.Frame();

                List<Item> thrown = before.Except(shelf.ContainedItems).ToList();
                // Exactly three goods leave the shelf. Each must end either on the floor or
                // already in the cart.
                Assert.Equal(3, thrown.Count);
                Assert.All(thrown, i => Assert.Contains(i, game.Market.FloorItems.Concat(player.CollectedItems)));
                // At least one good that stayed on the shelf has a new rotation, which is the
                // shake.
                Assert.Contains(shelf.ContainedItems, i => i.Rotation != rotations[before.IndexOf(i)]);

                // The cart is stopped so it neither moves nor hits anything during the next ten
                // frames.
                player.Position = new Vector2(100, 100);
                player.Speed = Vector2.Zero;
                List<float> start = thrown.Select(i => i.Position.Y).ToList();
                game.Frames(10);
                for (int i = 0; i < thrown.Count; i++)
                    Assert.InRange(Math.Abs(thrown[i].Position.Y - start[i]), 100, 250);

                // Landed goods take the next throw, as in a later round.
                List<Vector2> landed = thrown.Select(i => i.Position).ToList();
                thrown.ForEach(i => i.moveItem(new Vector2(-10, 180)));
                game.Frames(10);
                for (int i = 0; i < thrown.Count; i++)
                    Assert.Equal(landed[i] + new Vector2(-10, 180), thrown[i].Position);
            });
        }

        /// <summary>
        /// Counts strongly red pixels (R above 150, G and B below 80). This detects the red warning
        /// text in the bottom band.
        /// </summary>
        private static int redPixels(Color[] pixels)
        {
            return pixels.Count(c => c.R > 150 && c.G < 80 && c.B < 80);
        }

        [Fact]
        public void DrivingOverGoodsCollectsThemUpToFortyAndTheHudCounts()
        {
            fixture.Run(game =>
            {
                game.Play();
                Player player = game.Player;
                // One free good for each score 3, 2, 1 and 0, in that order, because the cart's
                // list must match the drop order exactly.
                List<Item> goods = new[] { 3, 2, 1, 0 }.Select(score => game.Free().First(i => i.Score == score)).ToList();
                foreach (Item item in goods)
                    game.Drop(item, player.Position);
                game.Frame();
                Assert.Equal(goods, player.CollectedItems);
                Assert.Empty(game.Market.FloorItems);
                Assert.Equal(new[] { 1, 1, 1 }, new[] { GameStats.tp, GameStats.dosentomaten, GameStats.pasta });
                // The goods ride on the cart, just right of its centre.
                Assert.NotEqual(CartColour, game.Pixel(992, 540));

                // 4 + 35 = 39, one short of the cap, so no warning is drawn yet.
                player.CollectedItems.AddRange(game.Free().Take(35));
                game.Frame();
                Assert.Equal(0, redPixels(game.Pixels(0, 1040, 900, 40)));

                // Two more goods are dropped but only one fits. The cart reaches 40, one good
                // stays on the floor, and the warning appears.
                List<Item> more = game.Free().Take(2).ToList();
                foreach (Item item in more)
                    game.Drop(item, player.Position);
                game.Frame();
                Assert.Equal(40, player.CollectedItems.Count);
                Assert.Single(game.Market.FloorItems);
                // "Cart full. Visit checkout." in red along the bottom.
                Assert.True(redPixels(game.Pixels(0, 1040, 900, 40)) > 0);
            });
        }

        [Fact]
        public void TouchingCheckoutFromLeftCashesInEveryItemsScore()
        {
            fixture.Run(game =>
            {
                game.Play();
                Player player = game.Player;
                // The Contains check stops the same score-3 good being picked twice. The scores
                // add up to 3 + 3 + 1 + 0 = 7.
                player.CollectedItems.AddRange(new[] { 3, 3, 1, 0 }.Select(score => game.Free().First(i => i.Score == score && !player.CollectedItems.Contains(i))));
                // Counters are set to non-zero values so the checkout is seen clearing them.
                GameStats.tp = 2;
                GameStats.pasta = 1;

                Rectangle box = game.Kasse.CollisionObject.BoundingBox;
                // Starts 67 left of the checkout's box at its vertical centre. One frame touches
                // it and leaves the cart 2 further left.
                Vector2 start = new Vector2(box.Left - 67, box.Center.Y);
                player.Position = start;
                game.Frame();
                Assert.Equal(7, GameStats.score);
                Assert.Empty(player.CollectedItems);
                Assert.Equal(new[] { 0, 0, 0 }, new[] { GameStats.tp, GameStats.dosentomaten, GameStats.pasta });
                Assert.Equal(start.X - 2, player.Position.X, 3);

                // The checkout plays its four frames once and stays on the last.
                player.Position = new Vector2(100, 100);
                game.Frames(30);
                AnimatedSprite sprite = Priv.Get<AnimatedSprite>(game.Kasse, "animatedSprite");
                // 384 is the X of the last frame's region, so the animation stopped there and did
                // not loop.
                Assert.Equal(384, sprite.TextureRegion.Bounds.X);
            });
        }

        [Fact]
        public void CountdownEndsInScoreScreenAndFreezesPlay()
        {
            fixture.Run(game =>
            {
                game.Play();
                GameStats.score = 888888888;
                // With 16 per tick, 20 becomes 4 after one frame and play goes on. The second
                // frame takes the clock past zero.
                GameStats.timeleft = 20;
                game.Frame();
                Assert.False(GameStats.gameover);
                game.Frame();
                Assert.True(GameStats.gameover);

                Player player = game.Player;
                Vector2 position = player.Position;
                int timeleft = GameStats.timeleft;
                // The cart is given speed after the game has ended. Three frames then leave its
                // position and the clock unchanged.
                player.Speed = new Vector2(5, 0);
                game.Frames(3);
                Assert.Equal(position, player.Position);
                Assert.Equal(timeleft, GameStats.timeleft);
                Assert.True(Priv.Get<bool>(game, "gameoversoundplayed"));

                Assert.Equal(ScoreColour, game.Pixel(960, 300));
                // The score in black, centred.
                Color[] band = game.Pixels(0, 580, 1920, 40);
                int width = game.GraphicsDevice.Viewport.Width;
                // Indices of dark pixels in the band are taken modulo the viewport width to give
                // columns. Their mean must lie within width/80 of the centre, which is 936 to 984
                // when the width is 1920.
                List<int> columns = Enumerable.Range(0, band.Length).Where(i => band[i].R < 100).Select(i => i % width).ToList();
                Assert.NotEmpty(columns);
                Assert.InRange(columns.Average(), width / 2 - width / 80, width / 2 + width / 80);
            });
        }

        [Fact]
        public void SpaceOnScoreScreenStartsNewRoundWithNewMarketAndSameGoods()
        {
            fixture.Run(game =>
            {
                game.Play();
                // The old list reference is kept so NotSame can show the new round built a new
                // list.
                List<ShopInterieur> oldShelves = game.Shelves;
                game.Player.Position = new Vector2(500, 200);
                game.Player.CollectedItems.Add(game.Free().First());
                GameStats.score = 5;
                GameStats.gameover = true;
                // A keyless frame first, so the following Space counts as a new press on the score
                // screen.
                game.Frame();

                game.Frame(Keys.Space);
                Assert.False(GameStats.gameover);
                Assert.Equal(GameStats.initialtime - 16, GameStats.timeleft);
                Assert.Equal(0, GameStats.score);
                Assert.NotSame(oldShelves, game.Shelves);
                // The new shelves are stocked only from the same pool of goods.
                Assert.All(game.Shelves.SelectMany(s => s.ContainedItems), i => Assert.Contains(i, game.Pool));
                Assert.Equal(new Vector2(100, 100), game.Player.Position);
                Assert.Empty(game.Player.CollectedItems);
            });
        }

        [Fact]
        public void EscapeQuitsAndAltEnterTogglesFullScreen()
        {
            fixture.Run(game =>
            {
                game.Frame(Keys.Escape);
                Assert.True(Priv.Get<bool>(game, "_shouldExit"));
                // Both flags are cleared so the shared game keeps updating and drawing for the
                // tests that follow.
                Priv.Set(game, "_shouldExit", false);
                Priv.Set(game, "_suppressDraw", false);

                GraphicsDeviceManager graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
                // Held for two frames, it toggles once.
                game.Frames(2, Keys.LeftAlt, Keys.Enter);
                try
                {
                    Assert.True(graphics.IsFullScreen);
                    Assert.Equal(display().X, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                }
                finally
                {
                    // This runs even if an assertion fails. A keyless frame releases the keys, a
                    // fresh Alt+Enter toggles back, and the half-display size is applied again so
                    // later tests see the normal window.
                    game.Frame();
                    game.Frame(Keys.LeftAlt, Keys.Enter);
                    graphics.PreferredBackBufferWidth = display().X / 2;
                    graphics.PreferredBackBufferHeight = display().Y / 2;
                    graphics.ApplyChanges();
                }
                Assert.False(graphics.IsFullScreen);
            });
        }
    }
}
