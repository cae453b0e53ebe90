using UnityEngine;

/// <summary>
/// The scene's gesture set, kept on the object tagged "GameController". PlayerActionController
/// finds it there and holds it as its gesture source.
/// </summary>
public class GestureMap : MonoBehaviour
{
}
