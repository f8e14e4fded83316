/*
 * Turns pointer input on this UI image into game actions. A press starts a tap attack and coin
 * collection, arms jump detection and begins recording the pointer path. Drags faster than a
 * threshold fire throttled slashes, move a trail effect and may trigger one upward jump attack.
 * Release removes the trail and passes the path to the gesture detector. OnPointerDown must run
 * first, since it creates gestureSample and sets the values drag and release read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CalviNor;

public class InputHandler : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler,IPointerClickHandler

{
    const float minEffectiveSlashDistance = 2f;
    /// <summary>
    /// Per-event pointer movement, in screen pixels, below which a drag fires no slash, trail or
    /// jump.
    /// </summary>
    const float minDragDelta = 10;

	public static bool IsAutoTap = false;

	GameObject slashEffect;

    /// <summary>
    /// Static, so IsHold reflects the last press or release across all instances.
    /// </summary>
    private static bool isHold;
    /// <summary>
    /// Armed on press and cleared after one jump or on release, so each press gives at most one
    /// jump attack.
    /// </summary>
    private bool isDetectJump = false;

    protected List<Vector3> gestureSample;
    protected float slashStartTime;

    public static bool IsHold
    {
        get
        {
            return isHold;
        }
    }

    Vector3 pressPosition = Vector3.zero;

    bool isDrag = false;

    void Start()
    {
        Singleton<GestureDetector>.Instance.Init();
        gameObject.GetComponent<Image>().enabled = true;
    }
    float slashTime = 0;

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.delta.magnitude >= InputHandler.minDragDelta)
        {
            //発生した時間と攻撃の最小感覚を比べて
            if(!InputHandler.IsAutoTap && Time.realtimeSinceStartup - slashTime >= GameSetting.SlashAttackMinInterval)
			{
				slashTime = Time.realtimeSinceStartup;
				SceneInstance<MainUIController>.Instance.Slash ();
			}

			Vector3 worldPosition = Input.mousePosition.ScreenToWorldPoint();
			if (!isDrag)
			{
				isDrag = true;
				// Created only once per drag, because isDrag stays true until release.
				slashEffect = (Resources.Load("Prefab/Effect/Slash_Effect_y") as GameObject).ToInstantiate(this.transform);
				slashEffect.GetComponent<TrailRenderer>().sortingLayerName = "Top";
			}

			if (slashEffect != null)
			{
				slashEffect.transform.position = worldPosition;
			}

            if (this.isDetectJump)
            {
                var nowPosition = Input.mousePosition.ScreenToWorldPoint();

                // The point must be above world y 0, above the press point, and more than 2 units
                // from it.
                if( nowPosition.y > 0.0f && nowPosition.y > this.pressPosition.y
                    && Vector3.Distance( this.pressPosition, nowPosition ) > InputHandler.minEffectiveSlashDistance )
                {
                    var angleRad = Calculation.AngleInRadians(this.pressPosition, nowPosition);
                    // Bounds are exclusive, so an angle of exactly π/2 is rejected and detection
                    // stays armed.
                    if(angleRad > -Mathf.PI / 2.0f && angleRad < Mathf.PI / 2.0f)
                    {
                        DataCenter.Instance.Heman.MainHeroAnimation.SetJumpAttack( angleRad );
                        this.isDetectJump = false;
                    }
                }
            }

			if (!DataCenter.Instance.Heman.MainHeroAnimation.IsJumping)
			{
				DataCenter.Instance.Heman.MainHeroAnimation.SetGeneralAttackAnimation ();
			}
        }

        // Runs on every drag event, including slow ones below the delta threshold.
        this.HitRaycast(false);
        // 座標追加
        this.gestureSample.Add(Input.mousePosition);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHold = false;
        isDrag = false;
        this.isDetectJump = false;
        slashTime = Time.realtimeSinceStartup;

		if (slashEffect != null) //消す
		{
			slashEffect.AddComponent<AutoDestroyer>();
		}

        // 座標追加
        this.gestureSample.Add(Input.mousePosition);
        // ジェスチャー検出処理
        float diffTime = Time.realtimeSinceStartup - slashStartTime;

        // Only presses lasting 0.5 to 3 seconds are analysed; a 0.3 s tap is skipped.
        if ( diffTime >= 0.5f && diffTime <= 3.0f)
            Singleton<GestureDetector>.Instance.StartAnalyze( this.gestureSample );
    }

    public void OnPointerDown( PointerEventData eventData)
    {
        isHold = true;
        this.isDetectJump = true;
        this.pressPosition = Input.mousePosition.ScreenToWorldPoint();

			DataCenter.Instance.Heman.MainHeroAnimation.SetGeneralAttackAnimation ();

		SceneInstance<MainUIController>.Instance.TapAttack ();

        this.HitRaycast(true);
        this.gestureSample = new List<Vector3>();
        // 座標追加
        this.gestureSample.Add(Input.mousePosition);
        slashStartTime = Time.realtimeSinceStartup;
    }

    public void HitRaycast(bool isClick)
    {
        // A zero-direction ray only finds colliders overlapping the touch point.
        Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, Vector2.zero);

        foreach (var hit in hits)
        {
            if (hit.collider != null)
            {
                CoinEffect collector = hit.collider.GetComponent<CoinEffect>();
                if (collector != null)
                {
                    collector.ActiveCollect(isClick);
                }
            }
        }
    }

}
