/*
 * Builds and runs a supermarket level: a random tile floor, four wall boxes around it, rows of
 * shelves filled with items, and loose items lying on the floor. Callers construct it, add at
 * least one shelf atlas, call generateWorld, then fillRegale, because generateRegale reads
 * regalTextureAtlases[0] and fillRegale and the collision and render methods read the shelf list
 * that generateWorld creates. Each frame handleCollisionsWithPlayer pushes the player off walls
 * and shelves, knocks shelf items into floorItems, and moves touched floor items into the player's
 * collection. render draws floor, shelves, then floor items, so later layers sit on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.TextureAtlases;

namespace Hampster_Raid
{
    internal class Supermarkt
    {
        private Texture2D floorTileCatalog;
        /// <summary>
        /// One catalog tile index per floor cell, indexed [x, y] in tile units.
        /// </summary>
        private int[,] floorTileIndice;
        /// <summary>
        /// Size in tiles, not pixels; pixel extents are dimensions times floorTilesize throughout.
        /// </summary>
        private Vector2 dimensions;
        private int floorTilesize;
        private int numFloorTilesInCatalogX;
        private int numFloorTilesInCatalogY;
        /// <summary>
        /// Exactly four boxes in the order left, up, right, down; handleBoundaryCollisions loops
        /// over indices 0 to 3.
        /// </summary>
        private CollisionObject[] WorldCollisionBounds;
        private List<ShopInterieur> regale;
        private List<TextureAtlas> regalTextureAtlases;
        private Random rnd;
        private List<Item> floorItems;

        public int FloorTilesize
        {
            get => floorTilesize;
            set => floorTilesize = value;
        }

        public Vector2 Dimensions
        {
            get => dimensions;
            set => dimensions = value;
        }

        internal List<Item> FloorItems
        {
            get => floorItems;
            set => floorItems = value;
        }

        /// <summary>
        /// Only allocates state; nothing is generated until generateWorld. Fractional dimensions
        /// are truncated when sizing the tile array.
        /// </summary>
        public Supermarkt(Vector2 dimensions, Texture2D floorTileCatalog, int floorTilesize)
        {
            this.rnd = new Random();

            this.floorTilesize = floorTilesize;

            this.floorTileIndice = new int[(int) dimensions.X, (int) dimensions.Y];

            this.floorTileCatalog = floorTileCatalog;

            this.dimensions = new Vector2(dimensions.X, dimensions.Y);

            this.regalTextureAtlases = new List<TextureAtlas>();

            floorItems = new List<Item>();
            
            
        }

        /// <summary>
        /// Items go in runs to one random shelf. The count check runs after each add, so the first
        /// shelf gets 21 items (counts 0 to 20) and later runs get 20 (counts 1 to 20). The same
        /// shelf can be drawn again.
        /// </summary>
        public void fillRegale(List<Item> items)
        {
            int randomRegalIndex = rnd.Next(0, regale.Count);
            int count = 0;
            foreach (Item item in items)
            {
                regale[randomRegalIndex].addItem(item);

                if (count == 20)
                {
                    randomRegalIndex = rnd.Next(0, regale.Count);
                    count = 0;
                }

                count++;
            }

            // Thins the shelves with 1250 removal calls, each on a random shelf at a random index
            // from 0 to 39.
            for (int i = 0; i < 1250; i++)
            {
                regale[rnd.Next(0, this.regale.Count)].removeItemAtIndex(rnd.Next(40));
            }
        }

        /// <summary>
        /// Floor first, since it sets the catalog tile counts that renderFloor divides by; shelves
        /// last, since they need an atlas.
        /// </summary>
        public void generateWorld()
        {
            this.generateFloor();
            this.generateCollisionBounds();
            this.generateRegale();
        }

        public void addRegalTextureAtlas(TextureAtlas t)
        {
            this.regalTextureAtlases.Add(t);
        }

        private void generateFloor()
        {
            // Integer division: a 256x128 catalog with 32-pixel tiles gives 8x4, so indices 0 to
            // 31.
            this.numFloorTilesInCatalogX = this.floorTileCatalog.Width / this.floorTilesize;
            this.numFloorTilesInCatalogY = this.floorTileCatalog.Height / this.floorTilesize;
            for (int x = 0; x < dimensions.X; x++)
            {
                for (int y = 0; y < dimensions.Y; y++)
                {
                    floorTileIndice[x, y] =
                        rnd.Next(0, this.numFloorTilesInCatalogX * this.numFloorTilesInCatalogY);
                }
            }
        }

        /// <summary>
        /// Builds one horizontal row of shelves at pixel height yPos, placed side by side one
        /// texture width apart, each centred on its slot.
        /// </summary>
        private List<ShopInterieur> generateRegalReihe(int yPos)
        {
            // One shelf per 320 pixels of floor width: 20 tiles of 32 pixels give 640 / 320 = 2
            // shelves.
            int reihenAnzahl = (int) (this.floorTilesize * this.dimensions.X / 320);

            List<ShopInterieur> reihe = new List<ShopInterieur>();

            for (int i = 0; i < reihenAnzahl; i++)
            {
                reihe.Add(new ShopInterieur(this.regalTextureAtlases[0], Vector2.Zero,
                    new Vector2(this.regalTextureAtlases[0].Texture.Width * i +
                                this.regalTextureAtlases[0].Texture.Width / 2, yPos)));
            }

            // The bound is redrawn on each pass, so the first pass always removes a shelf and the
            // second removes another only when the draw is 2, about half the time.
            for (int i = 0; i < rnd.Next(1, 3); i++)
            {
                reihe.RemoveAt(rnd.Next(0, reihe.Count));
            }

            return reihe;
        }

        private void generateRegale()
        {
            this.regale = new List<ShopInterieur>();
            // Rows every 400 pixels, minus one so none sits on the bottom edge: 50 tiles of 32
            // pixels give 1600 / 400 - 1 = 3 rows at y 400, 800 and 1200.
            int reihenAnzahl = (int) ((this.floorTilesize * this.dimensions.Y) / 400) - 1;

            for (int i = 0; i < reihenAnzahl; i++)
            {
                this.regale.AddRange(this.generateRegalReihe(400 + i * 400));
            }
        }

        /// <summary>
        /// Tests each wall side by side; every test that passes calls driftBounce with a 2-unit
        /// vector on that axis, so several can fire in one frame.
        /// </summary>
        public void handleBoundaryCollisions(Player player)
        {
            for (int i = 0; i < 4; i++)
            {

                if (player.CollisionObject.isTouchingLeft(WorldCollisionBounds[i]))
                {
                    
                    player.driftBounce(new Vector2(-2, 0));
                }

                if (player.CollisionObject.isTouchingRight(WorldCollisionBounds[i]))
                {
                    
                    player.driftBounce(new Vector2(2, 0));
                }

                if (player.CollisionObject.isTouchingUp(WorldCollisionBounds[i]))
                {
                    
                    player.driftBounce(new Vector2(0, -2));
                }

                if (player.CollisionObject.isTouchingDown(WorldCollisionBounds[i]))
                {
                    
                    player.driftBounce(new Vector2(0, 2));
                }
            }
        }

        /// <summary>
        /// Pushes the player off shelves, spills items when a shelf is touched, then collects loose
        /// floor items the player touches.
        /// </summary>
        public void handleRegalCollisions(Player player)
        {
            foreach (ShopInterieur reg in regale)
            {
                if (player.CollisionObject.isTouchingLeft(reg.CollisionObject))
                {
                    player.driftBounce(new Vector2(-2, 0));
                }

                if (player.CollisionObject.isTouchingRight(reg.CollisionObject))
                {
                    player.driftBounce(new Vector2(2, 0));
                }

                if (player.CollisionObject.isTouchingUp(reg.CollisionObject))
                {
                    player.driftBounce(new Vector2(0, -2));
                }

                if (player.CollisionObject.isTouchingDown(reg.CollisionObject))
                {
                    player.driftBounce(new Vector2(0, 2));
                }

                if (player.CollisionObject.isTouching(reg.CollisionObject))
                {
                    // Product of both speed components over 4: speed (4, 2) gives 2, while moving
                    // along one axis gives 0.
                    float speedScore = (Math.Abs(player.Speed.X) * Math.Abs(player.Speed.Y)) / 4;

                    foreach (Item item in reg.ContainedItems)
                    {
                        // Each item on the shelf turns by a random angle of up to speedScore / 8,
                        // in a random direction.
                        item.Rotation += (rnd.Next(2) == 1 ? 1 : -1) * (float) (rnd.NextDouble() * (speedScore / 8));
                    }

                    // Runs at least once, then up to the score's ceiling: a score of 2.5 gives
                    // three throw attempts (i = 0, 1, 2).
                    for (int i = 0; i < (speedScore < 1 ? 1 : speedScore); i++)
                    {
                        // A null result means nothing was thrown for that index.
                        Item thrownItem = reg.throwItem(rnd.Next(40));
                        if (thrownItem != null)
                        {
                            // X offset is -10 to 9; Y is 180 up or down plus -20 to 49, so the
                            // item lands clear above or below the shelf row.
                            thrownItem.moveItem(new Vector2(
                                rnd.Next(-10, 10),
                                (rnd.Next(2) == 1 ? 1 : -1) * 180 + rnd.Next(-20, 50)
                            ));
                            
                            floorItems.Add(thrownItem);
                            SoundPlayer.playdrop();
                        }
                    }

                    //wenn Spieler in die regale fährt kann es sein dass er items abwirft
                }
            }

            // Collected items are buffered because floorItems cannot change while it is being
            // enumerated; the cap of 40 counts this frame's buffer too.
            List<Item> tempCollectedItems = new List<Item>();
            foreach (Item item in floorItems)
            {
                if (player.CollisionObject.isTouching(item.CollisionObject) &&
                    player.CollectedItems.Count + tempCollectedItems.Count < 40
                    && item.iscollectible)
                {
                    // Random X origin from -32 to -1 with Y fixed at 16.
                    item.AnimatedSprite.Origin =
                        new Vector2(rnd.Next(32) -
                                    32, 16); //item versetzt sprite um es in die mitte der collisionbox zu setzen
                    SoundPlayer.pickup.Play(0.3f, 0, 0);
                    tempCollectedItems.Add(item);

                    // Only scores 1, 2 and 3 are tallied; other scores are collected without a
                    // stat.
                    switch (item.Score)
                    {
                        case 1:
                            GameStats.pasta++;
                            break;

                        case 2:
                            GameStats.dosentomaten++;
                            break;

                        case 3:
                            GameStats.tp++;
                            break;
                    }
                }

                // Runs for every floor item, collected or not.
                item.updateAnimation(0, 25);
            }

            player.CollectedItems.AddRange(tempCollectedItems);
            // Except has set semantics, so this also drops duplicate entries from floorItems.
            floorItems = floorItems.Except(tempCollectedItems).ToList();
        }

        public void handleCollisionsWithPlayer(Player p)
        {
            this.handleBoundaryCollisions(p);
            this.handleRegalCollisions(p);
        }

        /// <summary>
        /// Each wall is one tile thick and lies just outside the floor: left at x = -tile, top at y
        /// = -tile, right at x = width and bottom at y = height in pixels.
        /// </summary>
        private void generateCollisionBounds()
        {
            this.WorldCollisionBounds = new CollisionObject[4];
            //left
            this.WorldCollisionBounds[0] = new CollisionObject(
                new Vector2(floorTilesize, dimensions.Y * floorTilesize),
                new Vector2(-floorTilesize, 0), CollisionObject.Origins.TopLeft);

            //up
            this.WorldCollisionBounds[1] = new CollisionObject(
                new Vector2(dimensions.X * floorTilesize,floorTilesize),
                new Vector2(0, -floorTilesize), CollisionObject.Origins.TopLeft);

            //right
            this.WorldCollisionBounds[2] = new CollisionObject(
                new Vector2(floorTilesize, dimensions.Y * floorTilesize),
                new Vector2(dimensions.X * floorTilesize, 0), CollisionObject.Origins.TopLeft);

            //down
            this.WorldCollisionBounds[3] = new CollisionObject(
                new Vector2(dimensions.X * floorTilesize, floorTilesize),
                new Vector2(0, dimensions.Y * floorTilesize), CollisionObject.Origins.TopLeft);
        }

        /// <summary>
        /// Row-major lookup: with 8 tiles per catalog row and 32-pixel tiles, index 10 maps to (64,
        /// 32).
        /// </summary>
        private Vector2 catalogIndexToVectorHelper(int index)
        {
            return new Vector2((index % numFloorTilesInCatalogX) * floorTilesize,
                (index / this.numFloorTilesInCatalogX) * floorTilesize);
        }

        public Texture2D getTexture()
        {
            return this.floorTileCatalog;
        }

        /// <summary>
        /// Must run after generateFloor sets numFloorTilesInCatalogX; until then it is zero and the
        /// modulo in catalogIndexToVectorHelper throws. Row i is y and column j is x, matching the
        /// [x, y] array layout.
        /// </summary>
        public void renderFloor(SpriteBatch sb)
        {
            for (int i = 0; i < dimensions.Y; i++)
            {
                for (int j = 0; j < dimensions.X; j++)
                {
                    Rectangle catalogPosition =
                        new Rectangle((catalogIndexToVectorHelper(
                            floorTileIndice[j, i])).ToPoint(),
                            new Point(floorTilesize, floorTilesize));
                    sb.Draw(
                        floorTileCatalog,
                        new Vector2(j * floorTilesize, i * floorTilesize),
                        catalogPosition,
                        Color.White,
                        0f,
                        Vector2.Zero,
                        1f,
                        SpriteEffects.None,
                        0f
                    );
                }
            }
        }

        public void renderRegale(SpriteBatch sb)
        {
            foreach (ShopInterieur r in this.regale)
            {
                r.render(sb);
            }
        }

        /// <summary>
        /// Floor items are drawn last so they appear above both floor and shelves.
        /// </summary>
        public void render(SpriteBatch sb)
        {
            this.renderFloor(sb);
            this.renderRegale(sb);
            foreach (Item item in floorItems)
            {
                item.render(sb);
            }
        }
    }
}
