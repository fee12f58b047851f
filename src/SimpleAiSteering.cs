/*
 * Drives the object toward or away from a target by moving its Transform directly each frame,
 * choosing Seek, Flee, Arrive, Pursuit or Evade from currentState; Idle does nothing. Every mode
 * flattens the offset to the XZ plane, turns the object by slerping toward it at rotationSpeed,
 * and moves a step scaled by moveSpeed and frame time. Pursuit and Evade read the target's
 * Rigidbody, so the target needs one for those modes.
 */
using UnityEngine;

public class SimpleAiSteering : MonoBehaviour
{

    public Transform target;

    public AiState currentState;

    public float moveSpeed = 6;
    public float rotationSpeed = 1;

    /// <summary>
    /// Seek and Pursuit stop moving inside this distance; Flee and Evade move only while inside
    /// safeDistance.
    /// </summary>
    private int minDistance = 5;
    private int safeDistance = 60;

    public enum AiState
    {
        Idle,
        Seek,
        Flee,
        Arrive,
        Pursuit,
        Evade
    }

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
        // currentState is read every frame, so changing it switches behaviour on the next Update.
        switch(currentState)
        {
            case AiState.Idle:
                break;
            case AiState.Seek:
                Seek();
                break;
            case AiState.Flee:
                Flee();
                break;
            //if close to the target, slow down as you approach, so you arrive
            case AiState.Arrive:
                Arrive();
                break;
            case AiState.Pursuit:
                Pursuit();
                break;
            case AiState.Evade:
                Evade();
                break;
        }

    }

    #region Movement Methods

    void Seek()
    {

        //1. dir for rotation
        Vector3 direction = target.position - this.transform.position;
        // Ignores height so the object only turns and moves in the XZ plane.
        direction.y = 0;

        //slerp to the rotation dir
        this.transform.rotation = Quaternion.Slerp (
            this.transform.rotation,
            Quaternion.LookRotation (direction),
            this.rotationSpeed * Time.deltaTime);

        // Stops within 5 units but keeps turning toward the target.
        if(direction.magnitude > minDistance)
        {
            Vector3 velocity = direction.normalized * moveSpeed * Time.deltaTime;
            this.transform.position += velocity;
        }
    }

    void Flee()
    {
        //1. dir for rotation
        Vector3 distVector = this.transform.position - target.position;
        distVector.y = 0;

        // Outside 60 units the object neither turns nor moves.
        if(distVector.magnitude < safeDistance)
        {
            //slerp to the rotation dir
            this.transform.rotation = Quaternion.Slerp (
                this.transform.rotation,
                Quaternion.LookRotation (distVector),
                this.rotationSpeed * Time.deltaTime);

            Vector3 velocity = distVector.normalized * moveSpeed * Time.deltaTime;
            this.transform.position += velocity;
        }

    }

    // arrive called when your ai is wanting to reach a target gradually slowing down as it reaches its destination
    void Arrive()
    {
        //1. dir for rotation
        Vector3 direction = target.position - this.transform.position;
        direction.y = 0;
        float distance = direction.magnitude;

        //speed
        float startSlowDown = 5;
        // Speed scales with distance over 5 without a cap: at 5 units it is moveSpeed, at 10 twice
        // that, at 2.5 half, so the object slows as it nears and reaches zero speed only at the
        // target.
        float speed = distance / startSlowDown;
        float _moveSpeed = moveSpeed * speed;

        //slerp to the rotation dir
        this.transform.rotation = Quaternion.Slerp (
            this.transform.rotation,
            Quaternion.LookRotation (direction),
            this.rotationSpeed * Time.deltaTime);

        Vector3 velocity = direction.normalized * Time.deltaTime * _moveSpeed;
        this.transform.position += velocity;
    }

    void Pursuit()
    {
        int futureSeconds = 30;
        // Normalising drops the target's speed, so the predicted point is always 30 units ahead
        // along its heading, whether it moves fast or slow.
        Vector3 targetsVelocity = target.gameObject.GetComponent<Rigidbody> ().velocity.normalized;
        Vector3 targetsFuturePosition = target.transform.position + targetsVelocity * futureSeconds;


        Vector3 distVector = targetsFuturePosition - this.transform.position;
        distVector.y = 0; //not really needed

        //slerp to the rotation dir
        this.transform.rotation = Quaternion.Slerp (
            this.transform.rotation,
            Quaternion.LookRotation (distVector),
            this.rotationSpeed * Time.deltaTime);

        if(distVector.magnitude > minDistance)
        {
            Vector3 velocity = distVector.normalized * moveSpeed * Time.deltaTime;
            this.transform.position += velocity;
        }
    }

    void Evade()
    {
        // Looks only 1 unit ahead, unlike Pursuit's 30.
        int futureSeconds = 1;
        Vector3 targetsVelocity = target.gameObject.GetComponent<Rigidbody> ().velocity.normalized;
        Vector3 targetsFuturePosition = target.position + targetsVelocity * futureSeconds;

        Vector3 distVector = this.transform.position - targetsFuturePosition;
        distVector.y = 0; //not really needed

        //slerp to the rotation dir
        this.transform.rotation = Quaternion.Slerp (
            this.transform.rotation,
            Quaternion.LookRotation (distVector),
            this.rotationSpeed * Time.deltaTime);
        
        // Unlike Flee, the turn above runs at any distance; only movement is limited to within
        // safeDistance.
        if(distVector.magnitude < safeDistance)
        {
            Vector3 velocity = distVector.normalized * moveSpeed * Time.deltaTime;
            this.transform.position += velocity;
        }
    }

    #endregion Movement Methods
}
