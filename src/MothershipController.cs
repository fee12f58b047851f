/*
 * The mothership that collects the resources the player delivers. Its CargoHold capacity is set to
 * resourcesNeeded, and its HUD shows the fill as fuel. When a delivery fills the hold, tmpMove is
 * set, and each physics step then accelerates followTarget's rigidbody toward tmpTargetMove and
 * places the mothership on followTarget's horizontal position. It also takes damage from
 * collisions and splash, and its transfer area changes color as the player enters or leaves it.
 */
using Entity;
using Entity.Common;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
public class MothershipController : DestroyableEntity, CargoHoldListener, Events.Direct.DamageReceiver
{
    public MotherStatusPanel hud;
    private GameObject transferArea;
    [SerializeField] private Color transferOnColor;
    [SerializeField] private Color transferOffColor;
    private MeshCollider meshCollider;
    private bool tmpMove;
    public Transform tmpTargetMove;
    public Transform followTarget;

    [SerializeField] private int resourcesNeeded = 20;
    public Rigidbody Rigidbody { get; set; }
    public CargoHold CargoHold { get; private set; }

    private void Start()
    {
        CargoHold = GetComponentInChildren<CargoHold>();
        // Capacity equals resourcesNeeded, so with the default 20 the hold is full, and movement
        // starts, after 20 units of cargo.
        CargoHold.Capacity = resourcesNeeded;
        Debug.Log("mother cargohold: " + CargoHold);
        hud.SetFuelMax(resourcesNeeded);
        hud.SetFuel(CargoHold.CapacityUsed);
        CargoHold.OnCargoCapacityChanged.AddListener(CargoCapacityChanged);
        CargoHold.OnCargoAdded.AddListener(CargoAdded);

        transferArea = transform.Find("TransferArea").gameObject;
        ToggleTransferArea(false);

        hullHealthCurrent = hullHealthStart;
        OnHealthMaxUpdate.Invoke(hullHealthStart);
        OnHealthUpdate.Invoke(hullHealthCurrent);
        
        destroyFractureEffect = GetComponent<Entity.Player.DestroyFractureEffect>();

        Rigidbody = GetComponent<Rigidbody>();
        meshCollider = GetComponent<MeshCollider>();
    }

    void Update()
    {
    }

    private void FixedUpdate()
    {
        MoveShip();
    }

    private void MoveShip()
    {
        // Movement needs the full-hold flag and both inspector-assigned transforms.
        if (tmpMove && tmpTargetMove!=null && followTarget != null)
        {
            var thisRigidbody = this.GetComponent<Rigidbody>();
            Rigidbody targetRigidbody = followTarget.gameObject.GetComponent<Rigidbody>();

            Vector3 dir = (tmpTargetMove.transform.position - this.transform.position).normalized;

            float finalSpeed = 20;
            var force1 = dir * GetRequiredAcceleration(finalSpeed, targetRigidbody.drag);
            targetRigidbody.AddForce(force1, ForceMode.Acceleration);
            // MovePosition drops the height to zero so the mothership stays in the ships' plane
            // while following.
            thisRigidbody.MovePosition(new Vector3(followTarget.position.x, 0, followTarget.position.z));
        }
    }

    /// <summary>
    /// Assumes drag removes r = drag * fixedDeltaTime of the velocity each step, so holding speed v
    /// needs a change of v * r / (1 - r). For example, drag 1 and a 0.02 s step give r = 0.02 and
    /// about 0.408 per step, which GetRequiredAcceleration divides by the step to get about 20.4
    /// units per second squared.
    /// </summary>
    private float GetRequiredVelocityChange(float aFinalSpeed, float aDrag)
    {
        float r = Mathf.Clamp01(aDrag * Time.fixedDeltaTime);
        return aFinalSpeed * r / (1f - r);
    }

    private float GetRequiredAcceleration(float aFinalSpeed, float aDrag)
    {
        return GetRequiredVelocityChange(aFinalSpeed, aDrag) / Time.fixedDeltaTime;
    }

    public void CargoCapacityChanged(int used, int capacity)
    {
    }

    public void CargoAdded(CargoStorable cargo)
    {
        Debug.Log("CargoAdded: " + 
                  CargoHold.CapacityUsed + "/" + CargoHold.Capacity);
        hud.SetFuel(CargoHold.CapacityUsed);

        if (CargoHold.IsFull())
        {
            Debug.Log("FULL");
            tmpMove = true;
        }
    }

    public void CargoRemoved(CargoStorable cargo)
    {
        hud.SetFuel(CargoHold.CapacityUsed);
    }

    public void ToggleTransferArea(bool on)
    {
        if (on)
        {
            // Renderer.material returns this renderer's own material instance, so the color change
            // affects only the transfer area.
            transferArea.GetComponent<Renderer>().material.SetColor("_Color", transferOnColor);
        }
        else
        {
            transferArea.GetComponent<Renderer>().material.SetColor("_Color", transferOffColor);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!destroyed)
        {
            float damageFromCollision = Util.CollisionUtils.CalculateDamageFromCollision(collision);
            Debug.Log("COLLISION damage (mother): " + damageFromCollision + " before applied: " + hullHealthCurrent);
            UpdateDamage(damageFromCollision, transform.position);
        }
    }

    private void UpdateDamage(float damage, Vector3 position)
    {
        base.UpdateDamage(damage, position);
        OnHealthUpdate.Invoke(hullHealthCurrent);
    }

    protected internal override void StartDestroyEntity()
    {
        // Disabling the mesh collider stops further collisions once destruction begins.
        meshCollider.enabled = false;
    }


    public void CauseSplashDamage(Events.Direct.Args.SplashDamage splash)
    {
        Debug.Log("SPLASH damage (mother): " + splash.Damage + " before applied: " + hullHealthCurrent);
        UpdateDamage(splash.Damage, Vector3.zero);
    }

    public void CauseWeaponDamage(Events.Direct.Args.WeaponHit weaponHit)
    {
    }
}
