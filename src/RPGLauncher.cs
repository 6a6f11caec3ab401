/*
 * Gives a carryable rocket launcher and the rocket it fires. Each Update takes facing from the
 * holder: a player's horizontal input, or a scavenger's look direction. It fires when the launcher
 * is loaded and throw is held, and it reloads after the player holds pickup for 40 ticks with a
 * rocket in hand. Shoot adds an abstract rocket to the room, realizes it and sends it flying with
 * recoil. A fired rocket speeds up each tick and explodes on touching anything, and Explode checks
 * slatedForDeletetion so the blast happens once. The loaded flag lives on the abstract object,
 * where the sprites, saves and scavenger scores read it.
 */
using Fisobs.Core;
using RWCustom;
using CoralBrain;
using MoreSlugcats;
using UnityEngine;

namespace RPGLauncher;

public class RPGLauncher : PlayerCarryableItem, IDrawable
{
    /// <summary>
    /// Muzzle point, refreshed at the end of every Update: 50 units along facingDir and 13 up from
    /// the chunk. For example, a chunk at (100, 200) facing left gives (50, 213).
    /// </summary>
    public Vector2 rocketPos;
    /// <summary>
    /// Counts ticks with pickup held while a rocket is in one of the player's grasps. Loading at 40
    /// resets it, and so does a tick with pickup held but no rocket.
    /// </summary>
    private int reloadCounter;

    public AbstractRPG Abstr { get; }

    /// <summary>
    /// Only ever set to 1 or -1 by Update. It flips the sprites, offsets rocketPos and sets the
    /// direction of both the shot and the recoil.
    /// </summary>
    public int facingDir = 1;

