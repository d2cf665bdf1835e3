using UnityEngine;

/// <summary>
/// Has no behavior.
/// </summary>
public class LeafHandler : MonoBehaviour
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
