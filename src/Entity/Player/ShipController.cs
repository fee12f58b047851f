/*
 * Runs the player ship: it stores picked-up items in its CargoHold, mines with the child laser,
 * moves cargo to the mothership one item at a time while in its transfer zone, fires its weapon
 * and turns collisions and splash into hull damage. Start looks up the cargo hold, mothership,
 * laser, afterburner, HUD and progress bar, builds the weapon and pushes the starting cargo and
 * health values to listeners. Player drives it each physics step through MineOrTransfer or
 * StopMineOrTransfer, which share cargoTransferTimer with the HUD progress display.
 */
using Entity;
using Entity.Common;
using Runtime.Shooting;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Entity.Player
{    
    [RequireComponent(typeof(DestroyFractureEffect))]
    public class ShipController : DestroyableEntity, Events.Direct.DamageReceiver
    {
        private MiningLaserController miningLaser;
        private GameObject afterburner;

        [Header("Weapons")] [SerializeField] private Transform weaponSpawn;

        [SerializeField] private Weapon weapon;

        [Header("Cargo")] 
        [SerializeField] private float cargoSizeMax = 5;
        
        [SerializeField] private float cargoSizeCurrent;
        
        /// <summary>
        /// Seconds of transfer accumulated on the cargo item currently being moved; zero means no
        /// transfer is in progress.
        /// </summary>
        [SerializeField, ReadOnly]
        private float cargoTransferTimer = 0;

        /// <summary>
        /// Seconds needed per unit of cargo size, so a size 3 item with the default of 1 takes just
        /// over 3 seconds.
        /// </summary>
        [SerializeField] private float cargoTransferTime = 1;
        private CargoHold cargoHold;
        
        private PlayerStatusPanel hud;
        private CircularProgressBar progressBarCargoTransfer;
        private Text txtCargoCapacity;
        private Text txtCargoCapacityTotal;

        [Space(4), Header("Mothership")]
        [SerializeField, ReadOnly]
        private bool transferToMotherAvailable;

        private MothershipController mothership;

        private void Start()
        {
            hullHealthCurrent = hullHealthStart;
            this.cargoHold = GetComponentInChildren<CargoHold>();
            mothership = FindObjectOfType<MothershipController>();

            this.miningLaser = GetComponentInChildren<MiningLaserController>();
            this.afterburner = transform.Find("Afterburner").gameObject;
            // The weapon is always built from the CannonMarkez1 descriptor, replacing any Weapon
            // set in the inspector, and this ship is set as its owner.
            this.weapon = WeaponFactory.GetWeapon(WeaponFactory.GetWeaponDescriptor(WeaponId.CannonMarkez1), gameObject);
            this.weapon.SetProjectileSpawn(weaponSpawn);
            weapon.Owner = this.gameObject;

            // Requires scene objects named PlayerStatusPanel and CargoProgressBar; Find returns
            // null otherwise and GetComponent then throws.
            hud = GameObject.Find("PlayerStatusPanel").GetComponent<PlayerStatusPanel>();
            hud.SetCargoCapacity(this.cargoHold.Capacity);
            hud.SetCargoUsed(this.cargoHold.CapacityUsed);

            OnHealthMaxUpdate.Invoke(hullHealthStart);
            OnHealthUpdate.Invoke(hullHealthCurrent);

            progressBarCargoTransfer = GameObject.Find("CargoProgressBar").GetComponent<CircularProgressBar>();

            destroyFractureEffect = GetComponent<DestroyFractureEffect>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == Tags.Pickupable)
            {
                PickupItems(other.gameObject.GetComponent<Pickupable>());
            }

            // Entering a collider tagged CargoHold enables transfer and recolors the mothership's
            // transfer area; OnTriggerExit undoes both.
            if (other.tag == Tags.CargoHold)
            {
                transferToMotherAvailable = true;
                mothership.ToggleTransferArea(transferToMotherAvailable);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == Tags.CargoHold)
            {
                transferToMotherAvailable = false;
                mothership.ToggleTransferArea(transferToMotherAvailable);
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!destroyed)
            {
                Debug.Log("on coll: " + this.gameObject + " collided: " + collision.gameObject);
                var collided = collision.gameObject;
                Projectile projectileCollide = collided.GetComponent<Projectile>();
                // Projectile hits are only logged here and deal no hull damage through this path.
                // Every other collision is converted to damage from the collision data.
                if (projectileCollide != null)
                {
                    Debug.Log("!!!Projectile collide! " + projectileCollide.WeaponHit);
                }
                else
                {
                    float damageFromCollision = Util.CollisionUtils.CalculateDamageFromCollision(collision);
                    Debug.Log("COLLISION damage (player): " + damageFromCollision + " before applied: " + hullHealthCurrent);
                    UpdateDamage(damageFromCollision, transform.position);
                }
            }
        }

        /// <summary>
        /// The base applies the damage, then the current health is pushed to health listeners such
        /// as the HUD.
        /// </summary>
        protected internal override void UpdateDamage(float damage, Vector3 position)
        {
            base.UpdateDamage(damage, position);
            OnHealthUpdate.Invoke(hullHealthCurrent);
        }

        /// <summary>
        /// At the start of destruction the afterburner and mining laser are switched off. At the
        /// end the GameManager singleton is told the player was killed.
        /// </summary>
        protected internal override void StartDestroyEntity()
        {
            afterburner.SetActive(false);
            miningLaser.StopMine();
        }

        protected internal override void EndDestroyEntity()
        {
            Singleton<GameManager>.Instance.Killed();
        }

        protected internal override GameObject GetExplosionEffectPrefab() {
            return PrefabFactory.GetPrefabShipExplosion();
        }

        private void PickupItems(Pickupable pickupable)
        {
            var pickedup = false;

            switch (pickupable.PickupableType)
            {
                case PickupableType.MineResource:
                    if (pickupable is CargoStorable)
                    {
                        var itemPickupable = pickupable as Items.Descriptorable<Items.MineResourceDescriptor>;
                        var cargoStorable = itemPickupable.GetDescriptor();
                        
                        // CanStore is checked first, and pickedup takes the result of Store, so an
                        // item is only consumed when the hold accepted it.
                        if (cargoHold.CanStore(cargoStorable))
                        {
                            pickedup = cargoHold.Store(cargoStorable);
                            UpdateCargoCapacityText();
                        }
                    }

                    break;

                case PickupableType.Weapon:
                    Debug.Log("PICKUP Weapon NOT IMPLEMENTED YET");

                    CargoHold weaponCargoHold = GetComponentInChildren<CargoHold>();
                    var itemPickupableWeapon = pickupable as Items.Descriptorable<WeaponDescriptor>;
                    if (weaponCargoHold.CanStore(itemPickupableWeapon.GetDescriptor()))
                    {
                        weaponCargoHold.Store(itemPickupableWeapon.GetDescriptor());
                        UpdateCargoCapacityText();
                        pickedup = true;
                    }

                    break;
            }

            // Items that did not fit stay in the world and can be touched again.
            if (pickedup)
            {
                pickupable.PickedUp();
            }
        }

        /// <summary>
        /// Handles one step of a timed transfer of the last stored item to the mothership. Each
        /// call adds Time.deltaTime, and Player calls it every physics step while Jump is held.
        /// With cargoTransferTime 1 and a size 2 item, the move happens on the first step past 2
        /// seconds. Nothing happens outside the transfer zone, with an empty hold, or when the
        /// mothership hold lacks room.
        /// </summary>
        public void TransferCargo()
        {
            if (transferToMotherAvailable &&
                !cargoHold.IsEmpty())
            {
                var cargo = cargoHold.PeekLast();
                if (cargo != null)
                {
                    if (mothership.CargoHold.CanStore(cargo))
                    {
                        // A timer of zero marks the first step, so the HUD progress starts once
                        // per item with that item's full duration.
                        if (cargoTransferTimer == 0)
                        {
                            hud.StartProgress(cargoTransferTime * cargo.Size);
                        }

                        cargoTransferTimer += Time.deltaTime;
                        if (cargoTransferTimer > cargoTransferTime * cargo.Size)
                        {
                            // After an item moves, StopCargoTransfer resets the timer. While Jump
                            // stays held, the next item starts its own timer on the following
                            // call.
                            cargo = cargoHold.Retrieve(cargo);
                            mothership.CargoHold.Store(cargo);
                            UpdateCargoCapacityText();

                            StopCargoTransfer();
                        }
                    }
                }
            }
        }

        private void UpdateCargoCapacityText()
        {
            hud.SetCargoUsed(cargoHold.CapacityUsed);
        }

        private void StopCargoTransfer()
        {
            cargoTransferTimer = 0;
            hud.StopProgress();
        }

        public void MineOrTransfer()
        {
            if (!destroyed)
            {
                // The laser fires only when a mineable is in range and the ship is outside the
                // transfer zone, so mining and transferring never run together. TransferCargo is
                // still called each time and checks the zone itself.
                if (miningLaser.CanMine() && !transferToMotherAvailable)
                {
                    miningLaser.Mine();
                }
                else
                {
                    miningLaser.StopMine();
                }

                TransferCargo();
            }
        }

        /// <summary>
        /// Called each physics step while Jump is released, stopping the laser and discarding any
        /// partial transfer progress.
        /// </summary>
        public void StopMineOrTransfer()
        {
            miningLaser.StopMine();
            StopCargoTransfer();
        }

        public void FireWeaponOne()
        {
            weapon.ShootOnce(null);
        }

        public void CauseSplashDamage(Events.Direct.Args.SplashDamage splash)
        {
            Debug.Log("SPLASH damage: " + splash.Damage + " before applied: " + hullHealthCurrent);
            // Splash damage is applied with Vector3.zero as the hit position rather than the
            // ship's position.
            UpdateDamage(splash.Damage, Vector3.zero);
        }

        public void CauseWeaponDamage(Events.Direct.Args.WeaponHit weaponHit)
        {
        }
    }
}
