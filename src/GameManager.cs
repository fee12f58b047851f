using UnityEngine;

/// <summary>
/// Keeps the state of the game as a whole.
/// </summary>
public class GameManager : MonoBehaviour
{
    private bool gameOver;

    /// <summary>
    /// The player's ship is lost and the game is over; only the first call logs it.
    /// </summary>
    public void Killed()
    {
        if (!gameOver)
        {
            gameOver = true;
            Debug.Log("Game over");
        }
    }
}
