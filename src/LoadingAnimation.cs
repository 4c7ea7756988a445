/*
 * Rotates its object -45 degrees about z every 0.2 seconds, stepping a loading spinner.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    private Timer m_timer = null;

	void Start ()
    {
        m_timer = new Timer(0.2f);
	}

	void Update ()
    {
		if(m_timer.Update(Time.deltaTime))
        {
            m_timer.Reset();
            transform.Rotate(0.0f, 0.0f, -45.0f);
        }
	}
}
