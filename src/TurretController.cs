/*
 * Turns the turret toward tempTarget every frame by at most turnRate degrees per second; at 40
 * degrees per second a 90 degree turn takes 2.25 seconds. RotateTowards reports whether the aim is
 * within 1 degree.
 */
using Entity.Common;
using UnityEngine;

public class TurretController : MonoBehaviour
{
   private Weapon defenceWeapon;
   public GameObject tempTarget;

   public float turnRate =  40f;

    void Start () {
    }
    
    void Update () {
       if (tempTarget != null)
       {
           FireOn(tempTarget);
       }
    }

    public void FireOn(GameObject target)
    {
        bool shouldFire = RotateTowards(target.transform);
    }
    
    private bool RotateTowards(Transform target)
    {
        bool targetAimed = false;
        
        var vectorToTarget = target.position - transform.position;
        if (vectorToTarget != Vector3.zero)
        {
            var rotation = Quaternion.LookRotation(vectorToTarget, Vector3.up);
            Quaternion newRotation = Quaternion.RotateTowards(transform.rotation, rotation, turnRate * Time.deltaTime);
           
            // The angle is measured before the new rotation is applied, so the aimed flag reflects
            // the rotation at the start of this frame.
            var rotationDiff = Quaternion.Angle(rotation, transform.rotation);
            if (rotationDiff < 1f)
            {
                targetAimed = true;
            }

            transform.rotation = newRotation;
        }

        return targetAimed;
    }

    void OnDestroy()
    {
        
    }
}
