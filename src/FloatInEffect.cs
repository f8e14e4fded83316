/*
 * Moves a text label between two points over duration seconds while its alpha follows curve, then
 * deactivates the object. Each Play variant sets text, font size and start and end points, resets
 * count and caches the current text color; Update then drives the motion.
 */
using UnityEngine;

using TMPro;

using CalviNor;
using System;

public class FloatInEffect : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textBox;
    
    [SerializeField] private Vector3 fromPosition;
    [SerializeField] private Vector3 toPosition;
    [SerializeField] private float duration;

    /// <summary>
    /// The default keys give alpha 0 at the start and 1 at the end of the motion.
    /// </summary>
    [SerializeField] private AnimationCurve curve = new AnimationCurve(new Keyframe(1, 1), new Keyframe(0, 0));

    [SerializeField] private float leftRandom = 0.1f;
    [SerializeField] private float rightRandom = 0.1f;

    private Color cachedColor;

    float count = 0;
    float progress = 0;

    private Vector3 temFrom;
    private Vector3 temTo;

    public void Play(string text, Vector3 from, Vector3 to, int fontSize) 
    {
        this.textBox.text = text;
        this.textBox.fontSize = fontSize;

        this.count = 0;

        this.temFrom = from;
        this.temTo = to;

        this.cachedColor = textBox.color;
    }

    public void Play(string text, bool isLarger)
    {
        this.textBox.text = text;
        this.textBox.fontSize = isLarger ? 40 : 30 + Localization.instance.CurrentFontSizeOffset;

        this.count = 0;

        // One random horizontal shift between -leftRandom and rightRandom moves start and end
        // together, so the path keeps its direction; defaults give up to 0.1 either way.
        Vector3 variation = new Vector3(UnityEngine.Random.Range(-this.leftRandom, this.rightRandom), 0);

        this.temFrom = this.fromPosition + variation;
        this.temTo = this.toPosition + variation;

        this.cachedColor = this.textBox.color;
    }

    public void PlayFrom(string text, bool isLarger, Vector3 worldPosition)
    {
        this.textBox.text = text;
        this.textBox.fontSize = isLarger ? 40 : 30 + Localization.instance.CurrentFontSizeOffset;

        this.count = 0;
 
        this.temFrom = worldPosition;
        // Keeps the configured travel vector: fromPosition (0,0) and toPosition (0,1) started at
        // (2,3) end at (2,4).
        this.temTo = this.temFrom + (this.toPosition - this.fromPosition);

        this.cachedColor = this.textBox.color;
    }

	private void End()
	{
        this.count = 0;
        this.gameObject.SetActive(false);
    }

	private void Update()
	{
		// With a duration of zero or less this branch never runs, so the text does not move and
		// End is never reached.
		if (this.count < this.duration) 
        {
            this.count += Time.deltaTime;
            // Example: duration 2 and count 0.5 give progress 0.25, a quarter of the way, with
            // alpha curve(0.25).
            this.progress = this.count / this.duration;

            this.transform.position = Vector3.Lerp(this.temFrom, this.temTo, this.progress);

            this.cachedColor.a = this.curve.Evaluate(this.progress);
            this.textBox.color = this.cachedColor;

            if (this.count >= this.duration)
            {
                this.End();
            }
        }
    }
}
