using UnityEngine;

/// <summary>
/// Carries no behaviour; sword hits are handled through the player's trigger checks.
/// </summary>
public class SwordAttack : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
