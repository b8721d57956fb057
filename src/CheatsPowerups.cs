/*
 * After every shot from the BubbleShooter on the same GameObject, sets the Fireball,
 * ColorReplacement and Rainbow power-up amounts in persistent data back to 9.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class CheatsPowerups : MonoBehaviour
{
    private BubbleShooter myShooter;

    void Start()
    {
        myShooter = GetComponent<BubbleShooter>();
        myShooter.OnShootEnded.AddListener(HandleOnShootEnded);
    }

    private void OnDestroy()
    {
        // Guards against a Start that never ran or found no BubbleShooter.
        if (myShooter != null)
        {
            myShooter.OnShootEnded.RemoveListener(HandleOnShootEnded);
        }
    }

    private void HandleOnShootEnded(NewShooter ns, BShooterColliderBase c, RaycastHit2D rh)
    {
        var persdatsys = SingletonGameObject<PersistentDataSystem>.Instance;
        persdatsys.SetPowerUpAmount(POWERUP_TYPES.Fireball, 9);
        persdatsys.SetPowerUpAmount(POWERUP_TYPES.ColorReplacement, 9);
        persdatsys.SetPowerUpAmount(POWERUP_TYPES.Rainbow, 9);
    }
}
