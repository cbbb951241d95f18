using UnityEngine;

/// <summary>
/// Camera that keeps its x and y on a target once startCameraFollow has been called; its z stays
/// where it was set.
/// </summary>
public class CameraFollow2D : MonoBehaviour
{
    private GameObject target;

    public void startCameraFollow(GameObject target)
    {
        this.target = target;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
        }
    }
}
