/*
 * The abstract, saveable forms of the launcher and its rocket. Realize builds each physical object
 * at the middle of its tile, but only when the base call left none. ToString writes the launcher's
 * loaded flag as custom save data, and the fisob's Parse reads it back, so a loaded launcher stays
 * loaded across saves.
 */
using Fisobs.Core;

namespace RPGLauncher;

public class AbstractRPG : AbstractPhysicalObject
{
    /// <summary>
    /// Set by reloading and cleared by firing. ToString writes it as "True" or "False".
    /// </summary>
    public bool loaded;

    public AbstractRPG(World world, WorldCoordinate pos, EntityID ID) : base(world, RPGLauncherFisob.RPGLauncherType, null, pos, ID)
    {

    }


    public override void Realize()
    {
        base.Realize();


        // Realize reads the tile middle from Room.realizedRoom, so the room must already be
        // realized.
        if (realizedObject == null)
            realizedObject = new RPGLauncher(this, Room.realizedRoom.MiddleOfTile(pos.Tile), UnityEngine.Vector2.zero);
    }

    public override string ToString()
    {
        return this.SaveToString($"{loaded}");
    }
    public class Rocket : AbstractPhysicalObject
    {

        public Rocket(World world, WorldCoordinate pos, EntityID ID) : base(world, RPGLauncherFisob.RPGRocket, null, pos, ID)
        {

        }


        public override void Realize()
        {
            base.Realize();


            if (realizedObject == null)
            {
                this.realizedObject = new RPGLauncher.Rocket(this, Room.realizedRoom.MiddleOfTile(pos.Tile), UnityEngine.Vector2.zero);
            }
        }

        public override string ToString()
        {
            return this.SaveToString("");
        }
    }
}
