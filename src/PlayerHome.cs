/*
 * When the player touches home during play, it wins if the key was found; otherwise it shows the
 * first child and reveals the key.
 */
using UnityEngine;

public class PlayerHome : MonoBehaviour
{
    bool    _FoundKey;

    private void    OnCollisionEnter (Collision collision)
    {
        if (!GameManager.IsPlaying || collision.gameObject != GameManager.PlayerController.gameObject)
            return;

        if (GameManager.FoundKey)
        {
            GameManager.HasWonGame = true;
            return;
        }

        transform.GetChild (0).gameObject.SetActive (true);
        GameManager.IsKeyVisible = true;
        return;
    }
}
