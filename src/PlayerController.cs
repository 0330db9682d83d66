/*
 * Moves the player from axis input while the round runs and blocks movement into anything a short
 * ray hits. Collisions end the round on an enemy or pick up the key; once the round ends, Space
 * restarts and Escape quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private float speed = 2f;
    [SerializeField]
    private float rasyDistance = 0.6f;
    [SerializeField]
    private LayerMask   otherLayers;

    RaycastHit2D        hitInfo;
    public static Transform Transform { get; set; }

    private void    Awake()
    {
        Transform = transform;
    }

    private void Update()
    {
        if (GameManager.IsPlaying)
        {
            float moveX = Input.GetAxis("Horizontal");
            float moveY = Input.GetAxis("Vertical");

            if (Mathf.Abs (moveX) > 0 || Mathf.Abs (moveY) > 0)
            {
                Vector2 dir = new Vector2 (moveX, moveY);

                // The ray runs along the input direction for rasyDistance against otherLayers; a
                // hit cancels the whole step, not just its blocked axis.
                hitInfo = Physics2D.Raycast (this.transform.position, dir, rasyDistance, otherLayers);

                if (!hitInfo)
                    this.transform.position = new Vector3 (this.transform.position.x + dir.x * speed * Time.deltaTime,
                                                    this.transform.position.y + dir.y * speed * Time.deltaTime, -1);
            }
        }
        else
        {
            if(Input.GetKeyDown(KeyCode.Space))
            {
                // These flags are static and outlive the scene reload, so they are cleared first
                // or the new round would start already ended.
                GameManager.HasLostGame = false;
                GameManager.HasWonGame = false;
                GameManager.FoundKey = false;

                SceneManager.LoadScene (0);
            }
            else if (Input.GetKeyDown (KeyCode.Escape))
            {
                Application.Quit();
            }
        }


    }

    private void OnCollisionEnter (Collision collision)
    {
        if (collision.gameObject.CompareTag ("Enemy"))
        {
            GameManager.HasLostGame = true;
        }
        else if (collision.gameObject.CompareTag ("key"))
        {
            collision.gameObject.SetActive (value:false);
            GameManager.FoundKey = true;
        }
    }
}
