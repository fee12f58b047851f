using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's HUD: the cargo used and the capacity, and the cargo transfer progress.
/// </summary>
public class PlayerStatusPanel : MonoBehaviour
{
    public Text txtCargoCapacity;
    public Text txtCargoCapacityTotal;
    public CircularProgressBar progressBar;

    public void SetCargoCapacity(int capacity)
    {
        txtCargoCapacityTotal.text = capacity.ToString();
    }

    public void SetCargoUsed(int used)
    {
        txtCargoCapacity.text = used.ToString();
    }

    public void StartProgress(float seconds)
    {
        progressBar.StartProgress(seconds);
    }

    public void StopProgress()
    {
        progressBar.StopProgress();
    }
}
