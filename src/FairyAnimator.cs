/*
 * Animates a clickable fairy through its FairyStatus states. Play enters Handaround, where each
 * UpdateProgress moves it back and forth across the screen on a sine path; a click in Handaround
 * or Leave enters Stay, plays "gifts", raises OnFairyClicked and starts leaveTimer, whose expiry
 * calls ReadyLeave. Leave moves it straight up, then SetIdle clears the effects and raises
 * OnFairyEnd. count is shared: horizontal progress in Handaround, interpolation progress in Leave.
 */
using UnityEngine;
using CalviNor;

public class FairyAnimator : AnimatingUpdater
{
	public enum FairyStatus
	{
        Handaround,
        Leave,
        Stay,
        Idle,
	};

    [SerializeField] protected Spine.Unity.SkeletonGraphic fairyAnimation;

    [SerializeField] protected GameObject flyingEffect;
    [SerializeField] protected GameObject giftsEffect;

    public event MethodVoid OnFairyEnd;
    public event MethodVoid OnFairyClicked;

    protected Vector3 offset;
    protected Vector3 nextPosition;
    float count = 0;

    bool isCollected = false;

    protected FairyStatus currentStatus = FairyStatus.Idle;
	public FairyStatus CurrentStatus
	{
        get { return currentStatus; }
	}

    public bool IsCollected 
    {
        get { return isCollected; }
    }

    protected Vector3 leavePoistion;
    protected Vector3 targetPosition;

    protected float width = 6.5f;
    [SerializeField] protected float height = 1.2f;

    [SerializeField] protected float flyHeight = 2.0f;
    float flySpeed = 0.4f;
    float leaveSpeed = 1.0f;
    float sideModifier = 1;

    Timer leaveTimer = new Timer(0.667f);

	void Start()
	{
		// The world point of the screen's bottom-left corner gives the left edge; width is twice
		// its distance from x = 0, so a left edge of -3.25 gives a width of 6.5.
		Vector3 offsetPosition = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        this.width = Mathf.Abs(offsetPosition.x * 2.0f);
        this.offset = new Vector3(offsetPosition.x, this.flyHeight);

        this.leaveTimer.OnTimeIsUp += ReadyLeave;
	}

    public void Play()
    {
        // Range on ints excludes 100, so rolls run 0 to 99, an even split; an even roll starts at
        // the left edge, progress 0, with FlipX set.
        bool left = Random.Range(0, 100) % 2 == 0;
        Play(left ? 0 : 1);

        this.fairyAnimation.Skeleton.FlipX = left;
    }

	public void Play(float progress)
    {
        this.isCollected = false;

        this.count = progress;
        
        this.currentStatus = FairyStatus.Handaround;
        this.fairyAnimation.AnimationState.SetAnimation(0, "backward", true);
		
        this.flyingEffect.SetActive(true);
    }
    
    protected override void UpdateProgress(float deltaTime)
    {
		switch (this.currentStatus) 
		{
            case FairyStatus.Handaround:
                this.Handaround(deltaTime);
                break;
            case FairyStatus.Leave:
                this.Leave(deltaTime);
                break;
		}
    }

    protected void Handaround(float deltaTime)
    {
        // count walks between 0 and 1 and reverses at each end, and y covers one sine period per
        // crossing, its sign following the direction. With defaults, count 0.5 gives x = 0.5 × 6.5
        // − 3.25 = 0, and count 0.25 moving right gives y = 1.2 + 2.0 = 3.2.
        count += deltaTime * this.flySpeed * this.sideModifier; 
    
        this.nextPosition.x = count;
        this.nextPosition.y = Mathf.Sin(count * 2 * Mathf.PI) * this.sideModifier;

		if (this.nextPosition.x >= 1) 
		{
            this.sideModifier *= -1;
            this.count = 1;

            this.fairyAnimation.Skeleton.FlipX = false;
        }
        else if (this.nextPosition.x <= 0) 
        {
            this.sideModifier *= -1;
            this.count = 0;

            this.fairyAnimation.Skeleton.FlipX = true;
        }

        this.transform.position = new Vector3(this.nextPosition.x * this.width, this.nextPosition.y * this.height) + this.offset;
    }

    protected void Leave(float deltaTime)
    {
        count += deltaTime * this.leaveSpeed;

        if (count < 1)
        {
            this.transform.position = Vector3.Lerp(leavePoistion, targetPosition, count);
        }
		else 
		{
            this.SetIdle();
		}
    }

    public void OnMouseDown()
    {
        // isCollected is cleared only by Play, so a fairy can be collected once per play; clicks
        // in Stay or Idle are ignored.
        if (!this.isCollected)
        {
            if (this.currentStatus == FairyStatus.Handaround || this.currentStatus == FairyStatus.Leave) 
            {

                isCollected = true;

                this.currentStatus = FairyStatus.Stay;
                this.fairyAnimation.AnimationState.SetAnimation(0, "gifts", false);

                this.giftsEffect.SetActive(true);

                this.leaveTimer.Reset();
                this.leaveTimer.StartTimer();

                this.Collect();
            }
        }
    }

    void Collect()
    {
        if (this.OnFairyClicked != null) 
        {
            this.OnFairyClicked();
        }
    }

    protected void ReadyLeave(int id)
    {
        this.leavePoistion = this.transform.position;
        this.targetPosition = new Vector3(this.leavePoistion.x, 6);
                
        this.currentStatus = FairyStatus.Leave;
        this.count = 0;
    }

    public void SetLeave()
    {
        // While leaveTimer counts, the fairy is in its post-click Stay and this request is
        // ignored; the timer starts the leave itself.
        if (!this.leaveTimer.IsCounting)
        {
            this.ReadyLeave(0);
        }
    }

    public void SetIdle()
    {
        this.currentStatus = FairyStatus.Idle;
        this.flyingEffect.SetActive(false);
        this.giftsEffect.SetActive(false);
        
        if (this.OnFairyEnd != null)
        {
            this.OnFairyEnd();
        }
    }
}
