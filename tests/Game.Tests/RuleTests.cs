/*
 * Tests the rules of the game's classes one by one: boxes, the cart's driving, drift and bounce,
 * items moving, shelves, the clock, key input, the floor's walls and the checkout. Every test
 * except the box one runs its body through fixture.Run, on the thread of the one shared game,
 * because it loads content through game.Content or plays frames. The helpers build fresh objects
 * from the game's test graphics, so the game's own player is left alone. Static or shared state,
 * namely GameStats and the held keys, is set by each test that relies on it, and the clock test
 * puts GameStats back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hampster_Raid;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MonoGame.Extended.TextureAtlases;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules and branches the jobs rest on, class by class.
    /// </summary>
    [Collection("game")]
    public class RuleTests
    {
        /// <summary>
        /// The single game of the "game" collection, shared by every test class in it.
        /// </summary>
        private GameFixture fixture;

        public RuleTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Builds an atlas from a texture and a region dictionary loaded through the game's content
        /// manager. It is only called inside fixture.Run, on the thread that owns the game.
        /// </summary>
        private static TextureAtlas atlas(TestGame game, string texture, string regions)
        {
            return new TextureAtlas("test", game.Content.Load<Texture2D>(texture), game.Content.Load<Dictionary<string, Rectangle>>(regions));
        }

        /// <summary>
        /// A new cart on the unanimated atlas, separate from the game's own _player, so moving it
        /// changes nothing in the running round.
        /// </summary>
        private static Player player(TestGame game)
        {
            return new Player(atlas(game, "TestGFX/HampsterPlayerUnanimated", "TestGFX/HampsterPlayerUnanimatedFrames"));
        }

        /// <summary>
        /// With a TopLeft origin, x and y are the box's corner and not its centre.
        /// </summary>
        private static CollisionObject box(int x, int y, int width, int height)
        {
            return new CollisionObject(new Vector2(width, height), new Vector2(x, y), CollisionObject.Origins.TopLeft);
        }

        /// <summary>
        /// Needs no content, so it runs outside fixture.Run. The cases require real overlap: boxes
        /// overlapping by 5 touch, boxes that only meet at x = 10 don't, and a box lying wholly
        /// inside another doesn't touch it. With the default origin the box is centred, so 32x20 at
        /// (100, 50) starts at (100 − 16, 50 − 10).
        /// </summary>
        [Fact]
        public void CollisionObject_SidesTouchOnlyWhenReachingOverTheEdge()
        {
            CollisionObject a = box(0, 0, 10, 10);
            Assert.True(a.isTouchingLeft(box(5, 0, 10, 10)));
            Assert.True(box(5, 0, 10, 10).isTouchingRight(a));
            Assert.True(a.isTouchingUp(box(0, 5, 10, 10)));
            Assert.True(box(0, 5, 10, 10).isTouchingDown(a));
            Assert.False(a.isTouchingUp(box(5, 0, 10, 10)));
            Assert.False(a.isTouching(box(10, 0, 10, 10)));
            Assert.False(box(2, 2, 5, 5).isTouching(a));
            // Sprites' boxes are centred on their position.
            Assert.Equal(new Rectangle(84, 40, 32, 20), new CollisionObject(new Vector2(32, 20), new Vector2(100, 50)).BoundingBox);
        }

        [Fact]
        public void Player_ThrottleAndSteeringLastOneMoveAndFrictionSlows()
        {
            fixture.Run(game =>
            {
                Player p = player(game);
                // The position moves by the current speed (0.2) and only then is the speed
                // multiplied by the friction 0.99.
                p.accellerate();
                p.move();
                Assert.Equal(0.2f, p.Position.X, 5);
                Assert.Equal(0.2f * 0.99f, p.Speed.X, 5);
                p.move();
                Assert.Equal(0.2f * 0.99f * 0.99f, p.Speed.X, 5);
                // Braking takes 0.2 off the speed before the same friction applies.
                p.brake();
                p.move();
                Assert.Equal((0.2f * 0.99f * 0.99f - 0.2f) * 0.99f, p.Speed.X, 5);
                // Each turn is 0.1 rad and left is negative, so left, left, right gives −0.1.
                p.turnLeft();
                p.turnLeft();
                p.turnRight();
                Assert.Equal(-0.1f, p.DirectionRad, 5);
            });
        }

        [Fact]
        public void Player_BounceReversesAtSeventyPercentOnceInTenMoves()
        {
            fixture.Run(game =>
            {
                Player p = player(game);
                p.Speed = new Vector2(10, -5);
                p.bounce();
                // A bounce reverses the speed at 70%: (10, −5) becomes (−7, 3.5).
                Assert.Equal(new Vector2(-7, 3.5f), p.Speed);
                // This bounce and the one after nine moves leave the speed negative. Only the
                // bounce after the tenth move turns it positive.
                p.bounce();
                for (int i = 0; i < 9; i++)
                    p.move();
                p.bounce();
                Assert.True(p.Speed.X < 0);
                p.move();
                p.bounce();
                Assert.True(p.Speed.X > 0);
            });
        }

        [Fact]
        public void Player_DriftIgnoresInputAndSpinsUntilItDecays()
        {
            fixture.Run(game =>
            {
                Player p = player(game);
                p.Speed = new Vector2(10, 0);
                // Moves the cart by the push, from 0 to −2, and starts a drift of 7/22 for this
                // speed.
                p.driftBounce(new Vector2(-2, 0));
                Assert.Equal(-2, p.Position.X);
                Assert.Equal(7f / 22, Priv.Get<float>(p, "isDrifting"), 5);
                // During the drift, steering and throttle do nothing. One move only spins the
                // direction and applies friction 0.999 to the reversed speed −7.
                p.turnLeft();
                p.accellerate();
                p.move();
                Assert.Equal(7f / 22 - 0.0035f, Math.Abs(p.DirectionRad), 4);
                Assert.Equal(-7 * 0.999f, p.Speed.X, 4);
                // Runs until the drift has decayed, after which turnLeft steers by 0.1 again.
                while (Priv.Get<float>(p, "isDrifting") > 0)
                    p.move();
                float direction = p.DirectionRad;
                p.turnLeft();
                Assert.Equal(direction - 0.1f, p.DirectionRad, 5);

                // Short drifts are cut to 0.05.
                p.drift(0.1f);
                Assert.Equal(0.05f, Priv.Get<float>(p, "isDrifting"));
            });
        }

        [Fact]
        public void Item_StepsTowardItsTargetAndIgnoresANewOneWhileMoving()
        {
            fixture.Run(game =>
            {
                Item item = new Item(atlas(game, "TestGFX/pasta", "TestGFX/item_klopapier_desc"), Vector2.Zero, Vector2.Zero, 1);
                // Six updates of step 25 bring the item to (60, −30). The target (0, 500), given
                // while it moves, is dropped. Its box follows the position, with its corner 16 to
                // the left and 16 above.
                item.moveItem(new Vector2(60, -30));
                item.updateAnimation(0, 25);
                item.moveItem(new Vector2(0, 500));
                for (int i = 0; i < 5; i++)
                    item.updateAnimation(0, 25);
                Assert.Equal(new Vector2(60, -30), item.Position);
                Assert.Equal(new Point(60 - 16, -30 - 16), item.CollisionObject.BoundingBox.Location);
            });
        }

        [Fact]
        public void ShopInterieur_HoldsFortyInTenColumnsAndThrowsByWrappedIndex()
        {
            fixture.Run(game =>
            {
                TextureAtlas regal = atlas(game, "TestGFX/regal_ts_hor", "TestGFX/regal_hor_ts_desc");
                // A shelf at the origin, 160 wide and 400 high.
                ShopInterieur shelf = new ShopInterieur(regal, Vector2.Zero, new Vector2(160, 400));
                // Offers 45 free items, but only the first 40 are kept.
                List<Item> items = game.Free().Take(45).ToList();
                foreach (Item item in items)
                    shelf.addItem(item);
                Assert.Equal(items.Take(40), shelf.ContainedItems);
                // Slot 13: column 3, row 1, from the shelf's top-left corner plus 16.
                Assert.Equal(new Vector2(96, 35) + new Vector2(0, 320) + new Vector2(16, 16), items[13].Position);

                // Index 40 is past the last slot, so nothing is removed. Index 0 removes the first
                // item and the rest move up.
                shelf.removeItemAtIndex(40);
                Assert.Equal(40, shelf.ContainedItems.Count);
                shelf.removeItemAtIndex(0);
                Assert.Equal(items.Skip(1).Take(39), shelf.ContainedItems);
                // With 39 items left, index 41 wraps to 41 mod 39 = 2, which is items[3] after
                // items[0] has gone.
                Assert.Same(items[3], shelf.throwItem(39 + 2));
                Assert.Equal(38, shelf.ContainedItems.Count);

                // An empty shelf throws nothing.
                Assert.Null(new ShopInterieur(regal, Vector2.Zero, Vector2.Zero).throwItem(5));
            });
        }

        [Fact]
        public void GameStats_CountsDownToGameOverAndResets()
        {
            fixture.Run(game =>
            {
                // GameStats is static and shared by all tests, so the old start time is put back
                // at the end.
                int initial = GameStats.initialtime;
                try
                {
                    GameStats.initialtime = 1000;
                    GameStats.gameover = false;
                    GameStats.resetAll();
                    // At framerate 50 one tick takes 20 off the time: 1000 becomes 980.
                    GameStats.framerate = 50;
                    GameStats.tickTime();
                    Assert.Equal(980, GameStats.timeleft);
                    Assert.False(GameStats.gameover);
                    // 20 − 20 reaches 0, which sets gameover.
                    GameStats.timeleft = 20;
                    GameStats.tickTime();
                    Assert.True(GameStats.gameover);

                    // Past two seconds below zero the clock starts again.
                    GameStats.gameover = false;
                    // −1990 − 20 = −2010 is past −2000, so the time goes back to initialtime and
                    // gameover is cleared.
                    GameStats.timeleft = -1990;
                    GameStats.tickTime();
                    Assert.Equal(1000, GameStats.timeleft);
                    Assert.False(GameStats.gameover);

                    GameStats.score = 5;
                    GameStats.tp = GameStats.pasta = GameStats.dosentomaten = 2;
                    GameStats.timeleft = 3;
                    GameStats.gameover = true;
                    // Counters go to zero and the time to initialtime. Gameover is left as it was.
                    GameStats.resetAll();
                    Assert.Equal(new[] { 0, 0, 0, 0, 1000 }, new[] { GameStats.score, GameStats.tp, GameStats.pasta, GameStats.dosentomaten, GameStats.timeleft });
                    Assert.True(GameStats.gameover);
                }
                finally
                {
                    GameStats.initialtime = initial;
                    // initialtime is restored before resetAll, so timeleft gets the real start
                    // value.
                    GameStats.resetAll();
                    GameStats.gameover = false;
                }
            });
        }

        [Fact]
        public void InputHandler_RunsActionEveryTickFromThreeAfterPressToThreeAfterRelease()
        {
            fixture.Run(game =>
            {
                InputHandler input = new InputHandler(InputHandler.InputType.Keyboard, PlayerIndex.One);
                int up = 0;
                input.addAction("up_on", () => up++);
                input.addAction("down_on", () => { });
                input.addAction("left_on", () => { });
                input.addAction("right_on", () => { });

                // Sets what Keyboard.GetState reads from now on.
                TestGame.Hold(Keys.Up);
                // The first three calls with Up held don't fire. The fourth and fifth do, so up is
                // 2.
                for (int i = 0; i < 3; i++)
                    input.processInput();
                Assert.Equal(0, up);
                input.processInput();
                input.processInput();
                Assert.Equal(2, up);
                TestGame.Hold();
                // After release the action still fires on three more calls (5), then stops.
                for (int i = 0; i < 3; i++)
                    input.processInput();
                Assert.Equal(5, up);
                input.processInput();
                Assert.Equal(5, up);
            });
        }

        [Fact]
        public void Supermarkt_WallsPushTheCartBackInsideOnEverySide()
        {
            fixture.Run(game =>
            {
                // Starts a round so that the floor and its walls exist.
                game.Play();
                // The floor is 100x200 tiles of 32: 3200x6400.
                var cases = new[]
                {
                    (at: new Vector2(40, 3000), push: new Vector2(2, 0)),
                    (at: new Vector2(1500, 40), push: new Vector2(0, 2)),
                    (at: new Vector2(3160, 3000), push: new Vector2(-2, 0)),
                    (at: new Vector2(1500, 6360), push: new Vector2(0, -2)),
                };
                // Each case puts a fresh cart 40 px from one wall and expects it pushed 2 px back
                // inside.
                foreach (var c in cases)
                {
                    Player p = player(game);
                    p.Position = c.at;
                    p.updateCollisions();
                    p.updateCollisions();
                    game.Market.handleBoundaryCollisions(p);
                    Assert.Equal(c.at + c.push, p.Position);
                }
            });
        }

        [Fact]
        public void Checkout_OtherSidesOnlyPushTheCartBack()
        {
            fixture.Run(game =>
            {
                game.Play();
                Player p = game.Player;
                // Puts one score-3 item into the game's own cart.
                p.CollectedItems.Add(game.Free().First(i => i.Score == 3));
                Rectangle box = game.Kasse.CollisionObject.BoundingBox;
                // 67 px to the right of the checkout's box, level with its centre. One frame
                // leaves the item in the cart and the score at 0, and pushes the cart 2 px further
                // right.
                Vector2 start = new Vector2(box.Right + 67, box.Center.Y);
                p.Position = start;
                game.Frame();
                Assert.Single(p.CollectedItems);
                Assert.Equal(0, GameStats.score);
                Assert.Equal(start.X + 2, p.Position.X, 3);
            });
        }
    }
}
