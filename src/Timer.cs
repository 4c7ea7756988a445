using UnityEngine;

/// <summary>
/// Adds up the time it is given until it reaches its duration; a zero duration is complete at once.
/// </summary>
public class Timer
{
    public float duration;

    private float m_elapsed = 0.0f;

    public Timer(float _duration)
    {
        duration = _duration;
    }

    /// <summary>
    /// Returns true once the elapsed time has reached the duration.
    /// </summary>
    public bool Update(float _deltaTime)
    {
        m_elapsed += _deltaTime;
        return IsComplete();
    }

    public void Reset()
    {
        m_elapsed = 0.0f;
    }

    public bool IsComplete()
    {
        return m_elapsed >= duration;
    }

    /// <summary>
    /// 0 to 1 through the duration.
    /// </summary>
    public float Percent()
    {
        return duration <= 0.0f ? 1.0f : Mathf.Clamp01(m_elapsed / duration);
    }
}
