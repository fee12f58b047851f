using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mothership's HUD, showing its fuel as "fuel/max".
/// </summary>
public class MotherStatusPanel : MonoBehaviour
{
    public Text txtFuel;
    private int fuel;
    private int fuelMax;

    public void SetFuelMax(int max)
    {
        fuelMax = max;
        UpdateText();
    }

    public void SetFuel(int amount)
    {
        fuel = amount;
        UpdateText();
    }

    private void UpdateText()
    {
        txtFuel.text = fuel + "/" + fuelMax;
    }
}
