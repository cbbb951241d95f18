using UnityEngine;

/// <summary>
/// Straight-line projectile: moves along its own right axis at 5 units per second.
/// </summary>
public class ProjectileMovement : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = gameObject.transform.position + gameObject.transform.right * Time.deltaTime * 5;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(gameObject.transform.position);

        // Checks are in screen pixels; the object is destroyed once it is well outside the view.
        if(screenPos.y >= Screen.height || screenPos.y <= -Screen.height || screenPos.x >= Screen.width || screenPos.x <= -Screen.width)
        {
            Destroy(gameObject);
        }

    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
