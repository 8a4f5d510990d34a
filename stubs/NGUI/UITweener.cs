// Stand-in for NGUI's UITweener: the base of the tweens. While enabled it moves its factor from 0 to 1 (or back)
// over duration seconds after delay, in real time when ignoreTimeScale is set (the default) and in scaled time
// otherwise, and applies the value; a Once tween then disables itself and calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mAmount = 1f;
    float mDuration = -1f;
    bool mStarted;
    float mStartTime;

    float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmount = (duration > 0f ? 1f / duration : 1000f) * (mAmount < 0f ? -1f : 1f);
            }
            return mAmount;
        }
    }

    void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.FloorToInt(mFactor);
            else if (mFactor < 0f) mFactor -= Mathf.FloorToInt(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mAmount = -mAmount; }
            else if (mFactor < 0f) { mFactor = -mFactor; mAmount = -mAmount; }
            mFactor = Mathf.Clamp01(mFactor);
        }
        if (style == Style.Once && (duration <= 0f || mFactor >= 1f && mAmount > 0f || mFactor <= 0f && mAmount < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            var before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    public void Play(bool forward)
    {
        mAmount = Mathf.Abs(amountPerDelta) * (forward ? 1f : -1f);
        enabled = true;
        Update();
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// Goes back to the start of the current direction, to be played again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// Jumps to the end value (factor 1), as from PlayForward's end, whichever the direction (stock NGUI lacks it).
    public void ResetToEnding()
    {
        mStarted = false;
        mFactor = 1f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
