using UnityEngine;

/// <summary>
/// Pickup that the player removes through SendMessageUpwards("Destroy").
/// </summary>
public class PotionScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Public so the player's SendMessageUpwards("Destroy") can remove the object.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
