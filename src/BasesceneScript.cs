using UnityEngine;

/// <summary>
/// Script of the scene shown under the managers. AppManager keeps a reference to it in
/// SceneScript; it has no behaviour of its own.
/// </summary>
public class BasesceneScript : MonoBehaviour
{
}
