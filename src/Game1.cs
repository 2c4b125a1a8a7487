/*
 * Builds a supermarket-style game on a 1920x1080 virtual screen that a boxing viewport adapter
 * scales into the resizable window. LoadContent fills the static SoundPlayer and GameStats, builds
 * the world and a checkout object, stocks the shelves from a large pooled item list, and binds
 * player actions to the InputHandler. Update handles Escape, Alt+Enter, Space-driven title screens
 * and restarts, then moves the player and resolves collisions while GameStats.gameover is false.
 * Touching the checkout from the left cashes in the collected items. Draw renders the world
 * through a camera that follows the player, then the HUD and overlays through a second camera that
 * stays fixed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MonoGame.Extended;
using MonoGame.Extended.TextureAtlases;
using MonoGame.Extended.ViewportAdapters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hampster_Raid
{
    public class Game1 : Game
    {
        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;

        /// <summary>
        /// Follows the player in Update and may be rotated by the right stick; only the world, the
        /// player and the checkout are drawn through it.
        /// </summary>
        private OrthographicCamera _camera;
        /// <summary>
        /// Never moved or rotated in this class, so everything drawn through it stays at fixed
        /// positions in the 1920x1080 virtual area.
        /// </summary>
        private OrthographicCamera fontcam;

        //WORLD
        private Supermarkt _supermarkt;

        //Kollektierbare Items im Spiel
        private List<Item> testitems = new List<Item>();

        //Der zu steuernde Spieler
        private Player _player;

        //Der InpotHandler, welcher keyboardinput/gamepadinput verarbeitet
        private InputHandler _inputHandler;

        //das eine Lied
        private Song mainSong;

        /// <summary>
        /// The checkout object; its collision sides decide both cashing in and the bounce pushes in
        /// Update.
        /// </summary>
        private Kasse kasse;

        /// <summary>
        /// Running total of the scores of cashed-in items, copied into GameStats.score on each
        /// cash-in and reset to 0 by resetgame.
        /// </summary>
        private int score = 0;

        private SpriteFont font;
        /// <summary>
        /// Counts edge-detected Space presses: 0 shows the title, 1 shows the title with the
        /// raidlist on top, and reaching 2 calls resetgame. Later presses keep raising it, but no
        /// value above 1 draws an overlay.
        /// </summary>
        private int status;
        private Texture2D scorescreen;
        private Texture2D title;
        private Texture2D raidlist;
        /// <summary>
        /// The three reference items are drawn only as HUD icons at x 95, 195 and 295, just left of
        /// the counters printed at x 130, 230 and 330.
        /// </summary>
        private Item reference_tp;
        private Item reference_pasta;
        private Item reference_tomatosauce;

        /// <summary>
        /// Makes the game-over sound play once per game over; it is cleared again when Space
        /// restarts the round.
        /// </summary>
        private bool gameoversoundplayed = false;
        /// <summary>
        /// The previous frame's keyboard state, compared with the current one so that Space and
        /// Enter act once per press rather than on every frame they are held.
        /// </summary>
        private KeyboardState ksold;

        public Game1()
        {
            // The GraphicsDeviceManager has to exist before MonoGame runs Initialize, so it is
            // created in the constructor.
            _graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            //Fenster ist skalierbar
            Window.AllowUserResizing = true;
        }

        protected override void Initialize()
        {
            //Der ViewportAdapter regelt den die Größe des Spielbereichs/Viewports
            var viewportAdapter = new BoxingViewportAdapter(Window, GraphicsDevice, 1920, 1080);

            //Die Welt wird von der Kamera gemalt
            _camera = new OrthographicCamera(viewportAdapter);
            // Both cameras share one adapter, so HUD coordinates such as the 1047 used for the
            // cart message are in the same 1920x1080 virtual space as the world.
            fontcam = new OrthographicCamera(viewportAdapter);

            //Hier wird die Größe des Ausgabefensters gesetzt
            _graphics.PreferredBackBufferWidth = (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width / 2);
            _graphics.PreferredBackBufferHeight = (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height / 2);
            _graphics.IsFullScreen = false;
            // The preferred sizes only take effect here. On a 1920x1080 display the window opens
            // at 960x540, and the adapter letterboxes the virtual area into it.
            _graphics.ApplyChanges();


            //Anlegen neuer Spielobjekte|Variablen
            _inputHandler = new InputHandler(InputHandler.InputType.Keyboard, PlayerIndex.One);

            GameStats.initialtime = 360000;

            // resetgame calls resetAll too, so the first round and every restart pass through the
            // same GameStats reset; resetgame also adds resetTime.
            GameStats.resetAll();


            // base.Initialize calls LoadContent, so the cameras and the input handler already
            // exist when LoadContent binds actions to them.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // SoundPlayer's fields are static and are only assigned here; every Play call in
            // Update depends on this having run.
            SoundPlayer.dotz_1 = Content.Load<SoundEffect>("TestSFX/013-jump01");
            SoundPlayer.dotz_2 = Content.Load<SoundEffect>("TestSFX/dotz_2");
            SoundPlayer.dotz_3 = Content.Load<SoundEffect>("TestSFX/dotz_3");
            SoundPlayer.dotz_4 = Content.Load<SoundEffect>("TestSFX/dotz_4");
            SoundPlayer.cashregister = Content.Load<SoundEffect>("TestSFX/cashregister");
            SoundPlayer.pickup = Content.Load<SoundEffect>("TestSFX/pickupsound");
            SoundPlayer.gameover = Content.Load<SoundEffect>("TestSFX/scoresound");
            // The seven drop sounds are collected in a fresh list, so a second LoadContent call
            // would replace the list rather than append to it.
            SoundPlayer.drops = new List<SoundEffect>();
            SoundPlayer.drops.Add(Content.Load<SoundEffect>("TestSFX/004-drop01"));
            SoundPlayer.drops.Add(Content.Load<SoundEffect>("TestSFX/004-drop02"));
            SoundPlayer.drops.Add(Content.Load<SoundEffect>("TestSFX/004-drop03"));
            SoundPlayer.drops.Add(Content.Load<SoundEffect>("TestSFX/004-drop04"));
            SoundPlayer.drops.Add(Content.Load<SoundEffect>("TestSFX/009-dose01"));
            SoundPlayer.drops.Add(Content.Load<SoundEffect>("TestSFX/010-dose02"));
            SoundPlayer.drops.Add(Content.Load<SoundEffect>("TestSFX/010-dose03"));

            GameStats.gameover = false;


            //Load Fonts
            font = Content.Load<SpriteFont>("font");

            scorescreen = Content.Load<Texture2D>("TestGFX/scoreoverlay");
            title = Content.Load<Texture2D>("TestGFX/title");
            raidlist = Content.Load<Texture2D>("TestGFX/raidlist");

            //Initialisierung Zeichenmanager
            _spriteBatch = new SpriteBatch(GraphicsDevice);

            //Supermarkt Initialisierung
            _supermarkt = new Supermarkt(new Vector2(100, 200), Content.Load<Texture2D>("TestGFX/floorCatalog"), 32);

            //HIER WIRD DER ATLAS DER REGALE IN DIE WELT HINZUGefÜGT
            _supermarkt.addRegalTextureAtlas(
                new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/regal_ts_hor"),
                    Content.Load<Dictionary<string, Rectangle>>("TestGFX/regal_hor_ts_desc")));


            // The shelf atlas is registered before generateWorld, and the world is generated
            // before fillRegale stocks it; resetgame keeps the same generate-then-fill order.
            _supermarkt.generateWorld();


            kasse = new Kasse(new TextureAtlas("kasse",
                    Content.Load<Texture2D>("TestGFX/kasse"),
                    Content.Load<Dictionary<string, Rectangle>>("TestGFX/kasse_desc")),new Vector2(0,0),new Vector2(800,800));
            // The checkout starts on its "cash" animation; Update sets the same animation again on
            // every cash-in.
            kasse.setAnimation("cash");

            // Places the checkout relative to the world's size. For example, with Dimensions (40,
            // 30) and a FloorTilesize of 32 the product is (1280, 960), and subtracting (80, 160)
            // gives (1200, 800).
            kasse.Position = (_supermarkt.Dimensions * _supermarkt.FloorTilesize) -new Vector2(80,160);


            reference_tp = new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/item_klopapier"),
                    Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, new Vector2(95, 2), 3);
            // With a zero origin, each icon's top-left corner sits at the position given above,
            // which lines it up with the text row at y 4 to 5.
            reference_tp.AnimatedSprite.Origin = Vector2.Zero;

            // Every item, whatever its texture, is built with the item_klopapier_desc region map,
            // so each item texture has to follow that frame layout.
            reference_tomatosauce = new Item(new TextureAtlas("regal1",
                Content.Load<Texture2D>("TestGFX/tomatendose"),
                Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, new Vector2(195, 2), 2);

            reference_tomatosauce.AnimatedSprite.Origin = Vector2.Zero;

            reference_pasta = new Item(new TextureAtlas("regal1",
                Content.Load<Texture2D>("TestGFX/pasta"),
                Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, new Vector2(295, 2), 1);
            reference_pasta.AnimatedSprite.Origin = Vector2.Zero;



            // ContentManager caches loaded assets by name, so each texture and region map is read
            // once. Every Item still gets its own TextureAtlas wrapping the shared texture.
            for (int i = 0; i < 320; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/tomatendose"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero, 2));

            }

            // Only the item_klopapier, tomatendose and pasta items pass a final argument of 3, 2
            // or 1; every other texture uses the shorter constructor.
            for(int i= 0; i < 400; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/item_klopapier"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero, 3));

            }

            for (int i = 0; i < 300; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/pasta"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero, 1));

            }
            for (int i = 0; i < 400; i++)
            {
                    testitems.Add(new Item(new TextureAtlas("regal1",
                        Content.Load<Texture2D>("TestGFX/diskette"),
                         Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 320; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/tape"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }

            //NEW INGREDIENT LOADERS

            for (int i = 0; i < 200; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/olivenoel"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }  
            
            for (int i = 0; i < 200; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/banane"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 150; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/schaedel"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 320; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/krabbe"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 200; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/cow"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 320; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/vinyl"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 320; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/tomate"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 320; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/waffle"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 300; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/pepper"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 100; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/boingball"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 320; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/eier"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }
            for (int i = 0; i < 400; i++)
            {
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/bier"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

            }


            //FÜLLT JETZT DIE LISTE DER INHALTE DER REGALE
            for (int i = 0; i < 800; i++)
            {
                // Each of the 800 passes appends one item for each of 17 textures in a fixed
                // order, 13600 in all. Together with the 1740 and 3150 items from the blocks
                // above, the pool holds 18490 items before fillRegale.
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/item_klopapier"),
                    Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero, 3));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/tomatendose"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero, 2));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/diskette"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/tape"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/pasta"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero, 1));

                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/olivenoel"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));

                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/banane"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/schaedel"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/krabbe"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/cow"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/vinyl"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/tomate"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/waffle"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/pepper"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/boingball"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/eier"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));
                testitems.Add(new Item(new TextureAtlas("regal1",
                    Content.Load<Texture2D>("TestGFX/bier"),
                     Content.Load<Dictionary<string, Rectangle>>("TestGFX/item_klopapier_desc")), Vector2.Zero, Vector2.Zero));



            }


            //Regale werden mit den Waren gefüllt
            _supermarkt.fillRegale(testitems);

            //Hampster Player Init
            _player = new Player(
                new TextureAtlas("player",
                    Content.Load<Texture2D>("TestGFX/HampsterPlayerUnanimated"),
                    Content.Load<Dictionary<string, Rectangle>>("TestGFX/HampsterPlayerUnanimatedFrames")));
            // resetgame uses the same start position, so a restart puts the player back where the
            // first round began.
            _player.Position = new Vector2(100, 100);


            //Anhängen der bevorzugten Funktionen an den InputHandler
            _inputHandler.addAction("left_on", _player.turnLeft);
            _inputHandler.addAction("right_on", _player.turnRight);
            // The input handler calls these bound methods from processInput in Update, which runs
            // every frame, including on the title screens and after game over.
            _inputHandler.addAction("up_on", _player.accellerate);
            _inputHandler.addAction("down_on", _player.brake);


            //Playlist=Song laden
            mainSong = Content.Load<Song>("TestGFX/pelvilor_toiletpaper_hampster");
            // IsRepeating is set right after Play, so the song loops for the whole session, across
            // restarts and game over.
            MediaPlayer.Play(mainSong);
            MediaPlayer.IsRepeating = true;

        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Starts a new round without reloading content: it resets GameStats and the time, rebuilds
        /// and restocks the world, and returns the player and score to their starting values.
        /// Update calls it when Space is pressed after game over and when status reaches 2.
        /// </summary>
        public void resetgame()
        {
            GameStats.resetAll();
            GameStats.resetTime();

            // FloorItems is cleared before the world is generated again, so items from the
            // previous round don't carry into the new one.
            _supermarkt.FloorItems.Clear();
            _supermarkt.generateWorld();
            _supermarkt.fillRegale(testitems);

            _player.Position = new Vector2(100, 100);
            _player.CollectedItems.Clear();
            _player.Speed = Vector2.Zero;
            score = 0;
            // Clearing Speed and the heading as well means the player starts at rest and facing
            // the initial direction, not with the momentum left over from the last round.
            _player.DirectionRad = 0;

            // gameover is cleared last, after the world and player are rebuilt, so the main update
            // in Update only runs against the new round's state.
            GameStats.gameover = false;
        }
        protected override void Update(GameTime gameTime)
        {
            /** MONOGAME BILDERFETZEN**/
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                Exit();

            // Toggles once, on the frame Enter goes down while Alt is held; ksold is still the last
            // frame's keyboard here. The back buffer is set to the full display size before the
            // toggle.
            if (Keyboard.GetState().IsKeyDown(Keys.LeftAlt))
                if (Keyboard.GetState().IsKeyDown(Keys.Enter) && ksold.IsKeyUp(Keys.Enter))
                {
                    // These take the full display size; the toggle below then switches to
                    // fullscreen or back. The window size set in Initialize isn't restored when
                    // leaving fullscreen.
                    _graphics.PreferredBackBufferWidth = (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width);
                    _graphics.PreferredBackBufferHeight = (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height);
                    _graphics.ApplyChanges();
                    _graphics.ToggleFullScreen();
                }


            // No edge check is needed here because resetgame clears gameover, so holding Space
            // resets only once.
            if (Keyboard.GetState().IsKeyDown(Keys.Space) && GameStats.gameover)
            {
                //ENDE DES SPIELS
                gameoversoundplayed = false;
                resetgame();
            }

            // Plays on the first frame that gameover is seen as true; the flag then blocks repeats
            // until the Space restart above clears it.
            if(GameStats.gameover && !gameoversoundplayed)
            {
                SoundPlayer.gameover.Play(0.6F, 0, 0);
                gameoversoundplayed = true;
            }
                

            _inputHandler.processInput();



            // The world updates under the title overlays while status is 0 or 1, because gameover
            // starts out false. Reaching 2 therefore calls resetgame, so the round starts from a
            // fresh world and timer.
            var state = Keyboard.GetState();
            if (state.IsKeyDown(Keys.Space))
            {
                // Edge detection: ksold still holds last frame's state, so status rises once per
                // press, not once per frame.
                if (ksold.IsKeyUp(Keys.Space))
                {
                    status++;
                    if (status == 2)
                    {
                        resetgame();
                    }
                }
              
            }
            // Stored only after both the Alt+Enter and Space checks have read the previous state.
            ksold = state;


            //Das eigentliche Hauptupdate
            if (!GameStats.gameover)
            {
                _player.move();
                // The camera is centered on the player after move, so the view shows this frame's
                // position.
                _camera.LookAt(_player.Position);
                // Rotate adds the stick's X value every frame, so holding the stick keeps turning
                // the view instead of setting a fixed angle.
                _camera.Rotate(GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.X);
                // The player's animation advances only on frames where the left stick is off
                // center; keyboard input alone leaves the frame unchanged.
                if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X != 0 || GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y != 0)
                _player.updateAnimation((float)gameTime.ElapsedGameTime.TotalSeconds);
                _player.updateCollisions();


                // Collisions with the world are handled after the player has moved and its
                // collision data has been updated this frame.
                _supermarkt.handleCollisionsWithPlayer(_player);

                kasse.updateAnimation((float)gameTime.ElapsedGameTime.TotalSeconds, 2);


                // Cashing in happens on the left side only. Each collected item's Score is added
                // to score, for example items scoring 3, 2 and 1 raise 10 to 16. The register
                // sound plays only if the cart isn't empty.
                if (_player.CollisionObject.isTouchingLeft(kasse.CollisionObject))
                {                   
                    kasse.setAnimation("cash");
                    if (_player.CollectedItems.Count > 0)
                    {
                        SoundPlayer.cashregister.Play(0.5F, 0, 0);
                    }
                   
                    foreach(Item item  in _player.CollectedItems)
                    {
                        score = score + item.Score;
                        GameStats.score = score;
                    }
                    // These three GameStats counters, printed beside the reference icons in Draw,
                    // go back to zero together with the cart.
                    GameStats.tp = 0;
                    GameStats.dosentomaten = 0;
                    GameStats.pasta = 0;
                    _player.CollectedItems.Clear();
                }
                // Each side is checked on its own and pushes the player 2 units away from the
                // checkout, so a corner contact can apply two pushes in one frame.
                if (_player.CollisionObject.isTouchingLeft(kasse.CollisionObject))
                {
                    _player.driftBounce(new Vector2(-2, 0));
                }
                if (_player.CollisionObject.isTouchingRight(kasse.CollisionObject))
                {
                    _player.driftBounce(new Vector2(2, 0));
                }
                if (_player.CollisionObject.isTouchingUp(kasse.CollisionObject))
                {
                    _player.driftBounce(new Vector2(0, -2));
                }
                if (_player.CollisionObject.isTouchingDown(kasse.CollisionObject))
                {
                    _player.driftBounce(new Vector2(0, 2));
                }
            }

            // The timer only runs while the game isn't over, so the time shown on the score screen
            // stays frozen.
            if (!GameStats.gameover)
            {
                GameStats.tickTime();
            }



            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            var viewMatrix = _camera.GetViewMatrix();
            // The world pass uses the following camera's matrix, so all three objects are drawn in
            // world coordinates.
            _spriteBatch.Begin(transformMatrix: viewMatrix);
            _supermarkt.render(_spriteBatch);
            _player.render(_spriteBatch);
            // SpriteBatch draws in call order, so the checkout appears over the player, and the
            // player over the supermarket.
            kasse.render(_spriteBatch);
            _spriteBatch.End();

            //FONT CAMERA
            var viewMatrix2 = fontcam.GetViewMatrix();
            // HUD text is drawn twice: in black offset by one pixel as a shadow, then in color on
            // top.
            _spriteBatch.Begin(transformMatrix: viewMatrix2);
            _spriteBatch.DrawString(font, _player.CollectedItems.Count.ToString(), new Vector2(5, 5), Color.Black);

            // From 40 collected items on, the count turns red and the checkout hint appears near
            // the bottom of the 1080-high virtual area.
            if (_player.CollectedItems.Count < 40)
            {
                _spriteBatch.DrawString(font, _player.CollectedItems.Count.ToString(), new Vector2(4, 4), Color.White);
            }
            else
            {
                _spriteBatch.DrawString(font, _player.CollectedItems.Count.ToString(), new Vector2(4, 4), Color.Red);
                _spriteBatch.DrawString(font, "Cart full. Visit checkout.", new Vector2(5, 1047), Color.Black);
                _spriteBatch.DrawString(font, "Cart full. Visit checkout.", new Vector2(4, 1046), Color.Red);
            }


            //Brainfuckstatistiken
            _spriteBatch.DrawString(font, ":", new Vector2((60 + 1), 5), Color.Black);
            _spriteBatch.DrawString(font, ":", new Vector2((60), 4), Color.White);

            // The icons use the positions set in LoadContent, which leave room for the counters to
            // their right.
            reference_tp.render(_spriteBatch);
            reference_tomatosauce.render(_spriteBatch);
            reference_pasta.render(_spriteBatch);

            _spriteBatch.DrawString(font, GameStats.tp.ToString(), new Vector2((130 + 1), 5), Color.Black);
            _spriteBatch.DrawString(font, GameStats.tp.ToString(), new Vector2((130), 4), Color.White);

            _spriteBatch.DrawString(font, GameStats.dosentomaten.ToString(), new Vector2((230 + 1), 5), Color.Black);
            _spriteBatch.DrawString(font, GameStats.dosentomaten.ToString(), new Vector2((230), 4), Color.White);


            _spriteBatch.DrawString(font, GameStats.pasta.ToString(), new Vector2((330 + 1), 5), Color.Black);
            _spriteBatch.DrawString(font, GameStats.pasta.ToString(), new Vector2((330), 4), Color.White);

            // The time is shown divided by 1000, so a timeleft of 360000 would read as "Time :
            // 360".
            _spriteBatch.DrawString(font, "Time : " + (GameStats.timeleft/1000), new Vector2((430 + 1), 5), Color.Black);
            _spriteBatch.DrawString(font, "Time : " + (GameStats.timeleft / 1000), new Vector2((430), 4), Color.White);

            _spriteBatch.DrawString(font, "Score : " + GameStats.score, new Vector2((711), 5), Color.Black);
            _spriteBatch.DrawString(font, "Score : " + GameStats.score, new Vector2((710), 4), Color.White);



            // The score screen is drawn over the HUD. The score is centered at x 960: a string 120
            // wide starts at x 900, at y 580.
            if (GameStats.gameover)
            {
                _spriteBatch.Draw(scorescreen, new Vector2(0, 0), Color.White);
                Vector2 stringwidth = font.MeasureString(GameStats.score.ToString()); //scorestring
                Vector2 position = new Vector2((1920 / 2) - stringwidth.X / 2, 580);
                _spriteBatch.DrawString(font, GameStats.score.ToString(), position, Color.Black);
            }
            // The title overlays come after everything else in this pass, so they cover the HUD
            // and the score screen; at status 1 the raidlist is drawn on top of the title.
            if(status == 0 || status == 1)
            {
                _spriteBatch.Draw(title, new Vector2(0, 0), Color.White);
            }
            if(status == 1)
            {
                _spriteBatch.Draw(raidlist, new Vector2(0, 0), Color.White);
            }

            // The frame rate is the reciprocal of the frame's duration; a frame lasting 1/60 s
            // gives 60.
            GameStats.framerate = 1 / (float)gameTime.ElapsedGameTime.TotalSeconds;

            _spriteBatch.End();


            base.Draw(gameTime);
        }
    }


}
