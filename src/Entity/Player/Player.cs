/*
 * Reads player input and forwards it to the ship. Update fires the primary weapon while Fire1 is
 * held on either the standard or the cross-platform input. FixedUpdate holds mining or cargo
 * transfer while Jump is down, applies movement thrust and steers the ship.
 */
using Entity.Common;
using UnityEngine;

namespace Entity.Player
{
    public class Player : Entity
    {
        private ShipController ship;
        private ShipMotor shipMotor;

        private void Awake()
        {
            ship = GetComponent<ShipController>();
            shipMotor = GetComponent<ShipMotor>();
        }

        private void Update()
        {
            var fire1 = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Fire1");
            if (Input.GetButton("Fire1") || fire1 > 0f)
            {
                ship.FireWeaponOne();
            }
        }

        private void FixedUpdate()
        {
            //INPUT
            var h = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
            var v = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");

            var aimerX = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Aimer X");
            var aimerY = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Aimer Y");

            var jump = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("Jump");
            
            if (jump)
            {
                // Called every physics step while Jump is held, which is what lets
                // ShipController's transfer timer accumulate; releasing Jump resets it.
                ship.MineOrTransfer();
            }
            else
            {
                ship.StopMineOrTransfer();
            }

            // The ship faces its direction of travel only when the aim stick is at rest. Any aim
            // input instead turns it toward the aim, with Y negated, so the ship can move one way
            // while facing another.
            shipMotor.Move(h, v, aimerX == 0 && aimerY == 0);
            if (aimerX != 0 || aimerY != 0)
            {
                shipMotor.Rotate(aimerX, -aimerY, false);
            }
        }
    }
}
