/*
 * Sets how the launcher and the rocket behave as items. Players can throw neither. Scavengers
 * value the launcher at 10 for collecting, picking up and using, but only while it is loaded. They
 * value a rocket at 5 for collecting and 0 as a weapon. A player can hold only one launcher at a
 * time, and a fired rocket cannot be grabbed.
 */
using Fisobs.Properties;
using HUD;

namespace RPGLauncher;

public class RPGProperties : ItemProperties
{
    private readonly RPGLauncher forObject;

    public override void Throwable(Player player, ref bool throwable)
    {
        // The throw input is read by RPGLauncher.Update to fire instead.
        throwable = false;
    }

    public override void ScavCollectScore(Scavenger scavenger, ref int score)
    {
        // Reads the shared loaded flag on each call, so the score follows reloading and firing.
        score = forObject.Abstr.loaded? 10: 0;
    }
    public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
    {
        score = forObject.Abstr.loaded ? 10 : 0;
    }
    public override void ScavWeaponUseScore(Scavenger scav, ref int score)
    {
        score = forObject.Abstr.loaded ? 10 : 0;
    }

    public RPGProperties(RPGLauncher forObject)
    {
        this.forObject = forObject;
    }
    public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
    {
        // Any grasp already holding a launcher blocks grabbing another one; otherwise the launcher
        // takes one hand.
        for (int i = 0; i < player.grasps.Length; i++)
        {
            if (player.grasps[i] != null && player.grasps[i].grabbed is RPGLauncher)
            {
                grabability = Player.ObjectGrabability.CantGrab;

                return;
            }
        }
        grabability = Player.ObjectGrabability.OneHand;
    }


    //          ROCKET
    public class Rocket : ItemProperties
    {
        private readonly RPGLauncher.Rocket forObject;

        public override void Throwable(Player player, ref bool throwable)
        {
            throwable = false;
        }

        public override void ScavCollectScore(Scavenger scavenger, ref int score)
        {
            score = 5;
        }
        public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
        {
            score = 0;
        }
        public override void ScavWeaponUseScore(Scavenger scav, ref int score)
        {
            score = 0;
        }
        public Rocket(RPGLauncher.Rocket forObject)
        {
            this.forObject = forObject;
        }
        public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
        {
            // A rocket in flight cannot be caught; an idle one takes one hand.
            grabability = forObject.Shooting ? Player.ObjectGrabability.CantGrab : Player.ObjectGrabability.OneHand;
        }
    }
}