    public RPGLauncher(AbstractRPG abstr, Vector2 pos, Vector2 vel) : base(abstr)
    {
        Abstr = abstr;
        
        // A single chunk of radius 10 and mass 0.35 carries all the physics; the drawing and
        // rocketPos both read firstChunk.
        this.bodyChunks = new BodyChunk[1];
        this.bodyChunks[0] = new BodyChunk(this, 0, Vector2.zero, 10f, 0.35f);
        this.bodyChunkConnections = new PhysicalObject.BodyChunkConnection[0];
        this.airFriction = 0.999f;
        this.gravity = 0.9f;
        this.bounce = 0f;
        this.surfaceFriction = 0.4f;
        this.collisionLayer = 1;
        this.waterFriction = 0.98f;
        this.buoyancy = 0.4f;
        this.firstChunk.loudness = 4f;
    }

    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
    }

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        // Sprite 0 is the launcher and sprite 1 the loaded overlay, which stays hidden until
        // DrawSprites sees Abstr.loaded. Both use the same anchor and the same 0.3 scale so that
        // they line up.
        sLeaser.sprites = new FSprite[2];
        sLeaser.sprites[1] = new FSprite("RPGLauncherLoad", true);
        sLeaser.sprites[0] = new FSprite("RPGLauncher", true);
        sLeaser.sprites[0].scale = 0.3f;
        sLeaser.sprites[0].anchorX = 0.65f;
        sLeaser.sprites[0].anchorY = 0.25f;
        sLeaser.sprites[1].anchorX = 0.65f;
        sLeaser.sprites[1].anchorY = 0.25f;
        sLeaser.sprites[1].isVisible = false;
        sLeaser.sprites[1].scale = 0.3f;
        AddToContainer(sLeaser, rCam, null);
    }

    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        if (newContatiner == null)
        {
            newContatiner = rCam.ReturnFContainer("Items");
        }
        // Added in order so sprite 1 ends up over sprite 0 in container order.
        for (int i = 0; i < sLeaser.sprites.Length; i++)
        {
            sLeaser.sprites[i].RemoveFromContainer();
            newContatiner.AddChild(sLeaser.sprites[i]);
        }
    }

    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        // Both sprites sit at the chunk position, interpolated by timeStacker between the last
        // tick and this one, minus the camera offset.
        sLeaser.sprites[0].x = Mathf.Lerp(this.firstChunk.lastPos.x, this.firstChunk.pos.x, timeStacker) - camPos.x;
        sLeaser.sprites[0].y = Mathf.Lerp(this.firstChunk.lastPos.y, this.firstChunk.pos.y, timeStacker) - camPos.y;
        sLeaser.sprites[1].x = Mathf.Lerp(this.firstChunk.lastPos.x, this.firstChunk.pos.x, timeStacker) - camPos.x;
        sLeaser.sprites[1].y = Mathf.Lerp(this.firstChunk.lastPos.y, this.firstChunk.pos.y, timeStacker) - camPos.y;
        sLeaser.sprites[1].isVisible = Abstr.loaded;
        // Flips by the sign of scaleX; the size must stay 0.3 to match InitiateSprites.
        if (facingDir < 0)
        {
            sLeaser.sprites[0].scaleX = -0.3f;
            sLeaser.sprites[1].scaleX = -0.3f;
        }
        else
        {
            sLeaser.sprites[0].scaleX = 0.3f;
            sLeaser.sprites[1].scaleX = 0.3f;
        }
        // The sprites are dropped once the launcher is deleted or is no longer in the camera's
        // room.
        if (this.slatedForDeletetion || this.room != rCam.room)
        {
            sLeaser.CleanSpritesAndRemove();
        }
    }

    public override void Update(bool eu)
    {
        base.Update(eu);

        // Only the first grabber steers or fires the launcher.
        if (grabbedBy.Count > 0)
        {
            if (grabbedBy[0].grabber is Player)
            {
                var self = grabbedBy[0].grabber as Player;
                Player.InputPackage input = self.input[0];
                // With no horizontal input, the last facing is kept.
                if (input.x != 0)
                {
                    facingDir = input.x;
                }
                // Shoot clears loaded, so holding throw sends out only one rocket per load.
                if (Abstr.loaded && input.thrw)
                {
                    Shoot(self);
                }
                // Reloading only happens while the launcher is unloaded and pickup is held, and
                // the first rocket found in the player's grasps is the one used.
                if (input.pckp && !Abstr.loaded)
                {
                    bool gotRocket = false;
                    Rocket rkt = null;
                    for (int j = 0; j < self.grasps.Length; j++)
                    {
                        if (self.grasps[j] != null && (self.grasps[j].grabbed is Rocket))
                        {
                            reloadCounter += 1;
                            gotRocket = true;
                            rkt = self.grasps[j].grabbed as Rocket;
                            break;
                        }
                    }
                    // Releasing pickup does not reset the count. Only a tick with pickup held and
                    // no rocket does, so the count can build up across separate presses.
                    if (!gotRocket)
                    {
                        reloadCounter = 0;
                    }
                    // Exact equality: at 40 ticks (about a second at 40 ticks per second) it loads
                    // once; loaded then stops this branch, and the count starts again for the next reload.
                    if (reloadCounter == 40)
                    {
                        Abstr.loaded = true;
                        reloadCounter = 0;
                        this.room.PlaySound(SoundID.Gate_Clamp_Lock, firstChunk, false, 1f, 4f);
                        (self.graphicsModule as PlayerGraphics).swallowing = 10;
                        rkt?.Destroy();
                    }
                }
            }
            else
            {
                // Among non-player holders, only a scavenger changes facing. It takes the sign of
                // its head look x, and zero counts as left.
                var self = grabbedBy[0].grabber as Scavenger;
                if (self != null)
                {
                    facingDir = self.HeadLookDir.x > 0 ? 1 : -1;
                }
            }

        }
        rocketPos = this.firstChunk.pos + new Vector2(50 * facingDir, 13);
    }
    /// <summary>
    /// Called from the player branch above and from the scavenger throw hook in RPGmain. It does
    /// not check loaded itself.
    /// </summary>
    public void Shoot(Creature shotBy)
    {
        // make a rocket
        AbstractRPG.Rocket absRocket = new(this.room.world, this.room.GetWorldCoordinate(this.rocketPos), this.room.game.GetNewID());
        this.room.abstractRoom.AddEntity(absRocket);
        absRocket.RealizeInRoom();

        // The cast expects the object built by AbstractRPG.Rocket.Realize, which places it at the
        // tile middle, so its position is moved to the muzzle next.
        Rocket rocket = absRocket.realizedObject as Rocket;
        rocket.firstChunk.pos = rocketPos;
        rocket.Shooting = true;
        rocket.facingDir = this.facingDir;
        // Fired rockets use gravity 0.3 in place of the 0.5 set in their constructor.
        rocket.gravity = 0.3f;
        rocket.thrownBy = shotBy;
        // The rocket keeps the launcher's velocity plus 20 along facing. For example, a still
        // launcher facing left launches it at (-20, 0).
        rocket.firstChunk.vel = this.firstChunk.vel + Vector2.right * facingDir * 20f;
        this.room.PlaySound(SoundID.Flare_Bomb_Burn, rocket.firstChunk, true, 1.5f, 1.5f);
        this.room.PlaySound(SoundID.Firecracker_Burn, rocket.firstChunk, true, 1.5f, 2f);
        Abstr.loaded = false;
        // Recoil: both the launcher and the shooter's main chunk are pushed 50 against the shot
        // direction.
        this.firstChunk.vel -= Vector2.right * facingDir * 50f;
        shotBy.mainBodyChunk.vel -= Vector2.right * facingDir * 50f;
    }

    public override void PlaceInRoom(Room placeRoom)
    {
        base.PlaceInRoom(placeRoom);
        for (int i = 0; i < this.bodyChunks.Length; i++)
        {
            // Each chunk is snapped to the middle of the abstract tile before NewRoom joins the
            // room.
            this.bodyChunks[i].HardSetPosition(placeRoom.MiddleOfTile(this.abstractPhysicalObject.pos));
        }
        NewRoom(placeRoom);
    }
    //ROCKET
    public class Rocket : PlayerCarryableItem, IDrawable, SharedPhysics.IProjectileTracer
    {
        /// <summary>
        /// The creature that fired the rocket; it is handed to the Explosion as the creature
        /// responsible.
        /// </summary>
        public Creature thrownBy;
        public AbstractRPG.Rocket Abstr { get; }
        public int facingDir = 1;
        /// <summary>
        /// True only for rockets sent out by Shoot. It turns on the thrust, the sparks and
        /// exploding on contact, and RPGProperties.Rocket uses it to block grabbing.
        /// </summary>
        public bool Shooting = false;

        public Rocket(AbstractRPG.Rocket abstr, Vector2 pos, Vector2 vel): base(abstr)
        {
            this.Abstr = abstr;

            this.bodyChunks = new BodyChunk[1];
            // Lighter and bouncier than the launcher: radius 5, mass 0.2 and bounce 0.4.
            this.bodyChunks[0] = new BodyChunk(this, 0, Vector2.zero, 5f, 0.2f);
            this.bodyChunkConnections = new PhysicalObject.BodyChunkConnection[0];
            this.airFriction = 0.999f;
            this.gravity = 0.5f;
            this.bounce = 0.4f;
            this.surfaceFriction = 0.4f;
            this.collisionLayer = 1;
            this.waterFriction = 0.98f;
            this.buoyancy = 0.1f;
            this.firstChunk.loudness = 4f;
        }

        public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
        }

        public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            sLeaser.sprites = new FSprite[1];
            sLeaser.sprites[0] = new FSprite("RPGRocket", true);
            sLeaser.sprites[0].scale = 0.3f;
            AddToContainer(sLeaser, rCam, null);
        }

        public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            if (newContatiner == null)
            {
                newContatiner = rCam.ReturnFContainer("Items");
            }
            // This loop runs back to front, but with a single sprite the order has no effect.
            for (int i = sLeaser.sprites.Length - 1; i >= 0; i--)
            {
                sLeaser.sprites[i].RemoveFromContainer();
                newContatiner.AddChild(sLeaser.sprites[i]);
            }
        }

        public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            sLeaser.sprites[0].x = Mathf.Lerp(this.firstChunk.lastPos.x, this.firstChunk.pos.x, timeStacker) - camPos.x;
            sLeaser.sprites[0].y = Mathf.Lerp(this.firstChunk.lastPos.y, this.firstChunk.pos.y, timeStacker) - camPos.y;
            // The sign is the opposite of the launcher's flip: facing right draws with scaleX
            // -0.3.
            if (facingDir < 0)
            {
                sLeaser.sprites[0].scaleX = 0.3f;
            }
            else
            {
                sLeaser.sprites[0].scaleX = -0.3f;
            }
            if (this.slatedForDeletetion || this.room != rCam.room)
            {
                sLeaser.CleanSpritesAndRemove();
            }
        }

        /// <summary>
        /// A fired rocket explodes on any object collision, while an idle rocket acts as a plain
        /// item.
        /// </summary>
        public override void Collide(PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            if (Shooting)
            {
                Explode();
            }
        }
        /// <summary>
        /// This tracer callback explodes a fired rocket and returns true for every object.
        /// </summary>
        public bool HitThisObject(PhysicalObject obj)
        {
            if (Shooting)
            {
                Explode();
            }
            return true;
        }
        /// <summary>
        /// Same as HitThisObject, but for a single body chunk.
        /// </summary>
        public bool HitThisChunk(BodyChunk chunk)
        {
            if (Shooting)
            {
                Explode();
            }
            return true;
        }
        public override void Update(bool eu)
        {
            base.Update(eu);
            // Skipped once the rocket is slated for deletion, so after the blast it gets no more
            // thrust or sparks.
            if (Shooting && !this.slatedForDeletetion)
            {
                // Thrust adds 3 per tick along facing on top of the launch speed of 20, so after
                // 10 ticks a launch at 20 is near 50 before air friction.
                this.firstChunk.vel.x += facingDir * 3;
                // Each tick adds one spark, trailing back against facing at a random speed of up
                // to 6.
                room.AddObject(new Spark(firstChunk.pos, Vector2.left * (facingDir) * 6 * UnityEngine.Random.value, UnityEngine.Color.yellow, null, 20, 40));
                // Touching terrain on either axis counts as an impact.
                if (this.firstChunk.ContactPoint.x != 0 || this.firstChunk.ContactPoint.y != 0)
                {
                    Explode();
                }
            }
        }

        public void Explode()
        {
            if (slatedForDeletetion)
            {
                // explosion already happend
            }
            else
            {
                // Sound, noise and shake run once, with the explosion.
                this.room.PlaySound(SoundID.Bomb_Explode, this.firstChunk.pos);
                this.room.InGameNoise(new Noise.InGameNoise(this.firstChunk.pos, 9000f, this, 1f));
                if (this.room.BeingViewed)
                {
                    this.room.ScreenMovement(firstChunk.pos, new Vector2(-facingDir, 0f), 1f);
                }
                // The blast is centred 35% of the way back toward last tick's position, pulling it
                // back along the rocket's path.
                Vector2 pos = Vector2.Lerp(this.firstChunk.pos, this.firstChunk.lastPos, 0.35f);
                this.room.AddObject(new SootMark(this.room, pos, 80f, bigSprite: true));
                this.room.AddObject(new Explosion(this.room, this, pos, 7, 250f, 6.2f, 6f, 280f, 0.25f, this.thrownBy, 0.7f, 160f, 1f));
                this.room.AddObject(new Explosion.ExplosionLight(pos, 280f, 1f, 7, UnityEngine.Color.white));
                this.room.AddObject(new Explosion.ExplosionLight(pos, 230f, 1f, 3, UnityEngine.Color.white));
                this.room.AddObject(new ExplosionSpikes(this.room, pos, 14, 30f, 9f, 7f, 170f, UnityEngine.Color.white));
                this.room.AddObject(new ShockWave(pos, 330f, 0.045f, 5, false));
                // Destroy marks the rocket slated for deletion, which the guard above and Update
                // check, so a second hit does nothing.
                this.Destroy();
            }
        }

        public override void PlaceInRoom(Room placeRoom)
        {
            base.PlaceInRoom(placeRoom);
            for (int i = 0; i < this.bodyChunks.Length; i++)
            {
                this.bodyChunks[i].HardSetPosition(placeRoom.MiddleOfTile(this.abstractPhysicalObject.pos));
            }
            NewRoom(placeRoom);
        }
    }
}
