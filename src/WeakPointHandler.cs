/*
 * Moves one weak point in straight hops between random targets in a circle around
 * WeakPointGenerator.weakPointCenterPosition, until its timer runs out or it is tapped. Enabling
 * the object starts the timer with the generator's current duration. Ending stops the timer and
 * hands the object back to the generator's pool, which deactivates it. A tap sends a WeakPoint tap
 * attack before ending the point.
 */
using CalviNor;
using UnityEngine;

public class WeakPointHandler : MonoBehaviour
{
    private bool isMoving;
    private Vector3 fromPosition;
    private Vector3 targetPosition;

    Timer weakpointTimer;

    float count;
    float modifier = 1.0f;

    public bool IsMoving
    {
        get
        {
            return isMoving;
        }
    }

    public Timer WeakpointTimer
    {
        get
        {
            if (weakpointTimer == null)
            {
                // Created lazily with the base duration. StartWeakPoint resets it to the
                // round-based duration before each start.
                weakpointTimer = new Timer(GameSetting.BaseWeakPointDuration);
                weakpointTimer.OnTimeIsUp += EndWeakPoint;
            }

            return weakpointTimer;
        }
    }

    private void OnEnable()
    {
        StartWeakPoint();
    }

    private void OnDestroy()
    {
        WeakPointGenerator.Instance.RemoveWeakPoint(this);
    }

    public void StartWeakPoint()
    {
        // The isMoving guard keeps a repeated enable from restarting the timer or the current hop.
        if (!isMoving)
        {
            isMoving = true;

            WeakpointTimer.Reset(WeakPointGenerator.Instance.GetDuration());
            WeakpointTimer.StartTimer();

            Refresh();
        }
    }

    public void EndWeakPoint()
    {
        EndWeakPoint(0);
    }

    private void EndWeakPoint(int timerId)
    {
        isMoving = false;

        WeakpointTimer.StopTimer();

        WeakPointGenerator.Instance.AddUsableWeakPointObject(gameObject);
    }

    public void OnMouseDown()
    {
        ActionController.Instance.TapAttack(AttackType.WeakPoint, true);

        EndWeakPoint(0);
    }

    void Update()
    {
        if (isMoving)
        {
            // count runs from 0 to 1 over one hop. The modifier is speed divided by hop distance,
            // so travel speed stays constant. For example, a distance of 2 at speed 4 gives a
            // modifier of 2, which is a half-second hop.
            count += Time.deltaTime * modifier;
            transform.position = Vector3.Lerp(fromPosition, targetPosition, count);

            // Lerp clamps count at 1, so the next hop starts exactly at the target.
            if (count >= 1)
            {
                Refresh();
            }
        }
    }

    void Refresh()
    {
        fromPosition = transform.position;
        // Each new target is a uniform point within GetRadius of the shared centre.
        targetPosition = Random.insideUnitCircle * WeakPointGenerator.Instance.GetRadius() + WeakPointGenerator.weakPointCenterPosition;
        modifier = 1f / (Vector3.Distance(fromPosition, targetPosition)) * WeakPointGenerator.Instance.GetSpeed();

        count = 0;
    }
}
