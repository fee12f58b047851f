using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Image on its game object from 0 to 1 over the given seconds.
/// </summary>
public class CircularProgressBar : MonoBehaviour
{
    private Image image;
    private bool running;
    private float startTime;
    private float duration;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    private void Update()
    {
        if (running)
        {
            image.fillAmount = Mathf.Min((Time.time - startTime) / duration, 1f);
        }
    }

    public void StartProgress(float seconds)
    {
        running = true;
        startTime = Time.time;
        duration = seconds;
    }

    /// <summary>
    /// Stops the fill and empties the bar.
    /// </summary>
    public void StopProgress()
    {
        running = false;
        image.fillAmount = 0f;
    }
}
