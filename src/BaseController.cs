using UnityEngine;

/// <summary>
/// Base of the scene controllers. Subclasses override or hide Awake and Start.
/// </summary>
public class BaseController : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }
}
